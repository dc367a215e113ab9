using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Messages;
using Xamarin.Forms;

namespace IxreVio.MobileCore.ViewModels
{
    /// <summary>
    /// View model for Signature page 
    /// </summary>
    public class SignaturePageViewModel : BasePageViewModel
    {
        /// <summary>
        /// The cancel command
        /// </summary>
        private TimsRelayCommand mCancelCommand;

        /// <summary>
        /// Value indicating whether is acknowledged
        /// </summary>
        private bool mIsAcknowledged;

        /// <summary>
        /// The save command
        /// </summary>
        private TimsRelayCommand mSaveCommand;

        /// <summary>
        /// Value indicating whether show standard navigation bar
        /// </summary>
        private bool mShowStandardNavigationBar;

        /// <summary>
        /// The signature acknowledgement
        /// </summary>
        private string mSignatureAcknowledgement;
        /// <summary>
        /// callback for unlocking screen orientation
        /// </summary>
        private Action mBackNavigationScreenOrientationCallback;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignaturePageViewModel"/> class
        /// </summary>
        /// <param name="signatureAcknowledgement">The signature acknowledgement</param>
        public SignaturePageViewModel(SignatureAcknowledgement signatureAcknowledgement)
        {
            PageTitle = @"Signature";
            ShowBackIcon = true;
            _LoadData(signatureAcknowledgement);
        }

        /// <summary>
        /// Gets the cancel command
        /// </summary>
        public TimsRelayCommand CancelCommand
        {
            get
            {
                // Built once and cached, so every binding and the Name used for the action lock
                // refer to the same command instance.
                return mCancelCommand ??
                       (mCancelCommand = new TimsRelayCommand(
                           () =>
                           {
                               // The action lock guards against repeated taps; when the lock
                               // refuses, the tap is ignored and the page stays open.
                               if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mCancelCommand.Name)))
                               {
                                   Back();
                               }
                           }));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is acknowledged
        /// </summary>
        public bool IsAcknowledged
        {
            get { return mIsAcknowledged; }

            set
            {
                // Save can only run once acknowledged, so the command must re-query CanExecute
                // whenever this flag changes.
                Set(() => IsAcknowledged, ref mIsAcknowledged, value);
                SaveCommand.RaiseCanExecuteChanged();
                // On a phone the title reads "Acknowledgement" while the terms are shown; it
                // switches back once they are accepted.
                if (Device.Idiom == TargetIdiom.Phone && IsAcknowledged)
                {
                    PageTitle = "Signature";
                }
            }
        }

        /// <summary>
        /// Gets the save command
        /// </summary>
        public TimsRelayCommand SaveCommand
        {
            get
            {
                return mSaveCommand ??
                       (mSaveCommand = new TimsRelayCommand(
                           () =>
                           {
                               // Saving does not finish here: it asks the view for the drawn
                               // signature, and the result comes back through
                               // HandleSignatureCaptured.
                               if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name)))
                               {
                                   Messenger.Send(new GetSignatureMessage());
                               }
                           }, _CanSave));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show standard navigation bar
        /// </summary>
        public bool ShowStandardNavigationBar
        {
            get { return mShowStandardNavigationBar; }
            set { Set(() => ShowStandardNavigationBar, ref mShowStandardNavigationBar, value); }
        }

        /// <summary>
        /// Gets or sets the signature acknowledgement
        /// </summary>
        public string SignatureAcknowledgement
        {
            get { return mSignatureAcknowledgement; }
            set { Set(() => SignatureAcknowledgement, ref mSignatureAcknowledgement, value); }
        }

        /// <summary>
        /// Handles the signature data
        /// </summary>
        /// <param name="signatureDrawPoints">The signature drawing points</param>
        /// <param name="signatureImage">The signature image data</param>
        public void HandleSignatureCaptured(List<SignatureDrawPoint> signatureDrawPoints, byte[] signatureImage)
        {
            // Fewer than two points cannot form a stroke, so a single tap or an empty canvas
            // counts as no signature.
            if ((null == signatureDrawPoints) ||
                (signatureDrawPoints.Count < 2) ||
                (null == signatureImage) ||
                (!signatureImage.Any()))
            {
                // The save lock taken when the command ran is released here so the user can try
                // again; on success the page navigates back instead.
                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSaveCommand.Name));
                DialogManager.Show(new DialogMessage
                                   {
                                       ButtonAcceptText = "OK",
                                       Message = "You must provide a signature",
                                       Title = @"Signature Error"
                                   });
                return;
            }
            // The signature is handed to the previous page as navigation data; the image bytes are
            // copied into a list.
            Back(new Signature
                 {
                     Image = signatureImage.ToList(),
                     Points = signatureDrawPoints
                 });
        }

        /// <summary>
        /// specify a callback for sscreen orientation management
        /// </summary>
        /// <param name="backNavigationScreenOrientationCallback"></param>
        public void SetBackNavigationScreenOrientationCallback(Action backNavigationScreenOrientationCallback)
        {
            mBackNavigationScreenOrientationCallback = backNavigationScreenOrientationCallback;
        }

        /// <summary>
        /// Determines whether can save
        /// </summary>
        /// <returns>A value indicating whether can save</returns>
        private bool _CanSave()
        {
            return IsAcknowledged;
        }

        /// <summary>
        /// Loads the data
        /// </summary>
        /// <param name="signatureAcknowledgement">The signature acknowledgement</param>
        private void _LoadData(SignatureAcknowledgement signatureAcknowledgement)
        {
            // Already acknowledged, or no terms to show, means the signature pad is available at
            // once and no terms text is bound.
            if (signatureAcknowledgement.IsAcknowledged)
            {
                IsAcknowledged = true;
                SignatureAcknowledgement = null;
            }
            else
            {
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    PageTitle = "Acknowledgement";
                }
                if (string.IsNullOrEmpty(signatureAcknowledgement.AcknowledgementTerms))
                {
                    IsAcknowledged = true;
                    SignatureAcknowledgement = null;
                }
                else
                {
                    // Terms are shown as HTML, so every CRLF, CR or LF becomes a line break; for
                    // example "A\r\nB" becomes "A<br>B".
                    SignatureAcknowledgement = Regex.Replace(
                                                         signatureAcknowledgement.AcknowledgementTerms,
                                                         @"\r\n?|\n",
                                                         "<br>");
                }
            }
            // Raised explicitly because IsAcknowledged is not set on the branch that shows terms.
            SaveCommand.RaiseCanExecuteChanged();
        }
        protected override void Back(object data = null)
        {
            // The orientation callback runs before navigating so the next page does not inherit
            // the signature page's locked orientation.
            mBackNavigationScreenOrientationCallback?.Invoke();
            base.Back(data);
        }
    }
}
