/*
 * Whether a cylinder is shipped (0) or returned (1).
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum CylinderShipReturnType
    {
        Ship = 0,
        Return = 1
    }
}
