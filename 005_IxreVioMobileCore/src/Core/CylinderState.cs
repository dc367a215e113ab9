/*
 * Defines cylinder states with explicit integer values 0 through 9, so each state keeps a fixed
 * number.
 */
namespace IxreVio.MobileCore.Core
{
    public enum CylinderState
    {
        NotOnFile = 0, BarcodeOnFile = 1, ManufacturerCombinationOnFile = 2,
        Banding = 3,
        Read = 4,
        Requesting = 5,
        New = 6,
        NotDefined = 7,
        Provisioned = 8,
        MatchedToIncomingCylinderFile = 9
    }
}
