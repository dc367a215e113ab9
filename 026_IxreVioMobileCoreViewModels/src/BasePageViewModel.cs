/*
 * Base view model for navigation pages. It holds nav-bar state for the back, menu and right-hand
 * icon or label, and its setters keep each pair mutually exclusive. Its commands guard each tap
 * with ActionLockCoordinator, keyed by an action URI of the form view-model-name/command-name. All
 * navigation is queued on the main thread through ThreadCoordinator and handed as a
 * NavigationRequest to the delegate set by SetNavigationAction; that delegate is invoked without a
 * null check, so it must be set before any navigation runs. Helpers turn API results into dialogs
 * and a bool that is true when the caller should stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.Interfaces.ThreadCoordinator;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.ViewModels.Contracts;
using GalaSoft.MvvmLight;

namespace IxreVio.MobileCore.ViewModels
{
    /// <summary>
    ///     This abstract class provides a base implementation for all
    ///     View model classes that drive forms in the application.
    /// </summary>
    public abstract class BasePageViewModel : ViewModelBase, IPageViewModel
    {
        #region Private Fields

        /// <summary>
        /// Services are reached through each LazyDependency's Value, via the protected properties
        /// DialogManager, Messenger, ThreadCoordinator and UserDialogs.
        /// </summary>
        private readonly LazyDependency<IDialogManager> mDialogManager
            = new LazyDependency<IDialogManager>();

        private readonly LazyDependency<IMessengerService> mMessenger
            = new LazyDependency<IMessengerService>();

        private readonly LazyDependency<IThreadCoordinator> mThreadCoordinator
            = new LazyDependency<IThreadCoordinator>();

        private readonly LazyDependency<IUserDialogs> mUserDialogs
            = new LazyDependency<IUserDialogs>();

        /// <summary>
        /// Commands are created on first read of their properties and then reused, so bindings
        /// always see the same instance.
        /// </summary>
        private TimsRelayCommand mBackCommand;
        /// <summary>
        /// Cache for BackCommandActionUri, filled on first use.
        /// </summary>
        private string mBackCommandActionUri;
        private TimsRelayCommand mNavBarIconCommand;
        private string mPageTitle;
        private TimsRelayCommand mRightNavBarIconCommand;
        private string mRightNavBarImageSource;
        private string mRightNavBarLabelText;
        private bool mShowBackIcon;
        private bool mShowLeftOrRightIcon;
        private bool mShowMenuIcon;
        private bool mShowRightNavBarIcon;
        private bool mShowRightNavBarLabel;

        #endregion

        #region Protected Fields

        /// <summary>
        /// Stays true until ClearIsInitialPageAppearance runs, so subclasses can tell the first
        /// appearance from later ones.
        /// </summary>
        protected bool IsInitialPageAppearance = true;

        #endregion

        #region Interface Fields

        private Action<NavigationRequest> mNavigationAction;
        /// <summary>
        /// A new Guid per instance; OnAuthorizationMessage sends it as the request data when
        /// forwarding to login.
        /// </summary>
        private readonly Guid mViewModelKey;

        #endregion

        #region Constructor

        protected BasePageViewModel()
        {
            mViewModelKey = Guid.NewGuid();

            // On form creation these values are initialized
            mShowBackIcon = true;
            // Written to the fields directly, so no property-changed notification is raised for
            // these defaults.
            mRightNavBarImageSource = "MenuWhite.svg";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Built once from the back command's name and cached, giving for example
        /// "OrderPageViewModel/BackCommand" for a class named OrderPageViewModel; later changes to
        /// GetName do not alter it.
        /// </summary>
        protected string BackCommandActionUri => mBackCommandActionUri ?? (mBackCommandActionUri = BuildActionUri(BackCommand.Name));

        protected virtual string ConfirmBackMessage => "Cancel and lose any changes on this page?";

        protected virtual string ConfirmBackTitle => "Cancel";

        protected virtual string ConfirmBackAcceptText => "YES";

        /// <summary>
        /// When true, ConfirmBackNavigation shows a yes/no dialog instead of going back at once.
        /// </summary>
        protected virtual bool ConfirmOnBack { get; set; }

        protected IDialogManager DialogManager => mDialogManager.Value;

        protected IMessengerService Messenger => mMessenger.Value;

        protected IThreadCoordinator ThreadCoordinator => mThreadCoordinator.Value;

        protected IUserDialogs UserDialogs => mUserDialogs.Value;

        #endregion

        #region Interface Properties

        /// <summary>
        /// Taps run ConfirmBackNavigation, and CanBackCommandExecute also drives the command's
        /// enabled state.
        /// </summary>
        public TimsRelayCommand BackCommand =>
            mBackCommand ?? (mBackCommand = new TimsRelayCommand(ConfirmBackNavigation, CanBackCommandExecute, "BackCommand"));

        public TimsRelayCommand NavBarIconCommand => mNavBarIconCommand ?? (mNavBarIconCommand =
            new TimsRelayCommand(async () =>
            {
                // The URI is rebuilt from the command's own name on each tap; the lock taken for
                // it is released with a delay only after ExecuteNavBarIcon's task completes.
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mNavBarIconCommand.Name)))
                {
                    await ExecuteNavBarIcon();
                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mNavBarIconCommand.Name));
                }
            }));

        public virtual string PageTitle
        {
            get { return mPageTitle; }
            set { Set(ref mPageTitle, value); }
        }

        public TimsRelayCommand RightNavBarIconCommand => mRightNavBarIconCommand ?? (mRightNavBarIconCommand =
            new TimsRelayCommand(async () =>
            {
                // Same guard-and-delayed-unlock pattern as NavBarIconCommand, around the
                // overridable ExecuteRightNavBarIcon.
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mRightNavBarIconCommand.Name)))
                {
                    await ExecuteRightNavBarIcon();
                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mRightNavBarIconCommand.Name));
                }
            }));

        public string RightNavBarImageSource
        {
            get { return mRightNavBarImageSource; }
            set { Set(ref mRightNavBarImageSource, value); }
        }

        public string RightNavBarLabelText
        {
            get { return mRightNavBarLabelText; }
            set { Set(ref mRightNavBarLabelText, value); }
        }

        public bool ShowBackIcon
        {
            get { return mShowBackIcon; }
            set
            {
                Set(ref mShowBackIcon, value);
                // Setting true clears the menu icon; that nested setter receives false, so it does
                // not call back here and the recursion ends after one step.
                if (ShowBackIcon) ShowMenuIcon = false;
                _UpdateShowLeftOrRightIcon();
            }
        }

        public Action<int> ShowHideDrawer { get; set; }

        public bool ShowLeftOrRightIcon
        {
            get { return mShowLeftOrRightIcon; }
            set { Set(ref mShowLeftOrRightIcon, value); }
        }

        public Action ShowMenu { get; set; }

        public bool ShowMenuIcon
        {
            get { return mShowMenuIcon; }
            set
            {
                Set(ref mShowMenuIcon, value);
                // Mirror of ShowBackIcon: the menu and back icons are never both true after a
                // setter runs.
                if (ShowMenuIcon) ShowBackIcon = false;
                _UpdateShowLeftOrRightIcon();
            }
        }

        public bool ShowRightNavBarIcon
        {
            get { return mShowRightNavBarIcon; }
            set
            {
                Set(ref mShowRightNavBarIcon, value);
                // Icon and label on the right side exclude each other in the same way as back and
                // menu on the left.
                if (ShowRightNavBarIcon) ShowRightNavBarLabel = false;
                _UpdateShowLeftOrRightIcon();
            }
        }

        public bool ShowRightNavBarLabel
        {
            get { return mShowRightNavBarLabel; }
            set
            {
                Set(ref mShowRightNavBarLabel, value);
                if (ShowRightNavBarLabel) ShowRightNavBarIcon = false;
                _UpdateShowLeftOrRightIcon();
            }
        }

        #endregion

        #region Interface Methods

        /// <summary>
        /// With no argument, CallerMemberName supplies the calling member's name, so a call from a
        /// property named SaveCommand gives "MyViewModel/SaveCommand"; the result keys the action
        /// locks.
        /// </summary>
        public string BuildActionUri([System.Runtime.CompilerServices.CallerMemberName] string actionName = null)
        {
            return GetName() + @"/" + actionName;
        }

        public virtual bool CanBackCommandExecute()
        {
            return true;
        }

        /// <summary>
        /// We do this here instead of OnAppearing because some forms
        /// use the same view model instance for all instances on the
        /// navigation stack (Esp, Portal)
        /// </summary>
        public void ClearIsInitialPageAppearance()
        {
            // Changes made between binding and the first appearance (a reply quicker than the
            // page) went unannounced, so every binding reads its value again.
            if (IsInitialPageAppearance)
            {
                // Only the first call raises the notification; later calls from other appearances
                // of a shared instance do nothing.
                IsInitialPageAppearance = false;
                RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Both checks must pass, and the rest is queued on the main thread. With confirmation on,
        /// the back URI stays locked until the dialog's accept or decline action unlocks it.
        /// Without confirmation it is unlocked at once so that Back, which checks CanActionExecute
        /// again, can proceed.
        /// </summary>
        public void ConfirmBackNavigation()
        {
            if (CanBackCommandExecute() && ActionLockCoordinator.CanActionExecute(BackCommandActionUri))
            {
                ThreadCoordinator.BeginInvokeOnMainThread(() =>
                {
                    if (ConfirmOnBack) ConfirmBack();
                    else
                    {
                        ActionLockCoordinator.UnlockAction(BackCommandActionUri);
                        Back();
                    }
                });
            }
        }

        public void DisplayServiceCallError(string message)
        {
            // NullTrim comes from the models' extensions and is applied only here, not in
            // SendOkAlertMessage.
            DialogManager.Show(new DialogMessage
            {
                ButtonAcceptText = "OK",
                Message = message.NullTrim(),
                Title = "Web Service Error"
            });
        }

        public virtual async Task ExecuteNavBarIcon()
        {
            // Both the ShowMenu callback, when assigned, and a ShowMenuMessage for other listeners
            // are triggered on the main thread.
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                ShowMenu?.Invoke();
                Messenger.Send(new ShowMenuMessage());
            });
        }

        public virtual async Task ExecuteRightNavBarIcon()
        {
        }

        public virtual string GetName()
        {
            return GetType().Name;
        }

        public virtual Guid GetViewModelKey()
        {
            return mViewModelKey;
        }

        public virtual void HandleAuthorizationFailure(Action<DestinationMappings, object> forwardNavigationAction)
        {
            // Any loading indicator is hidden first so the session dialog is not left behind it.
            UserDialogs.HideLoading();
            DialogManager.Show(new DialogMessage
            {
                ButtonAcceptText = "OK",
                Title = "Session Expired",
                Message = "Your session has expired. For security and verification purposes please enter your TIMS login information again.",
                AcceptAction = () => forwardNavigationAction(DestinationMappings.LoginPage, LoginReasonType.NotAuthorized)
            });
        }

        public virtual void Navigate(NavigationRequest navigationRequest)
        {
            // Every navigation method defers to the main thread; the delegate runs later, not
            // before this method returns.
            ThreadCoordinator.BeginInvokeOnMainThread(() =>{mNavigationAction(navigationRequest);});
        }

        public virtual void OnAuthorizationMessage()
        {
            Navigate(new NavigationRequest { Action = NavigationAction.ForwardToLogin, Data = GetViewModelKey() });
        }

        public virtual void OnPageAppearing()
        {
            var name = GetName();
            if (!string.IsNullOrEmpty(name))
            {
                // Releases every action lock kept under this view model's name, so commands locked
                // when the page was left can be tapped again on return.
                ActionLockCoordinator.UnlockAllActions(name);
            }
        }

        public virtual void OnPageDisappearing()
        {
        }

        public virtual void OnUserInterfaceReadyForInteraction()
        {
        }

        public virtual void Refresh(object data)
        {
        }

        public virtual void RegisterMessages()
        {
        }

        public void SendOkAlertMessage(string title, string message)
        {
            DialogManager.Show(new DialogMessage
            {
                ButtonAcceptText = "OK",
                Message = message,
                Title = title
            });
        }

        public void SetNavigationAction(Action<NavigationRequest> navigationAction)
        {
            mNavigationAction = navigationAction;
        }

        public virtual void UnregisterMessages()
        {
        }

        #endregion

        #region Private Methods

        private void _UpdateShowLeftOrRightIcon()
        {
            // True when any of the four nav-bar flags is set; for example, turning on only the
            // right label makes this true even with both left icons off.
            ShowLeftOrRightIcon = mShowMenuIcon || mShowBackIcon || mShowRightNavBarIcon || mShowRightNavBarLabel;
        }

        #endregion

        #region Protected Methods

        protected virtual void Back(object data = null)
        {
            // Guards on the same back URI as ConfirmBackNavigation, which therefore unlocks it
            // before calling here.
            if (ActionLockCoordinator.CanActionExecute(BackCommandActionUri))
            {
                ThreadCoordinator.BeginInvokeOnMainThread(() => 
                {mNavigationAction(new NavigationRequest { Action = NavigationAction.Back, Data = data });}
                    );
            }
        }

        protected virtual void ConfirmBack()
        {
            DialogManager.Show(new DialogQuestion
            {
                Title = ConfirmBackTitle,
                Message = ConfirmBackMessage,
                AcceptAction = () =>
                {
                    // Accept unlocks and goes back; decline only unlocks, leaving the page in
                    // place.
                    ActionLockCoordinator.UnlockAction(BackCommandActionUri);
                    Back();
                },
                DeclineAction = () => ActionLockCoordinator.UnlockAction(BackCommandActionUri),
                ButtonAcceptText = ConfirmBackAcceptText,
                ButtonDeclineText = "NO"
            });
        }

        protected void NavigateForward(DestinationMappings destination, object data = null)
        {
            ThreadCoordinator.BeginInvokeOnMainThread(() => 
            {mNavigationAction(new NavigationRequest { Action = NavigationAction.Forward, Destination = destination, Data = data });}
                );
        }

        protected void NavigateForwardAndMakeRoot(DestinationMappings destination, object data = null)
        {
            ThreadCoordinator.BeginInvokeOnMainThread(() => 
            {mNavigationAction(new NavigationRequest { Action = NavigationAction.ForwardAndMakeRoot, Destination = destination, Data = data });}
                );
        }

        protected void NavigateForwardRemoveFromStack(DestinationMappings destination, object data = null)
        {
            ThreadCoordinator.BeginInvokeOnMainThread(() => 
            {mNavigationAction(new NavigationRequest { Action = NavigationAction.ForwardAndRemoveFromStack, Destination = destination, Data = data });}
                );
        }

        protected void NavigateForwardRemoveMultiplePagesFromStack(DestinationMappings destination, int numberOfPagesToRemove, object data = null)
        {
            // Uses the same ForwardAndRemoveFromStack action as NavigateForwardRemoveFromStack,
            // adding the number of pages to remove.
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {mNavigationAction(new NavigationRequest { Action = NavigationAction.ForwardAndRemoveFromStack, Destination = destination, Data = data , NumberOfPagesToRemove = numberOfPagesToRemove});});
        }

        protected void SendMessageOnUiThread<TMessage>(TMessage message)
        {
            ThreadCoordinator.BeginInvokeOnMainThread(() => Messenger.Send(message));
        }

        /// <summary>
        /// Returns true when the caller should stop: an authorization failure (login dialog shown)
        /// or any other failure (error dialog shown). Only a successful result returns false, for
        /// example ErrorCode.AuthorizationFailure gives true with no error dialog.
        /// </summary>
        protected bool TryHandleApiResult(Result apiResult, Action<DestinationMappings, object> forwardNavigationAction)
        {
            var determination = true;
            if (!TryHandleAuthorizationFailure(apiResult.ErrorCode, forwardNavigationAction))
            {
                if (apiResult.Success) determination = false;
                else DisplayServiceCallError(apiResult.Message);
            }

            return determination;
        }

        /// <summary>
        /// Generic twin of the overload above with identical logic; the result's value is not
        /// inspected.
        /// </summary>
        protected bool TryHandleApiResult<TType>(Result<TType> apiResult, Action<DestinationMappings, object> forwardNavigationAction)
        {
            var determination = true;
            if (!TryHandleAuthorizationFailure(apiResult.ErrorCode, forwardNavigationAction))
            {
                if (apiResult.Success) determination = false;
                else DisplayServiceCallError(apiResult.Message);
            }

            return determination;
        }

        protected bool TryHandleAuthorizationFailure(ErrorCode errorCode, Action<DestinationMappings, object> forwardNavigationAction)
        {
            if (errorCode == ErrorCode.AuthorizationFailure)
            {
                HandleAuthorizationFailure(forwardNavigationAction);
            }

            // The comparison is repeated rather than stored, so the return value matches whether
            // the handler ran.
            return errorCode == ErrorCode.AuthorizationFailure;
        }

        /// <summary>
        /// Treats a successful result with a null value as a failure too, showing the result's
        /// message under the given title and returning true.
        /// </summary>
        protected bool TryHandleFailure<TType>(Result<TType> result, string title) where TType : class
        {
            var determination = false;
            if (!result.Success || result.Value == null)
            {
                determination = true;

                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Title = title,
                    Message = result.Message
                });
            }

            return determination;
        }

        /// <summary>
        /// List overload that also fails on an empty list, so a successful call returning zero
        /// items still shows the dialog and returns true.
        /// </summary>
        protected bool TryHandleFailure<TType>(Result<List<TType>> result, string title) where TType : class
        {
            var determination = false;
            if (!result.Success || result.Value == null || !result.Value.Any())
            {
                determination = true;

                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Title = title,
                    Message = result.Message
                });
            }

            return determination;
        }

        #endregion
    }
}
