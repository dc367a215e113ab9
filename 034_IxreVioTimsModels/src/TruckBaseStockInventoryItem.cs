/*
 * Describes one base stock line, identified by decimal Id and TruckStockId rather than Guids, with
 * supplier, part, descriptions and a decimal quantity.
 */
namespace IxreVio.Tims.Models
{
    public class TruckBaseStockInventoryItem
    {
        public string Description1 { get; set; }
        public string Description2 { get; set; }
        public decimal Id { get; set; }
        public string Part { get; set; }
        public decimal Quantity { get; set; }
        public string Supplier { get; set; }
        public decimal TruckStockId { get; set; }
        public string UnitOfMeasure { get; set; }
    }
}
