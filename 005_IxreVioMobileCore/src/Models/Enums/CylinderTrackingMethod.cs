/*
 * Ways cylinders are tracked, numbered from 1 with no zero member.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum CylinderTrackingMethod
    {
        SerialNumber = 1,
        BalanceForward = 2,
        Barz = 3,
        AdvancedCylinderTracking = 4,
        CustomerInventory = 5
    }
}
