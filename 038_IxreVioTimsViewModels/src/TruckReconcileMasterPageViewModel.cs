using System;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Side menu of the truck load and unload pages: user, version, registration, the current truck
    /// and, for a load, the ship date of the orders being loaded.
    /// </summary>
    public class TruckReconcileMasterPageViewModel : BaseMasterPageViewModel
    {
        /// <summary>
        /// Number of header taps, without the menu opening or closing in between, that reveals the
        /// app configuration entry.
        /// </summary>
        private const int USERNAME_TAP_THRESHOLD = 5;

        private readonly LazyDependency<IDeviceInfo> mDeviceInfo = new LazyDependency<IDeviceInfo>();

        private TimsRelayCommand mAppConfigurationCommand;
        private TimsRelayCommand mTabletConfigurationCommand;
        private int mUsernameTapCount;

        protected IDeviceInfo DeviceInfo => mDeviceInfo.Value;

        /// <summary>
        /// Opens the application configuration in the raw data page.
        /// </summary>
        public TimsRelayCommand AppConfigurationCommand => mAppConfigurationCommand ?? (mAppConfigurationCommand = new TimsRelayCommand(() =>
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mAppConfigurationCommand.Name)))
            {
                ShowMenu?.Invoke();
                NavigateForward(DestinationMappings.RawDataPage, new Tuple<object, bool>(StaticConfiguration.Application, false));
            }
        }));

        public string ApplicationVersion => $"Version: {DeviceInfo.AppVersion}";

        public bool IsAppConfigurationVisible => mUsernameTapCount >= USERNAME_TAP_THRESHOLD;

        public bool IsTruckLoad => TruckLoadPageViewModel?.IsTruckLoad ?? false;

        public string RegistrationCode => $"Registration: {LocalSettings.MaskedRegistrationCode}";

        /// <summary>
        /// Orders are retrieved for today's ship date, so a load covers today's orders.
        /// </summary>
        public string ShipDate => DateTime.Today.ToString("d");

        public TimsRelayCommand TabletConfigurationCommand => mTabletConfigurationCommand ?? (mTabletConfigurationCommand = new TimsRelayCommand(() =>
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mTabletConfigurationCommand.Name)))
            {
                ShowMenu?.Invoke();
                NavigateForward(DestinationMappings.SettingsPage);
            }
        }));

        public string Truck => CurrentTruck.Instance?.ToString();

        /// <summary>
        /// The load or unload page shown as the detail.
        /// </summary>
        public TruckLoadUnloadBasePageViewModel TruckLoadPageViewModel { get; set; }

        /// <summary>
        /// A tap on the header counts towards revealing the app configuration entry; opening or
        /// closing the menu (isReset) starts the count again.
        /// </summary>
        public void UsernameTapped(bool isReset)
        {
            mUsernameTapCount = isReset ? 0 : mUsernameTapCount + 1;
            RaisePropertyChanged(() => IsAppConfigurationVisible);
        }
    }
}
