/*
 * Backs a page that shows the registration code, app version, user name and current default
 * location, and lets the user pick a different location. The default location comes from the
 * session setting or, failing that, the customer's default from the accounts manager. The
 * change-location command navigates to the location list, and a Location passed back through
 * Refresh becomes the new session default and updates the bound location text.
 */
using System;
using System.Linq.Expressions;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public class OrderMasterPageViewModel : BasePageViewModel
    {
        private TimsRelayCommand mChangeLocationCommand;

        private Location mDefaultLocation;

        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<IDeviceInfo> mDeviceInfo = new LazyDependency<IDeviceInfo>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        public OrderMasterPageViewModel()
        {
            RegistrationCode = @"Registration: " + LocalSettings.MaskedRegistrationCode;
            ApplicationVersion = "Version: " + DeviceInfo.AppVersion;
            Username = LocalSettings.UserName;
            // The session choice wins over the customer default; if both are null,
            // FormattedLocation stays empty.
            mDefaultLocation = LocalSettings.SessionDefaultLocation ??
                               AccountsManager.RetrieveCustomersDefaultLocation(CurrentCustomer.Instance);
        }

        public string ApplicationVersion { get; set; }

        public TimsRelayCommand ChangeLocationCommand
        {
            get
            {
                // The command is built on the first get and reused afterwards, so the lambda can
                // read mChangeLocationCommand safely because it only runs after this assignment.
                return mChangeLocationCommand ?? (mChangeLocationCommand = new TimsRelayCommand(() =>
                {
                    // Stops here when the action lock coordinator refuses this command's action
                    // URI.
                    if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mChangeLocationCommand.Name), true))
                        return;

                    //Every menu should close when you click on a different menu item
                    Messenger.Send(new ShowMenuMessage());

                    // The current default location is passed as both items of the tuple.
                    NavigateForward(DestinationMappings.LocationListPage,
                        new Tuple<Location, Location>(mDefaultLocation, mDefaultLocation));
                }, "DefaultTimsRelayCommandName"));
            }
        }

        /// <summary>
        /// Empty if no location was found.
        /// </summary>
        public string FormattedLocation => mDefaultLocation == null ? string.Empty :
            $@"{DataFormatter.FormatLocation(mDefaultLocation.LocationCode)} - {mDefaultLocation.Description.NullTrim()}";

        public string RegistrationCode { get; set; }

        public bool UseBluetoothScanner
        {
            // Reads and writes the setting directly and raises no property change.
            get => LocalSettings.UseBluetoothScanner;
            set => LocalSettings.UseBluetoothScanner = value;
        }

        public string Username { get; set; }

        public override void Refresh(object data)
        {
            // Any other data, including null, leaves the location unchanged.
            if (!(data is Location location))
                return;

            mDefaultLocation = location;
            // Saving to the session makes a later construction of this view model start from this
            // location.
            LocalSettings.SessionDefaultLocation = location;
            // FormattedLocation is computed, so bindings need this explicit notification.
            RaisePropertyChanged(() => FormattedLocation);
        }

        /// <summary>
        /// Each dependency is resolved on its first access through LazyDependency.
        /// </summary>
        protected IAccountsManager AccountsManager => mAccountsManager.Value;
        protected IDeviceInfo DeviceInfo => mDeviceInfo.Value;
        protected ILocalSettings LocalSettings => mLocalSettings.Value;

    }
}
