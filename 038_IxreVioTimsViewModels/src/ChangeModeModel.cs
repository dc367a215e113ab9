/*
 * Plain data holder pairing an application mode type with a sub-mode type.
 */
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class ChangeModeModel
    {
        #region Properties

        public ApplicationModeType ApplicationModeType { get; set; }
        
        public ApplicationSubModeType ApplicationSubModeType { get; set; }

        #endregion
    }
}
