/*
 * Pairs a message with a staged cylinder scan state, returning both together.
 */
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.ViewModels
{
    public class StagedCylinderScanStateTypeResult
    {
        #region Properties

        public string Message { get; set; }
        public StagedCylinderScanStateType StateType { get; set; }

        #endregion
    }
}
