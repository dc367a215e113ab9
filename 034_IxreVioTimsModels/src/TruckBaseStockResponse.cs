/*
 * Wraps the base stock lines for a truck in an array.
 */
namespace IxreVio.Tims.Models
{
    public class TruckBaseStockResponse
    {
        #region Public Members

        public TruckBaseStockInventoryItem[] TruckBaseStockItems { get; set; }

        #endregion
    }
}
