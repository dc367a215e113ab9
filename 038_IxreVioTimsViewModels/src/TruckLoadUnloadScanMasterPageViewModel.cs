/*
 * Backs a page linked to a truck load/unload scan page view model; it shows version, registration
 * and user text and offers two filters for the scan list. Each filter command takes an action
 * lock, sends a ShowMenuMessage, sets the scan page's show-all and show-error flags to opposite
 * values, rebuilds its filtered list, re-raises its own flags and releases the lock. ShowAllScans
 * and ShowErrorScans mirror the linked scan page and are both false until ScanPageViewModel is
 * set.
 */
using System;
using System.Linq.Expressions;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Interfaces.DeviceInformation;

namespace IxreVio.Tims.ViewModels
{
    public class TruckLoadUnloadScanMasterPageViewModel : BasePageViewModel
    {
        public string ApplicationVersion
        {
            get
            {
                return $"Version: {DeviceInfo.AppVersion}";
            }
        }

        public TimsRelayCommand FilterAllItemsCommand
        {
            get
            {
                return mFilterAllItemsCommand ?? (mFilterAllItemsCommand =
                    new TimsRelayCommand(() =>
                        {
                            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mFilterAllItemsCommand.Name)))
                            {
                                _FilterItems(true);
                                // The lock is released as soon as filtering finishes, so the same
                                // filter can be chosen again.
                                ActionLockCoordinator.UnlockAction(BuildActionUri(mFilterAllItemsCommand.Name));
                            }
                        }));
            }
        }

        public TimsRelayCommand FilterShortLoadedItemsCommand
        {
            get
            {
                return mFilterShortLoadedItemsCommand ?? (mFilterShortLoadedItemsCommand =
                    new TimsRelayCommand(() =>
                        {
                            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mFilterShortLoadedItemsCommand.Name)))
                            {
                                _FilterItems(false);
                                ActionLockCoordinator.UnlockAction(BuildActionUri(mFilterShortLoadedItemsCommand.Name));
                            }
                        }));
            }
        }

        public string Mode
        {
            // Always empty.
            get { return string.Empty; }
        }

        public string RegistrationCode
        {
            get { return $"Registration: {LocalSettings.MaskedRegistrationCode}"; }
        }

        public TruckLoadUnloadScanPageViewModel ScanPageViewModel
        {
            get { return mScanPageViewModel; }
            set
            {
                mScanPageViewModel = value;
                // Changing the linked page can change both derived flags, so both are raised.
                RaisePropertyChanged(() => ShowAllScans);
                RaisePropertyChanged(() => ShowErrorScans);
            }
        }

        public bool ShowAllScans
        {
            get
            {
                return (ScanPageViewModel != null && ScanPageViewModel.ShowAllScans);
            }
        }

        public bool ShowErrorScans
        {
            get
            {
                // Derived from the negation of the scan page's ShowAllScans, not from its
                // ShowErrorScans; _FilterItems keeps the two opposite.
                return (ScanPageViewModel != null && !ScanPageViewModel.ShowAllScans);
            }
        }

        public string Username
        {
            get { return LocalSettings.UserName; }
        }

        /// <summary>
        /// Re-raises both derived flags after the scan page's ShowAllScans changes.
        /// </summary>
        public void RaisePropertyChanged()
        {
            RaisePropertyChanged(() => ShowAllScans);
            RaisePropertyChanged(() => ShowErrorScans);
        }

        private void _FilterItems(bool showAllScans)
        {
            // Uses the backing field directly, so ScanPageViewModel must be set before either
            // filter command runs.
            Messenger.Send(new ShowMenuMessage());
            mScanPageViewModel.ShowAllScans = showAllScans;
            mScanPageViewModel.ShowErrorScans = !showAllScans;
            mScanPageViewModel.BuildFilteredList();
            RaisePropertyChanged();
        }

        protected IDeviceInfo DeviceInfo
        {
            get
            {
                return mDeviceInfo.Value;
            }
        }

        protected ILocalSettings LocalSettings
        {
            get
            {
                return mLocalSettings.Value;
            }
        }

        /// <summary>
        /// Each dependency is resolved on first access through DeviceInfo or LocalSettings, not
        /// when this view model is constructed.
        /// </summary>
        private readonly LazyDependency<IDeviceInfo> mDeviceInfo = new LazyDependency<IDeviceInfo>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        private TimsRelayCommand mFilterAllItemsCommand;
        private TimsRelayCommand mFilterShortLoadedItemsCommand;
        private TruckLoadUnloadScanPageViewModel mScanPageViewModel;
    }
}
