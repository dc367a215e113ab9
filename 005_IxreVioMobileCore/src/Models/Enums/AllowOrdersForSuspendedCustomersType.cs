/*
 * How order entry treats suspended customers: allow entry, warn, or stop entry.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum AllowOrdersForSuspendedCustomersType
    {
        AllowEntry = 0,
        WarningMessage = 1,
        StopEntry = 2
    }
}
