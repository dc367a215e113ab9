/*
 * Drives the login page on top of BaseLoginPageViewModel, using the LoginReasonType passed to the
 * constructor. The constructor clears the stored authorization token and current session app
 * version. Login validates the input, and on a NotAuthorized re-login asks before starting a new
 * session under a different username. The IsStandardWorkflow and success-action overrides give the
 * login flow its result. The standard path loads configuration and makes the master-detail page
 * the root, while the other path records the login and goes back. The class also toggles password
 * masking for two fields and runs KeyboardVisibleAction after a short debounce.
 */
using System;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Authentication;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.Tims.MobileService.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    public class LoginPageViewModel : BaseLoginPageViewModel
    {
        #region Fields

        /// <summary>
        /// Both masking flags start true; each eye-text property returns one glyph when its flag is
        /// true and the other when it is false.
        /// </summary>
        private bool mIsPassword;
        private bool mIsPopupPassword;
        private TimsRelayCommand mShowHidePasswordCommand;
        private TimsRelayCommand mShowHidePopupPasswordCommand;
        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
        private readonly LazyDependency<IAuthenticationAdapter> mAuthenticationAdapter = new LazyDependency<IAuthenticationAdapter>();
        private readonly LazyDependency<IConfigurationManager> mConfigurationManager = new LazyDependency<IConfigurationManager>();
        private readonly LazyDependency<IDeviceInfo> mDeviceInfo = new LazyDependency<IDeviceInfo>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        private readonly LazyDependency<IResourceAccessManager> mResourceAccessManager = new LazyDependency<IResourceAccessManager>();
        private readonly LazyDependency<IMobileServiceFactory> mTimsMobileServiceFactory = new LazyDependency<IMobileServiceFactory>();
        private readonly LazyDependency<ITrucksManager> mTrucksManager = new LazyDependency<ITrucksManager>();
        private LoginReasonType mLoginReasonType;
        /// <summary>
        /// Replaced on each IsKeyboardVisible set; cancelling the old source abandons its pending
        /// delay.
        /// </summary>
        private CancellationTokenSource mFilterCancellationTokenSource = new CancellationTokenSource();
        #endregion

        #region Constructor, Destructor

        public LoginPageViewModel(LoginReasonType loginReason)
        {
            IsInitialsEntryVisible = true;
            LocalSettings.CurrentSessionAppVersion = string.Empty;
            LocalSettings.AuthorizationToken = string.Empty;
            mLoginReasonType = loginReason;
            mIsPassword = true;
            mIsPopupPassword = true;
        }

        #endregion

        #region Properties

        public override string ImageFilename => string.Empty;

        public override string ImageFilenameSmall => string.Empty;

        public override bool IsKeyboardVisible
        {
            get => base.IsKeyboardVisible;
            set
            {
                base.IsKeyboardVisible = value;
                // Debounce: each set cancels the pending delay and starts a new 0.25-second one.
                // KeyboardVisibleAction runs only if a delay completes without being cancelled
                // (OnlyOnRanToCompletion). Sets at 0 and 0.1 seconds therefore produce a single
                // call, at about 0.35 seconds.
                mFilterCancellationTokenSource.Cancel();
                mFilterCancellationTokenSource = new CancellationTokenSource();
                Task.Delay(TimeSpan.FromSeconds(0.25), mFilterCancellationTokenSource.Token ).ContinueWith(task => { KeyboardVisibleAction(); }, TaskContinuationOptions.OnlyOnRanToCompletion);
            }
        }

        public bool IsPassword
        {
            get { return mIsPassword; }
            set { Set(ref mIsPassword, value); }
        }

        public bool IsPopupPassword
        {
            get { return mIsPopupPassword; }
            set { Set(ref mIsPopupPassword, value); }
        }

        public Action KeyboardVisibleAction { get; set; }

        public string PasswordEyeText
        {
            get
            {
                if (!IsPassword)
                {
                    return "\uF070";
                }

                return "\uF06E";
            }
        }

        public string PopupPasswordEyeText
        {
            get
            {
                if (!IsPopupPassword)
                {
                    return "\uF070";
                }

                return "\uF06E";
            }
        }

        public TimsRelayCommand ShowHidePasswordCommand
        {
            get
            {
                // Flips masking under the action lock and releases it at once with UnlockAction,
                // unlike the delayed release used elsewhere.
                return mShowHidePasswordCommand ?? (mShowHidePasswordCommand = new TimsRelayCommand(async () =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mShowHidePasswordCommand.Name)))
                    {

                        IsPassword = !IsPassword;

                        // PasswordEyeText is derived from IsPassword, so it needs its own
                        // notification to refresh the icon.
                        RaisePropertyChanged(() => PasswordEyeText);

                        ActionLockCoordinator.UnlockAction(BuildActionUri(mShowHidePasswordCommand.Name));
                    }
                }));
            }
        }

        public TimsRelayCommand ShowHidePopupPasswordCommand
        {
            get
            {
                return mShowHidePopupPasswordCommand ?? (mShowHidePopupPasswordCommand = new TimsRelayCommand(async () =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mShowHidePopupPasswordCommand.Name)))
                    {

                        IsPopupPassword = !IsPopupPassword;

                        RaisePropertyChanged(() => PopupPasswordEyeText);

                        ActionLockCoordinator.UnlockAction(BuildActionUri(mShowHidePopupPasswordCommand.Name));
                    }

                }));
            }
        }

        public override bool CanBackCommandExecute()
        {
            // Going back is refused only for a NotAuthorized login; it becomes allowed once Login
            // switches the reason to StandardWorkflow.
            return mLoginReasonType != LoginReasonType.NotAuthorized;
        }

        public override void ResetApp()
        {
            // Full reset: truncates the database with true, hard-resets settings, destroys the
            // service adapter, resets authentication and makes registration the root page. The
            // username-mismatch path in Login uses the lighter TruncateDatabase(false) and
            // SoftReset.
            ResourceAccessManager.TruncateDatabase(true);
            LocalSettings.HardReset();
            TimsMobileServiceFactory.DestroyAdapter();
            AuthenticationAdapter.Reset();
            NavigateForwardAndMakeRoot(DestinationMappings.RegistrationPage);
        }

        protected ILocalSettings LocalSettings => mLocalSettings.Value;
        protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;
        protected IAuthenticationAdapter AuthenticationAdapter => mAuthenticationAdapter.Value;

        protected override bool CanLoginCommandExecute => true;

        protected IConfigurationManager ConfigurationManager => mConfigurationManager.Value;
        protected IDeviceInfo DeviceInfo => mDeviceInfo.Value;
        protected override bool IsStandardWorkflow => mLoginReasonType == LoginReasonType.StandardWorkflow;
        protected override Action NonStandardWorkflowSuccessAction => () =>
        {
            // Non-standard success records the login time and app version, then returns to the
            // page that requested the login.
            LocalSettings.LastLoginDateTime = DateTime.Now;
            LocalSettings.CurrentSessionAppVersion = DeviceInfo.AppVersion;
            Back();
        };

        protected IResourceAccessManager ResourceAccessManager => mResourceAccessManager.Value;

        protected override Action StandardWorkflowSuccessAction => async () =>
        {
            LocalSettings.LastLoginDateTime = DateTime.Now;
            ConfigurationManager.InitializeUserConfiguration();
            // RetrieveConfigurations is started but not awaited; only the application
            // configuration below is awaited before navigating.
            ConfigurationManager.RetrieveConfigurations()
                .ConfigureAwait(false);
            // The retrieval starts before the loading indicator appears, and the indicator is
            // hidden once the awaited result arrives, whether it succeeded or failed.
            var result = ConfigurationManager.RetrieveApplicationConfiguration();
            UserDialogs.ShowLoading("Configuring application...");


            var applicationConfiguration = await result;
            UserDialogs.HideLoading();
            if (applicationConfiguration.Success)
            {
                LocalSettings.CurrentSessionAppVersion = DeviceInfo.AppVersion;
                NavigateForwardAndMakeRoot(DestinationMappings.MasterDetailPage);
            }
            else
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = "Configuration",
                    Message = $"Error configuring application: {applicationConfiguration.Message}",
                    ButtonAcceptText = "OK",
                });
                // On failure the login command is unlocked so the user can try again after reading
                // the error dialog.
                UnlockLoginCommandAction();
            }
        };

        protected IMobileServiceFactory TimsMobileServiceFactory => mTimsMobileServiceFactory.Value;

        protected ITrucksManager TrucksManager => mTrucksManager.Value;

        protected override void Login()
        {
            // Invalid login info ends the attempt here, without a dialog from this method.
            if (IsLoginInfoValid())
            {
                // The username comparison ignores case under the current culture, so stored
                // "JSmith" and entered "jsmith" log in directly. A different name prompts the
                // user; declining unlocks the login command.
                if (mLoginReasonType == LoginReasonType.NotAuthorized && !string.Equals(LocalSettings.UserName, Username, StringComparison.CurrentCultureIgnoreCase))
                {
                    DialogManager.Show(new DialogQuestion
                    {
                        Title = "Incorrect Login",
                        Message = "The username does not match the currently logged in username.  Would you like to start a new session with this login information?",
                        IsYesNoAlert = true,
                        AcceptAction = () =>
                        {
                            // Accepting starts a new session: the database is truncated with false
                            // and settings are soft-reset. The reason is switched to
                            // StandardWorkflow so that IsStandardWorkflow is true and the standard
                            // success path runs.
                            ResourceAccessManager.TruncateDatabase(false);
                            LocalSettings.SoftReset();
                            mLoginReasonType = LoginReasonType.StandardWorkflow;
                            base.Login();
                        },
                        DeclineAction = UnlockLoginCommandAction
                    });
                }
                else
                {
                    base.Login();
                }
            }
        }

        #endregion
    }
}
