using Acr.UserDialogs;
using IxreVio.MobileCore.Models;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using IxreVio.Tims.Settings.Contracts;
using Plugin.Messaging;
using System;
using System.Net.Http;
using System.Security.Authentication;
using Xamarin.Forms;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Core;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.Models.Enums;
using Cylinder = IxreVio.MobileCore.Core.Cylinder;

namespace IxreVio.Tims.ViewModels
{
    public class ViewModelHelper
    {
        #region Dependencies

        protected IDialogManager DialogManager => mDialogManager.Value;

        protected IUserDialogs UserDialogs => mUserDialogs.Value;

        #endregion

        #region Fields

        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        private readonly LazyDependency<IDialogManager> mDialogManager = new LazyDependency<IDialogManager>();
        private readonly LazyDependency<IUserDialogs> mUserDialogs = new LazyDependency<IUserDialogs>();

        #endregion

        #region Constructors

        public ViewModelHelper()
        {
            // Starts enabled on every new helper; callers switch it off when needed.
            IsOrdersConfigurationActivated = true;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Edit tag authorization is what permits attaching tags.
        /// </summary>
        public bool IsAuthorizedForAttachTags => LocalSettings.Authorizations.Contains(Models.Authorizations.AttachTags);

        /// <summary>
        /// If we are currently able to change the order configuration
        /// </summary>
        public bool IsOrdersConfigurationActivated { get; set; }

        /// <summary>
        /// Determines if the user is using the camera as scanner
        /// </summary>
        public bool IsUsingCameraAsScanner => !LocalSettings.UseBluetoothScanner;

        public ILocalSettings LocalSettings => mLocalSettings.Value;
        
        #endregion

        #region Public Methods

        /// <summary>
        /// Attempts to email data through the device's email app
        /// </summary>
        /// <param name="data">The data</param>
        /// <param name="subject">The subject for the email</param>
        public void AttemptEmail(String data, String subject)
        {
            // An empty message after the attempt means success; any text triggers the error
            // dialog.
            var errorMessage = string.Empty;
            UserDialogs.ShowLoading("Loading email app...");
            var messenger = CrossMessaging.Current.EmailMessenger;
            //Verify the email can be sent
            if (messenger.CanSendEmail)
            {
                // Never send to recipiant
                try
                {
                    // A null recipient leaves the address for the user to fill in within the email
                    // app.
                    messenger.SendEmail(null, subject, data);
                }
                catch (Exception e)
                {
                    // The full exception text, stack trace included, is shown to the user.
                    errorMessage = e.ToString();
                }
            }
            else
            {
                errorMessage = "Unable to send email";
            }
            // The loading indicator is hidden on every path, before any error dialog appears.
            UserDialogs.HideLoading();
            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = "Email",
                    Message = errorMessage,
                    ButtonAcceptText = "OK"
                });
            }
        }

        /// <summary>
        /// Builds out the LogOut DialogQuestion object
        /// </summary>
        /// <param name="acceptAction">The action to take when the user accepts</param>
        /// <param name="declineAction">The action to take when the user declines</param>
        /// <returns></returns>
        public DialogQuestion LogOutDialogQuestion(Action acceptAction, Action declineAction)
        {
            // Only builds the question; showing it and running the actions are up to the caller.
            return new DialogQuestion
            {
                Title = "Log Out",
                Message = "Are you sure you want to log out?",
                ButtonAcceptText = "LOG OUT",
                ButtonDeclineText = "CANCEL",
                AcceptAction = acceptAction,
                DeclineAction = declineAction
            };
        }

        /// <summary>
        /// Attempts to retrieve the view model for the PageType, based on the current state of the 
        /// application.
        /// </summary>
        /// <returns>A page view model or null if not found</returns>
        public ITransferTransitionRequalifyScanPageViewModel ResolveTransferTransitionRequalifyScanViewModel(Cylinder cylinder)
        {
            // Application modes other than Transfer, Transition and Requalify fall through and
            // return null, so callers must handle null.
            ITransferTransitionRequalifyScanPageViewModel _result = null;

            // The cylinder is passed straight to the mode-specific scan page view model.
            switch (LocalSettings.ApplicationModeType)
            {
                case ApplicationModeType.TransferCylinders:
                    _result = new TransferCylinderScanPageViewModel(cylinder);
                    break;
                case ApplicationModeType.TransitionCylinders:
                    _result = new TransitionCylinderScanPageViewModel(cylinder);
                    break;
                case ApplicationModeType.RequalifyCylinders:
                    _result = new RequalifyCylinderScanPageViewModel(cylinder);
                    break;
            }

            return _result;
        }

        /// <summary>
        /// Attempts to retrieve the view model for the PageType, based on the current state of the 
        /// application.
        /// </summary>
        /// <returns>A page view model or null if not found</returns>
        public ITransferTransitionRequalifyPageViewModel ResolveTransferTransitionRequalifyViewModel()
        {
            // Returns null for any mode without a matching list page; callers must check.
            ITransferTransitionRequalifyPageViewModel _result = null;

            switch (LocalSettings.ApplicationModeType)
            {
                case ApplicationModeType.TransferCylinders:
                    _result = new TransferCylinderPageViewModel();
                    break;
                case ApplicationModeType.TransitionCylinders:
                    _result = new TransitionCylinderPageViewModel();
                    break;
                case ApplicationModeType.RequalifyCylinders:
                    _result = new RequalifyCylindersPageViewModel();
                    break;
            }

            return _result;
        }

        #endregion
    }
}
