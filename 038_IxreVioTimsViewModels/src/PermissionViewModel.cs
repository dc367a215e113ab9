/*
 * Bindable row for one app permission, showing its name, description and icon with a granted flag.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
    public class PermissionViewModel : BaseViewModel
    {
        #region Fields

        private bool mIsGranted;

        #endregion

        #region Properties

        public string Description { get; set; }
        
        public string Icon { get; set; }
        
        /// <summary>
        /// Only IsGranted raises change notifications; the other properties are plain
        /// auto-properties.
        /// </summary>
        public bool IsGranted
        {
            get => mIsGranted;
            set => Set(() => IsGranted, ref mIsGranted, value);
        }

        public string Name { get; set; }

        public Permissions Permission { get; set; }

        #endregion
    }
}
