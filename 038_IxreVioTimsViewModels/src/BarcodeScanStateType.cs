/*
 * Lists the four states a barcode scan can be in, from searching to match, pending or error, each
 * with display text.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.ViewModels
{
    public enum BarcodeScanStateType
    {
        [Description("Searching...")]
        InProgress = 0,
        [Description("Match")]
        Success = 1,
        [Description("Pending")]
        Pending = 2,
        [Description("Error")]
        Error = 3
    }
}
