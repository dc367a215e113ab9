/*
 * Bulk gas kinds numbered from 1, so the zero default matches no member.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum BulkGasType
    {
        Propane = 1,
        CarbonDioxide,
        Nitrogen,
        Argon,
        Oxygen,
        Helium,
        Hydrogen
    }
}
