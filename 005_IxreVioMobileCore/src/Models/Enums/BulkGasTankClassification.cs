/*
 * Bulk gas tank classifications, with Unclassified as the zero default.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum BulkGasTankClassification
    {
        Unclassified = 0,
        DOT = 1,
        Underground = 2,
        ASME = 3
    }
}
