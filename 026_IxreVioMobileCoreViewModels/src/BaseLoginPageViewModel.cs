/*
 * Base for login pages: collects username, password and optional initials, authenticates them and
 * runs a workflow-specific success action. Username and initials are prefilled from local
 * settings, and each credential setter re-evaluates whether the login command can run. The cancel
 * button asks for confirmation and then requests a reset-password popup through TogglePopup. A
 * reset password matching the organization registration code or the NextGenResetPassword constant
 * calls the subclass's ResetApp. Most commands pass through ActionLockCoordinator, and the failure
 * paths release the lock so the user can try again.
 */
using IxreVio.MobileCore.ViewModels.Contracts;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Interfaces.Authentication;
using IxreVio.MobileCore.Interfaces.CrashTracker;
using IxreVio.MobileCore.Registration.Contracts;
using IxreVio.MobileCore.Interfaces.Settings;

namespace IxreVio.MobileCore.ViewModels
{
    public abstract class BaseLoginPageViewModel : BasePageViewModel, IPopupPageViewModel
    {
        /// <summary>
        /// Services are resolved through LazyDependency and read via the protected properties
        /// below.
        /// </summary>
        private readonly LazyDependency<IAuthenticator> mAuthenticator = new LazyDependency<IAuthenticator>();
        private readonly LazyDependency<ICrashTracker> mCrashTracker = new LazyDependency<ICrashTracker>();
        private readonly LazyDependency<IDeviceRegistrar> mDeviceRegistrar = new LazyDependency<IDeviceRegistrar>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        private TimsRelayCommand mCancelButtonCommand;
        private string mCancelButtonText;
        private TimsRelayCommand mCancelPopupCommand;
        private string mInitials;
        private bool mIsCancelButtonVisible;
        private bool mIsInitialsEntryVisible;
        private bool mIsKeyboardVisible;
        private TimsRelayCommand mLoginCommand;
        private string mPassword;
        private string mResetPassword;
        private TimsRelayCommand mSavePopupCommand;
        private TimsRelayCommand mSecondaryButtonCommand;
        private string mUsername;
        const string LOGGING_IN = "Logging in...";
        const string LOGIN_FAILED = "Login Failed";
        const string NextGenResetPassword = "<reset-password>";

        protected BaseLoginPageViewModel()
        {
            // Only non-empty stored values are copied; otherwise the fields stay null.
            if (!string.IsNullOrEmpty(LocalSettings.UserName))
            {
                Username = LocalSettings.UserName;
            }

            if (!string.IsNullOrEmpty(LocalSettings.Initials))
            {
                Initials = LocalSettings.Initials;
            }

            // The cancel button starts out as the entry point for resetting the app.
            CancelButtonText = "RESET";
            IsCancelButtonVisible = true;
        }

        public TimsRelayCommand CancelButtonCommand => mCancelButtonCommand ?? (mCancelButtonCommand = new TimsRelayCommand(async () =>
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mCancelButtonCommand.Name), true))
            {
                await ExecuteCancelButtonAction();
            }

