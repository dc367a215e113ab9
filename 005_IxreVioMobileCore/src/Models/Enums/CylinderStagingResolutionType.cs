/*
 * Actions for resolving a cylinder staging problem. They are numbered implicitly from zero, so
 * inserting a member shifts every later value.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum CylinderStagingResolutionType
    {
        RemoveCylinder = 0,
        OverrideItem,
        EditVolumeLot,
        RedTagCylinder,
        FullCylinderBorrowed,
        FullCylinderCreditRequest,
        FullCylinderOther,
        Continue,
        SwapShipReturn,
        KeepAsReturn,
        KeepAsShip,
        ChooseCylinder,
        KeepOnlyThisCylinder,
        Login,
        SearchAgain,
        SearchAllAgain
    }
}
