/*
 * Drives the main menu: it lists the application modes that share at least one authorization with
 * the user, switches among the home, favorites and settings groups, filters by text, toggles
 * favorites, and logs off after confirmation. Initialize must run before the list is used, because
 * it builds the authorized modes and sets ListItems, while GetListItems always hands back an empty
 * list. Picking an item passes a ChangeModeModel to ChangeModeCommand, which stores the sub-mode
 * in LocalSettings (read back by MasterDetailPageViewModel.ApplicationSubMode) and makes
 * MasterDetailPage the navigation root with the chosen mode. Five taps on settings turn on
 * developer mode. Several user preferences are written back to
 * StaticConfiguration.UserConfiguration and then stored through IApplicationDataAccess.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.Tims.ViewModels
{
    public class MenuPageViewModel : BaseListPageHelperViewModel<ApplicationModeViewModel, ViewModelHelper>
    {
        #region Private Fields

        /// <summary>
        /// The three dependencies are resolved lazily on first access through the protected
        /// properties below.
        /// </summary>
        private readonly LazyDependency<MobileCore.Interfaces.Sqlite.IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<MobileCore.Interfaces.Sqlite.IApplicationDataAccess>();
        private readonly LazyDependency<ILocationManager> mLocationManager = new LazyDependency<ILocationManager>();
        private readonly LazyDependency<IResourceAccessManager> mResourceAccessManager = new LazyDependency<IResourceAccessManager>();

        /// <summary>
        /// Built by Initialize from MenuModels.ApplicationModes, keeping only the modes the user is
        /// authorized for.
        /// </summary>
        private List<ApplicationModeViewModel> mApplicationModes;
        private TimsRelayCommand<object> mChangeGroupCommand;
        private TimsRelayCommand<object> mChangeModeCommand;
        private TimsRelayCommand mClearFilterTextCommand;
        private TimsRelayCommand mConfigurationCommand;
        /// <summary>
        /// Returned by GetListItems; it stays null until Initialize runs.
        /// </summary>
        private List<ApplicationModeViewModel> mEmptyList;
        private TimsRelayCommand<object> mFavoriteCommand;
        private TimsRelayCommand mInsightsCommand;
        private bool mIsAllGroupsMode;
        private bool mIsFavoritesMode;
        private bool mIsHomeMode;
        private bool mIsSettingsMode;
        private TimsRelayCommand mLoggingCommand;
        private TimsRelayCommand mLogoffCommand;
        private TimsRelayCommand mPermissionsCommand;
        private TimsRelayCommand<object> mTapSettingsCommand;

        #endregion Private Fields

        #region Protected Properties

        protected MobileCore.Interfaces.Sqlite.IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;

        protected ILocationManager LocationManager => mLocationManager.Value;

        protected IResourceAccessManager ResourceAccessManager => mResourceAccessManager.Value;

        #endregion Protected Properties

        #region Public Properties

        public TimsRelayCommand<object> ChangeGroupCommand
        {
            get
            {
                return mChangeGroupCommand
                    ?? (mChangeGroupCommand = new TimsRelayCommand<object>(mode =>
                    {
                        // The parameter must be a boxed ApplicationModeGroupType; any other type
                        // makes the cast throw.
                        var applicationModeGroupType = (ApplicationModeGroupType)mode;

                        // Tapping the group that is already active returns before the lock is
                        // taken and changes nothing, so the IsAllGroupsMode toggle below runs only
                        // when the group actually changes.
                        if ((MobileModeType == applicationModeGroupType) ||
                            !ActionLockCoordinator.CanActionExecute(BuildActionUri(mChangeGroupCommand.Name)))
                        {
                            return;
                        }

                        // Group changes restart the settings tap count, so the five taps that turn
                        // on developer mode must come without a group switch in between.
                        SettingsTapCount = 0;

                        FilterText = string.Empty;

                        MobileModeType = applicationModeGroupType;

                        // Favorites and Settings always clear IsAllGroupsMode, while other groups
                        // flip it. For example, starting from Initialize's defaults (None, true),
                        // tapping Favorites gives false, and tapping None again flips it back to
                        // true.
                        if (MobileModeType == ApplicationModeGroupType.Favorites || MobileModeType == ApplicationModeGroupType.Settings)
                        {
                            IsAllGroupsMode = false;
                        }
                        else
                        {
                            IsAllGroupsMode = !IsAllGroupsMode;
                        }

                        // Exactly one of these flags follows the group; None is the group
                        // treated as home.
                        IsHomeMode = MobileModeType == ApplicationModeGroupType.None;
                        IsFavoritesMode = MobileModeType == ApplicationModeGroupType.Favorites;
                        IsSettingsMode = MobileModeType == ApplicationModeGroupType.Settings;

                        // MobileModeType is a plain auto-property that raises nothing on its own,
                        // so its change is announced here once all the flags are set.
                        RaisePropertyChanged(() => MobileModeType);
                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mChangeGroupCommand.Name));
                    }));
            }
        }

        public Action<ApplicationModeType> ChangeModeAction { get; set; }

        public TimsRelayCommand<object> ChangeModeCommand
        {
            get
            {
                return mChangeModeCommand
                    ?? (mChangeModeCommand = new TimsRelayCommand<object>(model =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mChangeModeCommand.Name)))
                        {
                            // The work is queued on the main thread; the lock below is released
                            // with a delay right after queuing, not after navigation completes.
                            ThreadCoordinator.BeginInvokeOnMainThread(() =>
                            {
                                SettingsTapCount = 0;

                                var changeModeModel = (ChangeModeModel)model;
                                // The sub-mode travels through LocalSettings, while the mode
                                // itself travels in the MasterDetailPageModel passed with the
                                // navigation.
                                ViewModelHelper.LocalSettings.ApplicationSubModeType = changeModeModel.ApplicationSubModeType;

                                NavigateForwardAndMakeRoot(DestinationMappings.MasterDetailPage, new MasterDetailPageModel
                                {
                                    ApplicationModeType = changeModeModel.ApplicationModeType,
                                });
                            });

                            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mChangeModeCommand.Name));
                        }
                    }));
            }
        }

        public TimsRelayCommand ClearFilterTextCommand
        {
            get
            {
                return mClearFilterTextCommand
                    ?? (mClearFilterTextCommand = new TimsRelayCommand(() =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mClearFilterTextCommand.Name)))
                        {
                            FilterText = string.Empty;
                            // This uses the immediate UnlockAction, not the delayed form, so the
                            // clear command can run again at once.
                            ActionLockCoordinator.UnlockAction(BuildActionUri(mClearFilterTextCommand.Name)); ;
                        }
                    }));
            }
        }

        public TimsRelayCommand ConfigurationCommand
        {
            get
            {
                return mConfigurationCommand
                    ?? (mConfigurationCommand = new TimsRelayCommand(() =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mConfigurationCommand.Name)))
                        {
                            NavigateForward(DestinationMappings.DataSetsPage, null);
                        }
                    }));
            }
        }

        public TimsRelayCommand<object> FavoriteCommand
        {
            get
            {
                return mFavoriteCommand
                    ?? (mFavoriteCommand = new TimsRelayCommand<object>(mode =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mFavoriteCommand.Name)))
                        {
                            // The parameter must be the ApplicationModeViewModel of the tapped
                            // row; only its IsFavorite flag is flipped here.
                            var checkFavorite = (ApplicationModeViewModel)mode;
                            checkFavorite.IsFavorite = !checkFavorite.IsFavorite;

                            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mFavoriteCommand.Name));
                        }
                    }));
            }
        }

        public TimsRelayCommand InsightsCommand
        {
            get
            {
                return mInsightsCommand ?? (mInsightsCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mInsightsCommand.Name)))
                    {
                        NavigateForward(DestinationMappings.InsightsPage, null);
                    }
                }));
            }
        }

        public bool IsAllGroupsMode
        {
            get { return mIsAllGroupsMode; }
            set
            {
                Set(nameof(IsAllGroupsMode), ref mIsAllGroupsMode, value, false);
            }
        }

        public bool IsDeveloperMode
        {
            // Backed by LocalSettings rather than a field, so the value persists beyond this view
            // model.
            get { return ViewModelHelper. LocalSettings.IsDeveloperMode; }
            set
            {
                ViewModelHelper.LocalSettings.IsDeveloperMode = value;
                // Turning developer mode off deletes every stored JSON log record and
                // restarts the tap count.
                if (!value)
                {
                    // Records are matched by a secondary id equal to the name of
                    // ApplicationDataAccessKeyType.JsonLog.
                    ApplicationDataAccess.DeleteAllBySecondaryId(ApplicationDataAccessKeyType.JsonLog.ToString());
                    SettingsTapCount = 0;
                }

                RaisePropertyChanged(() => IsDeveloperMode);
                // RegistrationCode switches between the full and the masked code on this flag, so
                // its change must be raised here as well.
                RaisePropertyChanged(() => RegistrationCode);
            }
        }

        public bool IsFavoritesMode
        {
            get { return mIsFavoritesMode; }
            set
            {
                Set(nameof(IsFavoritesMode), ref mIsFavoritesMode, value, false);
            }
        }

        public bool IsHomeMode
        {
            get { return mIsHomeMode; }
            set
            {
                Set(nameof(IsHomeMode), ref mIsHomeMode, value, false);
            }
        }

        public bool IsSettingsMode
        {
            get { return mIsSettingsMode; }
            set
            {
                Set(nameof(IsSettingsMode), ref mIsSettingsMode, value, false);
            }
        }

        public TimsRelayCommand LoggingCommand
        {
            get
            {
                return mLoggingCommand ?? (mLoggingCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mLoggingCommand.Name)))
                    {
                        NavigateForward(DestinationMappings.JsonLoggingPage, null);
                    }
                }));
            }
        }

        public TimsRelayCommand LogoffCommand
        {
            get
            {
                return mLogoffCommand
                    ?? (mLogoffCommand = new TimsRelayCommand(() =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mLogoffCommand.Name)))
                        {
                            _ConfirmLogOff();
                        }
                    }));
            }
        }

        /// <summary>
        /// Set by Initialize and ChangeGroupCommand; only ChangeGroupCommand raises its change.
        /// </summary>
        public ApplicationModeGroupType MobileModeType { get; set; }

        public TimsRelayCommand PermissionsCommand
        {
            get
            {
                return mPermissionsCommand ?? (mPermissionsCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mPermissionsCommand.Name)))
                    {
                        NavigateForward(DestinationMappings.PermissionsPage, null);
                    }
                }));
            }
        }

        /// <summary>
        /// In developer mode this returns the organization's full registration code; otherwise it
        /// returns the masked one.
        /// </summary>
        public string RegistrationCode
        {
            get
            {
                return ViewModelHelper.LocalSettings.IsDeveloperMode
                    ? ViewModelHelper.LocalSettings.OrganizationRegistrationCode
                    : ViewModelHelper.LocalSettings.MaskedRegistrationCode;
            }
        }

        public override string SearchBarPlaceholderText => "Filter functions";

        /// <summary>
        /// Counts settings taps toward developer mode. It is reset to 0 by a group change, a mode
        /// change, and turning developer mode off.
        /// </summary>
        public int SettingsTapCount { get; set; }

        public TimsRelayCommand<object> TapSettingsCommand
        {
            get
            {
                return mTapSettingsCommand
                    ?? (mTapSettingsCommand = new TimsRelayCommand<object>(model =>
                    {
                        // Taps 1 to 4 do nothing and tap 5 shows the dialog and turns developer
                        // mode on. Later taps keep counting but never match 5 again until the
                        // count is reset, and if developer mode is already on, tap 5 does nothing.
                        // The command parameter is ignored.
                        SettingsTapCount++;
                        if (SettingsTapCount == 5 && !IsDeveloperMode)
                        {
                            DialogManager.Show(new DialogMessage
                            {
                                Title = "Development Mode",
                                Message = "Development mode has been activated",
                                ButtonAcceptText = "OK"
                            });

                            IsDeveloperMode = true;
                        }
                    }));
            }
        }

        public bool UseBluetoothScanner
        {
            get { return ViewModelHelper.LocalSettings.UseBluetoothScanner; }
            set { ViewModelHelper.LocalSettings.UseBluetoothScanner = value; }
        }

        public bool UseFavoritesAsDefault
        {
            get
            {
                return StaticConfiguration.UserConfiguration.UseFavoritesAsDefault;
            }
            set
            {
                StaticConfiguration.UserConfiguration.UseFavoritesAsDefault = value;
                // After the in-memory change, the whole user configuration is stored under a key
                // built from the user name, so the preference survives and Initialize can read it
                // on the next visit.
                ApplicationDataAccess.Insert(ApplicationDataAccess.BuildUserConfigKey(ViewModelHelper.LocalSettings.UserName), StaticConfiguration.UserConfiguration);
            }
        }

        public bool UseGeolocation
        {
            get
            {
                return ViewModelHelper.LocalSettings.IsUserLevelGeolocationActivated;
            }
            set
            {
                // Unlike the two user-configuration preferences, this setting is written only to
                // LocalSettings, with no separate store call here.
                ViewModelHelper.LocalSettings.IsUserLevelGeolocationActivated = value;
            }
        }

        public bool UseScanningForDefaultPhysicalInventoryEntry
        {
            get
            {
                return StaticConfiguration.UserConfiguration.UseScanningForDefaultPhysicalInventoryEntry;
            }
            set
            {
                StaticConfiguration.UserConfiguration.UseScanningForDefaultPhysicalInventoryEntry = value;
                // This stores the whole user configuration object, not only the changed flag,
                // under the per-user key.
                ApplicationDataAccess.Insert(ApplicationDataAccess.BuildUserConfigKey(ViewModelHelper.LocalSettings.UserName), StaticConfiguration.UserConfiguration);
            }
        }

        #endregion Public Properties

        #region Public Methods

        public void Initialize()
        {
            // Coming back to the menu drops any current customer and transfer location, so a mode
            // entered next starts without them.
            CurrentCustomer.Instance = null;
            CurrentTransferLocation.Instance = null;

            mEmptyList = new List<ApplicationModeViewModel>();
            ShowMenuIcon = false;
            PageTitle = "TIMS Mobile";
            ShowBackIcon = false;

            IsAllGroupsMode = true;
            MobileModeType = ApplicationModeGroupType.None;

            mApplicationModes = new List<ApplicationModeViewModel>();

            foreach (var applicationMode in MenuModels.ApplicationModes)
            {
                // A mode is kept only if its Authorizations list is non-null and shares at least
                // one entry with the user's authorizations. For example, a mode with [A, B] is
                // kept for a user holding [B]; a null list gives null from the conditional access,
                // which is not equal to true, so the mode is dropped, and an empty list is dropped
                // as well.
                if (applicationMode.Value.Authorizations?.Any(authorization => ViewModelHelper.LocalSettings.Authorizations.Contains(authorization)) == true)
                {
                    // Each item gets the page's ListItemTappedCommand, so a tap on a row goes
                    // through this view model's selection handling.
                    mApplicationModes.Add(new ApplicationModeViewModel(applicationMode.Value)
                    {
                        ListItemTappedCommand = ListItemTappedCommand,
                    });
                }
            }

            // The authorized modes go straight into ListItems; GetListItems is not the source of
            // the menu entries.
            ListItems = mApplicationModes;

            FinalizeListItems();

            // The favourites preference overrides the None/all-groups default set above.
            if (StaticConfiguration.UserConfiguration.UseFavoritesAsDefault)
            {
                IsAllGroupsMode = false;
                MobileModeType = ApplicationModeGroupType.Favorites;
                IsFavoritesMode = true;
                IsHomeMode = false;
            }
            else
            {
                // Without the favorites preference, the None group and all-groups mode set above
                // stay in place, and only the home flag is raised.
                IsHomeMode = true;
            }
        }

        #endregion Public Methods

        #region Protected Methods

        protected override List<ApplicationModeViewModel> GetFilteredListItems()
        {
            // This is a substring match on ExtendedTitle that ignores case under the current
            // culture; for example, the filter "ord" keeps an item titled "Quick Order".
            return ListItems.Where(mode => mode.ExtendedTitle.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        /// <summary>
        /// Always returns the empty list; the real entries come from ListItems, which Initialize
        /// sets.
        /// </summary>
        protected override List<ApplicationModeViewModel> GetListItems()
        {
            return mEmptyList;
        }

        protected override void ItemSelectedAction()
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri("ItemSelectedAction"), true))
            {
                var selectedMode = SelectedViewModel;

                // The sub-mode is the first entry of the mode's ApplicationSubModeTypes when that
                // list has data, and None otherwise. For example, a mode whose list is [X, Y]
                // opens with X.
                ChangeModeCommand.Execute(new ChangeModeModel
                {
                    ApplicationModeType = selectedMode.ApplicationModeType,
                    ApplicationSubModeType = MenuModels.ApplicationModes[selectedMode.ApplicationModeType].ApplicationSubModeTypes.HasData() ?
                        MenuModels.ApplicationModes[selectedMode.ApplicationModeType].ApplicationSubModeTypes[0] : ApplicationSubModeType.None
                });

                // The selection is cleared after the mode change is started, so the row is no
                // longer marked selected and SelectedViewModel is null for the next tap.
                SelectedViewModel.IsSelected = false;
                SelectedViewModel = null;
            }
        }

        #endregion Protected Methods

        #region Private Methods

        private void _ConfirmLogOff()
        {
            // Confirming the dialog truncates the database, soft-resets LocalSettings, resets the
            // location manager, and makes the login page the root. Cancelling only releases the
            // log-off lock so the command can run again; the confirm path does not release it
            // here.
            DialogManager.Show(ViewModelHelper.LogOutDialogQuestion(() =>
            {
                ResourceAccessManager.TruncateDatabase(false);
                ViewModelHelper.LocalSettings.SoftReset();
                LocationManager.Reset();
                NavigateForwardAndMakeRoot(DestinationMappings.LoginPage, LoginReasonType.StandardWorkflow);
            }, () => ActionLockCoordinator.UnlockAction(BuildActionUri(mLogoffCommand.Name))));
        }

        #endregion Private Methods
    }
}