            // The lock is released after a delay whether or not the action ran, once any awaited
            // cancel action finishes.
            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mCancelButtonCommand.Name));
        }));
        public string CancelButtonText
        {
            get => mCancelButtonText;
            set => Set(() => CancelButtonText, ref mCancelButtonText, value);
        }
        public TimsRelayCommand CancelPopupCommand => mCancelPopupCommand ?? (mCancelPopupCommand = new TimsRelayCommand(() =>
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mCancelPopupCommand.Name), true))
            {
                // The same delegate, called with a popup type and true, is how
                // ExecuteCancelButtonAction requests the reset popup.
                TogglePopup.Invoke(null, false);
                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mCancelPopupCommand.Name));
            }
        }));
        public string Initials
        {
            get => mInitials;
            set
            {
                Set(() => Initials, ref mInitials, value);
                // Credential changes re-query the login command, so its button enables as soon as
                // CanLoginCommandExecute holds.
                LoginCommand.RaiseCanExecuteChanged();
            }
        }
        public bool IsCancelButtonVisible
        {
            get => mIsCancelButtonVisible;
            set { Set(() => IsCancelButtonVisible, ref mIsCancelButtonVisible, value); }
        }
        public bool IsInitialsEntryVisible
        {
            get => mIsInitialsEntryVisible;
            set { Set(() => IsInitialsEntryVisible, ref mIsInitialsEntryVisible, value); }
        }
        public virtual bool IsKeyboardVisible
        {
            get => mIsKeyboardVisible;
            set { Set(() => IsKeyboardVisible, ref mIsKeyboardVisible, value); }
        }
        public RelayCommand LoginCommand => mLoginCommand ?? (mLoginCommand = new TimsRelayCommand(() =>
                                            {
                                                // Login is async void and is not awaited here; it
                                                // releases the lock itself on failure.
                                                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mLoginCommand.Name), true))
                                                    Login();
                                            }, () => CanLoginCommandExecute));
        public string Password
        {
            get => mPassword;
            set
            {
                Set(() => Password, ref mPassword, value);
                LoginCommand.RaiseCanExecuteChanged();
            }
        }
        public string ResetPassword
        {
            get => mResetPassword;
            set
            {
                // Stored trimmed, so " abc " is compared as "abc". The save command is re-queried
                // because it needs a non-empty value.
                value = value?.Trim();
                Set(() => ResetPassword, ref mResetPassword, value);
                SavePopupCommand.RaiseCanExecuteChanged();
            }
        }
        public TimsRelayCommand SavePopupCommand => mSavePopupCommand ?? (mSavePopupCommand = new TimsRelayCommand(async () =>
                                                    {
                                                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSavePopupCommand.Name), true))
                                                        {
                                                            // Accepted if it matches the organization
                                                            // registration code from local settings or the
                                                            // NextGenResetPassword constant, as decided by the
                                                            // Matches extension; a match closes the popup and
                                                            // resets the app.
                                                            if (ResetPassword.Trim().Matches(LocalSettings.OrganizationRegistrationCode.Trim()) || ResetPassword.Trim().Matches(NextGenResetPassword))
                                                            {
                                                                TogglePopup.Invoke(null, false);
                                                                ResetApp();
                                                            }
                                                            else
                                                            {
                                                                // On a mismatch the lock stays held until the user
                                                                // dismisses the dialog. Dismissing also clears the
                                                                // entry, which disables the save command again.
                                                                DialogManager.Show(new DialogMessage
                                                                {
                                                                    Title = "Invalid Password",
                                                                    Message = "The reset password entered is invalid",
                                                                    ButtonAcceptText = "OK",
                                                                    AcceptAction = () =>
                                                                    {
                                                                        ResetPassword = string.Empty;
                                                                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSavePopupCommand.Name));
                                                                    }
                                                                });
                                                            }
                                                        }
                                                    }, () => !string.IsNullOrEmpty(ResetPassword)));
        public virtual bool SecondaryButtonCanExecute => true;
        /// <summary>
        /// Subclasses enable, show and label the secondary button through the virtual members
        /// around it; by default it is hidden and does nothing.
        /// </summary>
        public TimsRelayCommand SecondaryButtonCommand => mSecondaryButtonCommand ?? (mSecondaryButtonCommand = new TimsRelayCommand(SecondaryButtonAction, () => SecondaryButtonCanExecute));
        public virtual bool SecondaryButtonIsVisible => false;
        public virtual string SecondaryButtonText => "Override SecondaryButtonText to change";
        /// <summary>
        /// Called with PopupType.ResetPassword and true after the reset confirmation, and with null
        /// and false from the cancel and save popup commands.
        /// </summary>
        public System.Action<PopupType?, bool> TogglePopup { get; set; }
        public string Username
        {
            get => mUsername;
            set
            {
                value = value?.Trim();
                Set(() => Username, ref mUsername, value);
                LoginCommand.RaiseCanExecuteChanged();
            }
        }
        public virtual async Task ExecuteCancelButtonAction()
        {
            // Shows the reset-app confirmation built by DialogQuestion.ToResetApp, whose callback
            // requests the reset-password popup. Nothing is awaited, so the method completes as
            // soon as the dialog is shown.
            DialogManager.Show(DialogQuestion.ToResetApp(() => { TogglePopup.Invoke(PopupType.ResetPassword, true); }));
        }
        public abstract string ImageFilename { get; }
        public abstract string ImageFilenameSmall { get; }
        public abstract void ResetApp();

        protected IAuthenticator Authenticator => mAuthenticator.Value;
        /// <summary>
        /// Username and password must be non-empty; initials are required only while the initials
        /// entry is visible. For example, user "u1" with a password and empty initials passes when
        /// the entry is hidden.
        /// </summary>
        protected virtual bool CanLoginCommandExecute => !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password) && (!IsInitialsEntryVisible || !string.IsNullOrEmpty(Initials));
        protected ICrashTracker CrashTracker => mCrashTracker.Value;
        protected IDeviceRegistrar DeviceRegistrar => mDeviceRegistrar.Value;
        protected ILocalSettings LocalSettings => mLocalSettings.Value;
        protected virtual bool IsLoginInfoValid()
        {
            var loginInfoValid = true;

            // Each field is trimmed before the check, so whitespace-only input fails, and the
            // login lock is released before the required-fields dialog appears.
            if (string.IsNullOrEmpty(Username.NullTrim()) || string.IsNullOrEmpty(Password.NullTrim()) || string.IsNullOrEmpty(Initials.NullTrim()))
            {
                loginInfoValid = false;

                UnlockLoginCommandAction();
                DialogManager.Show(new DialogMessage
                {
                    Title = "Required Fields",
                    Message = "The username, password and initials are required fields.",
                    ButtonAcceptText = "OK"
                });
            }

            return loginInfoValid;
        }
        protected abstract bool IsStandardWorkflow { get; }
        protected abstract System.Action NonStandardWorkflowSuccessAction { get; }
        protected abstract System.Action StandardWorkflowSuccessAction { get; }
        protected virtual async void Login()
        {
            // The success action is chosen before authenticating. The authentication task starts
            // before the loading indicator is shown and is awaited afterwards.
            var successAction = IsStandardWorkflow ? StandardWorkflowSuccessAction : NonStandardWorkflowSuccessAction;
            var loginTask = Authenticator.AuthenticateUser(Username, Password, Initials);
            UserDialogs.ShowLoading(LOGGING_IN);
            var result = await loginTask;
            if (result.Success)
            {
                // Session details go to the crash tracker before the success action runs.
                CrashTracker.SetSessionInformation(Username, LocalSettings.OrganizationRegistrationCode, LocalSettings.DeviceNickname);
                // In the standard workflow the loading indicator is left showing when
                // successAction runs.
                if (!IsStandardWorkflow)
                    UserDialogs.HideLoading();
                successAction();
                // Device user registration is started but not awaited, so Login finishes without
                // waiting for it.
                DeviceRegistrar.RegisterDeviceUser().ConfigureAwait(false);
            }
            else
            {
                UserDialogs.HideLoading();
                DialogManager.Show(new DialogMessage
                {
                    Title = LOGIN_FAILED,
                    Message = result.Message,
                    ButtonAcceptText = "OK"
                });

                // Releases the login lock so the user can retry after reading the failure message.
                UnlockLoginCommandAction();
            }
        }
        /// <summary>
        /// Overload for subclasses with their own success action. It always hides the loading
        /// indicator before branching and has no crash-tracker or device registration step.
        /// </summary>
        protected async Task Login(System.Action successAction)
        {
            UserDialogs.ShowLoading(LOGGING_IN);
            var result = await Authenticator.AuthenticateUser(Username, Password, Initials);
            UserDialogs.HideLoading();
            if (result.Success)
            {
                successAction();
            }
            else
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = LOGIN_FAILED,
                    Message = result.Message,
                    ButtonAcceptText = "OK"
                });

                UnlockLoginCommandAction();
            }
        }
        protected virtual void SecondaryButtonAction() { }
        protected void UnlockLoginCommandAction()
        {
            // Releases the lock immediately, unlike the delayed unlocks used by the other
            // commands.
            ActionLockCoordinator.UnlockAction(BuildActionUri(mLoginCommand.Name));
        }
    }
}
