/*
 * Hosts a side menu over a cylinder staging page and switches that page between showing all scans
 * and only error scans. Each filter command runs under the action lock, pushes the choice into the
 * staging view model's two flags, has it rebuild its filtered list, and then refreshes this view
 * model's own ShowAllScans and ShowErrorScans. Those two properties only read through to the
 * staging view model, so it must be assigned before either filter command runs.
 */
using System;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public class CylinderStagingMasterPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Both services are resolved lazily on first read of DeviceInfo or LocalSettings rather
        /// than at construction.
        /// </summary>
        private readonly LazyDependency<IDeviceInfo> mDeviceInfo = new LazyDependency<IDeviceInfo>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        private CylinderStagingPageViewModel mCylinderStagingPageViewModel;

        private TimsRelayCommand mFilterAllItemsCommand;
        private TimsRelayCommand mFilterShortLoadedItemsCommand;

        #region Public Properties

        public string ApplicationVersion => "Version: " + DeviceInfo.AppVersion;

        /// <summary>
        /// ShowAllScans and ShowErrorScans are derived from this object, so swapping it must notify
        /// bindings of both.
        /// </summary>
        public CylinderStagingPageViewModel CylinderStagingPageViewModel
        {
            get => mCylinderStagingPageViewModel;
            set
            {
                mCylinderStagingPageViewModel = value;
                RaisePropertyChanged(() => ShowAllScans);
                RaisePropertyChanged(() => ShowErrorScans);
            }
        }

        /// <summary>
        /// The command is created once on first read; the lock taken by CanActionExecute is
        /// released right after filtering so the menu stays usable.
        /// </summary>
        public TimsRelayCommand FilterAllItemsCommand =>
            (mFilterAllItemsCommand ?? (mFilterAllItemsCommand = new TimsRelayCommand(() =>
            {
                // only allow the user to cause a transition for an action that has not started execution
                // elsewhere
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mFilterAllItemsCommand.Name)))
                {
                    _FilterItems(true);
                    ActionLockCoordinator.UnlockAction(BuildActionUri(mFilterAllItemsCommand.Name));
                }
            })));

        /// <summary>
        /// Same lock-then-release pattern as FilterAllItemsCommand, but it selects the error-only
        /// view.
        /// </summary>
        public TimsRelayCommand FilterShortLoadedItemsCommand =>
            (mFilterShortLoadedItemsCommand =
                mFilterShortLoadedItemsCommand ?? (mFilterShortLoadedItemsCommand = new TimsRelayCommand(() =>
                {
                    // only allow the user to cause a transition for an action that has not started execution
                    // elsewhere
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mFilterShortLoadedItemsCommand.Name)))
                    {
                        _FilterItems(false);
                        ActionLockCoordinator.UnlockAction(BuildActionUri(mFilterShortLoadedItemsCommand.Name));
                    }
                })));

        public string RegistrationCode => "Registration: " + LocalSettings.MaskedRegistrationCode;
        public bool ShowAllScans => CylinderStagingPageViewModel?.ShowAllScans ?? false;
        /// <summary>
        /// With no staging view model, the negated null stays null and falls back to false, so both
        /// flags read false rather than being opposites.
        /// </summary>
        public bool ShowErrorScans => (!CylinderStagingPageViewModel?.ShowAllScans) ?? false;
        public string Username => LocalSettings.UserName;

        #endregion

        /// <summary>
        /// Lets other code refresh the two scan-filter bindings after changing the staging view
        /// model's flags directly.
        /// </summary>
        public void RaisePropertyChanged()
        {
            RaisePropertyChanged(() => ShowAllScans);
            RaisePropertyChanged(() => ShowErrorScans);
        }

        /// <summary>
        /// Uses the field directly, so it throws if no staging view model has been assigned; the
        /// flags are set as opposites before the list is rebuilt.
        /// </summary>
        private void _FilterItems(bool showAllScans)
        {
            Messenger.Send(new ShowMenuMessage());
            mCylinderStagingPageViewModel.ShowAllScans = showAllScans;
            mCylinderStagingPageViewModel.ShowErrorScans = !showAllScans;
            mCylinderStagingPageViewModel.BuildFilteredList();
            RaisePropertyChanged(() => ShowAllScans);
            RaisePropertyChanged(() => ShowErrorScans);
        }

        #region Protected Properties

        protected IDeviceInfo DeviceInfo => mDeviceInfo.Value;
        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        #endregion
    }
}
