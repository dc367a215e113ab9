/*
 * Units for bulk gas tank capacity, with None as the zero default.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum BulkGasTankCapacityUnitOfMeasure
    {
        None = 0,
        Gallons = 1,
        Liters = 2,
        LBs = 3
    }
}
