/*
 * Pairs a numeric product code, stored as a long, with a unit-of-measure name.
 */
namespace IxreVio.Tims.Models
{
    public class UniversalProductCodeInformation
    {
        public string UnitOfMeasure { get; set; }
        public long UniversalProductCode { get; set; }
    }
}
