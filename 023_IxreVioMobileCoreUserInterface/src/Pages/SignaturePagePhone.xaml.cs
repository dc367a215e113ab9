/*
 * Hosts a signature pad on a phone page that asks for landscape, and passes the captured signature
 * to a view model. The constructor builds the view model from the navigation data and gives it a
 * callback to run on back navigation. When a GetSignatureMessage arrives, the pad's draw points
 * and PNG bytes are sent to the view model. On back navigation from a portrait start, a flag is
 * set so that GetDeviceOrientationType reports portrait from then on.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Contracts;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace IxreVio.MobileCore.UserInterface.Pages
{
    public partial class SignaturePagePhone : BaseContentPage
    {
        readonly SignaturePageViewModel mViewModel;
        /// <summary>
        /// Set only by _HandleNavigatingBack and never cleared here, so once set the page stays on
        /// portrait for the rest of its life.
        /// </summary>
        bool mDoesDeviceNeedRotatedBackToPortrait;
        #region Constructor
        public SignaturePagePhone(object data)
        {
            InitializeComponent();

            // A data object of another type throws InvalidCastException, while null is passed on
            // as null.
            mViewModel = new SignaturePageViewModel((SignatureAcknowledgement)data);
            mViewModel.SetBackNavigationScreenOrientationCallback(_HandleNavigatingBack);
            BindingContext = mViewModel;
            DeviceOrientationType = DeviceOrientationType.Landscape;
        }
        #endregion Constructor

        #region Properties

        public override bool AttemptRotationToDeviceOrientation => true;
        public override ViewModels.Contracts.IPageViewModel ViewModel => mViewModel;
        #endregion Properties

        #region Methods

        #region Overrides
        public override void RegisterMessages()
        {
            Messenger.Register<GetSignatureMessage>(this, none =>
            {
                // Both values are read from the pad at the moment the message arrives.
                mViewModel.HandleSignatureCaptured(CuSignaturePad.Signature.GetSignatureDrawPoints(), CuSignaturePad.Signature.GetImageBytes(Models.SignaturePad.ImageFormatType.Png));
            });
            base.RegisterMessages();
        }

        public override void UnregisterMessages()
        {
            Messenger.Unregister<GetSignatureMessage>(this);
            base.UnregisterMessages();
        }
        void _HandleNavigatingBack()
        {
            if (PriorDeviceOrientationType == DeviceOrientationType.Portrait)
            {
                mDoesDeviceNeedRotatedBackToPortrait = true;

                DependencyService.Get<IOrientationManager>().ForcePortrait();
            }
        }
        protected override DeviceOrientationType GetDeviceOrientationType()
        {
            if (!mDoesDeviceNeedRotatedBackToPortrait)
            {
                return DeviceOrientationType.Landscape;
            }
            else
            {
                return DeviceOrientationType.Portrait;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            _HandleNavigatingBack();
            // Orientation is restored before the base handling, so the hardware back button and
            // the view model's back path share the same logic.
            return base.OnBackButtonPressed();
        }

        #endregion Overrides
        #endregion Methods
    }
}
