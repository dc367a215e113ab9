/*
 * One pricing query line; unlike Price, it names the unit of measure as a string.
 */
namespace IxreVio.Tims.Models
{
    public class PriceCriteria
    {
        public string Location { get; set; }
        public string Part { get; set; }
        public decimal Quantity { get; set; }
        public string Supplier { get; set; }
        public string UnitOfMeasure { get; set; }
    }
}
