/*
 * Yearly sales and cylinder totals. Each figure has a YoY partner of the same type; nothing here
 * computes or checks the partners.
 */
namespace IxreVio.Tims.Models
{
    public class OrderHistoryYearlyData
    {
        public decimal CreditMemoTotalSale { get; set; }

        public decimal CreditMemoTotalSaleYoY { get; set; }

        public int CylinderReturns { get; set; }

        public int CylinderReturnsYoY { get; set; }

        public int CylinderShips { get; set; }

        public int CylinderShipsYoY { get; set; }

        public decimal TotalSale { get; set; }

        public decimal TotalSaleYoY { get; set; }

        public int Volume { get; set; }

        public int VolumeYoY { get; set; }

    }
}
