/*
 * Hosts a signature pad whose view model is built from the navigation data. When a
 * GetSignatureMessage arrives, the page reads the drawn points from the pad and hands them to the
 * view model, with image bytes only when enough points exist. RegisterMessages and
 * UnregisterMessages subscribe and release that handler as a pair.
 */
using IxreVio.MobileCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.Models.SignaturePad;

namespace IxreVio.MobileCore.UserInterface.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignaturePage : BaseContentPage
    {
        private readonly SignaturePageViewModel mViewModel;
        
        public SignaturePage(object data)
        {
            InitializeComponent();

            // Non-null data of any type other than SignatureAcknowledgement makes this cast throw,
            // so callers must pass that contract.
            mViewModel = new SignaturePageViewModel((ViewModels.Contracts.DataContracts.SignatureAcknowledgement)data);
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel
        {
            get
            {
                return mViewModel;
            }
        }

        public override void RegisterMessages()
        {
            Messenger.Register<GetSignatureMessage>(this, none =>
            {
                var signature = SignaturePadView.GetSignatureDrawPoints();

                // Image bytes are produced only for more than two points; null or two or fewer
                // points reach the view model with null bytes.
                if (signature != null && signature.Count > 2)
                {
                    mViewModel.HandleSignatureCaptured(signature, SignaturePadView.GetImageBytes());
                }
                else
                {
                    mViewModel.HandleSignatureCaptured(signature, null);
                }
            });
            
            base.RegisterMessages();
        }

        public override void UnregisterMessages()
        {
            // Releases the subscription made in RegisterMessages so the handler stops firing for
            // this page.
            Messenger.Unregister<GetSignatureMessage>(this);
            
            base.UnregisterMessages();
        }
    }
}
