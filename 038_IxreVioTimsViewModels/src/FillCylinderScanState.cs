/*
 * Three states of a fill cylinder scan; unlike BarcodeScanStateType it has no Pending state.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.ViewModels
{
    public enum FillCylinderScanState
    {
        [Description("Match in progress")]
        MatchInProgress = 0,
        [Description("Match")]
        Success = 1,
        [Description("Error")]
        Error = 2
    }
}
