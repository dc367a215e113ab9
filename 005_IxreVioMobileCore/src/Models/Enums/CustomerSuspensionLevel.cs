/*
 * Suspension severity: a warning at zero, or a hard stop at one.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum CustomerSuspensionLevel
    {
        Warning = 0,
        HardStop
    }
}
