/*
 * Provides the settings screen's bindable state and commands. Toggles read and write local
 * settings or the shared user configuration, and the two configuration flags are saved back to
 * storage on every change. Navigation commands and logoff first check the action lock coordinator
 * with a URI built from the command's name. A hidden five-tap gesture turns on developer mode,
 * which changes how the registration code is shown and is what makes the JSON logs subject to
 * deletion when the mode is later turned off.
 */
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Core;
using GalaSoft.MvvmLight.Helpers;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class SettingsPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        /// <summary>
        /// Each dependency is resolved through its LazyDependency on first read of the matching
        /// protected property near the end of the class.
        /// </summary>
        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
        private readonly LazyDependency<ILocationManager> mLocationManager = new LazyDependency<ILocationManager>();
        private readonly LazyDependency<IResourceAccessManager> mResourceAccessManager = new LazyDependency<IResourceAccessManager>();
        private TimsRelayCommand mConfigurationCommand;
        private TimsRelayCommand mInsightsCommand;
        private TimsRelayCommand mLoggingCommand;
        private TimsRelayCommand mLogoffCommand;
        private TimsRelayCommand mPermissionsCommand;
        private TimsRelayCommand<object> mTapSettingsCommand;

        public TimsRelayCommand ConfigurationCommand
        {
            get
            {
                // The command is built once and cached. The lambda can read
                // mConfigurationCommand.Name because it only runs on execute, after the field has
                // been assigned. The same pattern is used by every command below.
                return mConfigurationCommand ?? (mConfigurationCommand = new TimsRelayCommand(() =>
                {
                    // When the coordinator refuses this URI, the command does nothing.
                    if(!ActionLockCoordinator.CanActionExecute(BuildActionUri(mConfigurationCommand.Name)))
                    {
                        return;
                    }

                    NavigateForward(DestinationMappings.DataSetsPage);
                }));
            }
        }

        public TimsRelayCommand InsightsCommand
        {
            get
            {
                return mInsightsCommand ?? (mInsightsCommand = new TimsRelayCommand(() =>
                {
                    if(!ActionLockCoordinator.CanActionExecute(BuildActionUri(mInsightsCommand.Name)))
                    {
                        return;
                    }

                    NavigateForward(DestinationMappings.InsightsPage);
                }));
            }
        }

        public bool IsDeveloperMode
        {
            get { return ViewModelHelper.LocalSettings.IsDeveloperMode; }
            set
            {
                ViewModelHelper.LocalSettings.IsDeveloperMode = value;
                // Turning developer mode off deletes every stored entry whose secondary id is the
                // JsonLog key name (the JSON logs). It also zeroes the tap counter so the hidden five-tap
                // gesture can start over.
                if(!value)
                {
                    ApplicationDataAccess.DeleteAllBySecondaryId(ApplicationDataAccessKeyType.JsonLog.ToString());
                    SettingsTapCount = 0;
                }
                // RegistrationCode is notified as well because its getter switches between the
                // full and masked code on this flag.
                RaisePropertyChanged(() => IsDeveloperMode);
                RaisePropertyChanged(() => RegistrationCode);
            }
        }

        public TimsRelayCommand LoggingCommand
        {
            get
            {
                return mLoggingCommand ?? (mLoggingCommand = new TimsRelayCommand(() =>
                {
                    if(!ActionLockCoordinator.CanActionExecute(BuildActionUri(mLoggingCommand.Name)))
                    {
                        return;
                    }

                    NavigateForward(DestinationMappings.JsonLoggingPage);
                }));
            }
        }

        public TimsRelayCommand LogoffCommand
        {
            get
            {
                return mLogoffCommand ?? (mLogoffCommand = new TimsRelayCommand(() =>
                {
                    if(!ActionLockCoordinator.CanActionExecute(BuildActionUri(mLogoffCommand.Name)))
                    {
                        return;
                    }

                    // Logoff does not act at once but asks for confirmation first.
                    _ConfirmLogOff();
                }));
            }
        }

        public TimsRelayCommand PermissionsCommand
        {
            get
            {
                return mPermissionsCommand ?? (mPermissionsCommand = new TimsRelayCommand(() =>
                {
                    if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mPermissionsCommand.Name)))
                    {
                        return;
                    }

                    NavigateForward(DestinationMappings.PermissionsPage);
                }));
            }
        }

        public string RegistrationCode
        {
            // Developer mode shows OrganizationRegistrationCode in full, and otherwise the masked
            // form is returned.
            get { return ViewModelHelper.LocalSettings.IsDeveloperMode ? ViewModelHelper.LocalSettings.OrganizationRegistrationCode : ViewModelHelper.LocalSettings.MaskedRegistrationCode; }
        }

        /// <summary>
        /// Only the hidden gesture increments this, and only switching developer mode off resets
        /// it.
        /// </summary>
        public int SettingsTapCount { get; set; }

        public TimsRelayCommand<object> TapSettingsCommand
        {
            get
            {
                return mTapSettingsCommand ?? (mTapSettingsCommand = new TimsRelayCommand<object>((model) =>
                {
                    SettingsTapCount++;
                    // The test is equality, so it fires only on the fifth tap. For example, taps
                    // one to four do nothing and tap five enables the mode and shows the dialog.
                    // Taps six onward keep counting past 5 and never match again until the counter
                    // is reset to 0. If developer mode is already on at tap five, nothing happens.
                    if(SettingsTapCount == 5 && !IsDeveloperMode)
                    {
                        IsDeveloperMode = true;
                        DialogManager.Show(new DialogMessage
                        {
                            Title = "Development Mode",
                            Message = "Development mode has been activated",
                            ButtonAcceptText = "OK"
                        });
                    }
                }));
            }
        }

        /// <summary>
        /// This is a plain pass-through to local settings with no change notification.
        /// UseGeolocation below works the same way.
        /// </summary>
        public bool UseBluetoothScanner
        {
            get { return ViewModelHelper.LocalSettings.UseBluetoothScanner; }
            set { ViewModelHelper.LocalSettings.UseBluetoothScanner = value; }
        }

        public bool UseFavoritesAsDefault
        {
            get { return StaticConfiguration.UserConfiguration.UseFavoritesAsDefault; }
            set
            {
                // The shared configuration object is updated in memory first, then the whole
                // object is written under the key built from the current user name.
                // UseScanningForDefaultPhysicalInventoryEntry writes the same key, so one stored
                // record carries both flags.
                StaticConfiguration.UserConfiguration.UseFavoritesAsDefault = value;
                ApplicationDataAccess.Insert(ApplicationDataAccess.BuildUserConfigKey(ViewModelHelper.LocalSettings.UserName), StaticConfiguration.UserConfiguration);
            }
        }

        public bool UseGeolocation
        {
            get { return ViewModelHelper.LocalSettings.IsUserLevelGeolocationActivated; }
            set { ViewModelHelper.LocalSettings.IsUserLevelGeolocationActivated = value; }
        }

        public bool UseScanningForDefaultPhysicalInventoryEntry
        {
            get { return StaticConfiguration.UserConfiguration.UseScanningForDefaultPhysicalInventoryEntry; }
            set
            {
                StaticConfiguration.UserConfiguration.UseScanningForDefaultPhysicalInventoryEntry = value;
                ApplicationDataAccess.Insert(ApplicationDataAccess.BuildUserConfigKey(ViewModelHelper.LocalSettings.UserName), StaticConfiguration.UserConfiguration);
            }
        }

        private void _ConfirmLogOff()
        {
            // The first callback performs the logoff, and the second releases the lock on the
            // logoff URI so the command can be used again.
            DialogManager.Show(ViewModelHelper.LogOutDialogQuestion(() =>
            {
                // Stored data, local settings and location state are cleared before navigating, so
                // the login page starts with none of the previous session's state.
                ResourceAccessManager.TruncateDatabase(false);
                ViewModelHelper.LocalSettings.SoftReset();
                LocationManager.Reset();
                // The login page replaces the navigation root, and StandardWorkflow is passed as
                // the reason.
                NavigateForwardAndMakeRoot(DestinationMappings.LoginPage, LoginReasonType.StandardWorkflow);
            }, () =>
            {
                ActionLockCoordinator.UnlockAction(BuildActionUri(mLogoffCommand.Name));
            }));
        }

        /// <summary>
        /// Reading this property resolves the dependency the first time it is used. LocationManager
        /// and ResourceAccessManager behave the same way.
        /// </summary>
        protected IApplicationDataAccess ApplicationDataAccess
        {
            get { return mApplicationDataAccess.Value; }
        }

        protected ILocationManager LocationManager
        {
            get { return mLocationManager.Value; }
        }

        protected IResourceAccessManager ResourceAccessManager
        {
            get
            {
                return mResourceAccessManager.Value;
            }
        }
    }
}
