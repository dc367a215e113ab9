/*
 * Holds a priced result for a part, supplier, location and quantity, with list price, unit price,
 * unit cost and a UnitOfMeasure object.
 */
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
    public class Price
    {
        public decimal ListPrice { get; set; }
        public string Location { get; set; }
        public string Part { get; set; }
        public decimal Quantity { get; set; }
        public string Supplier { get; set; }
        public decimal UnitCost { get; set; }
        public UnitOfMeasure UnitOfMeasure { get; set; }
        public decimal UnitPrice { get; set; }
    }
}
