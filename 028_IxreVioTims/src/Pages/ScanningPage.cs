/*
 * Builds a Xamarin.Forms page that wraps its navigation data in a ScanningPageViewModel, binds to
 * it, and makes tapping ScanningViewBox run the scan command.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanningPage : BaseContentPage
    {
        public ScanningPage(object data)
        {
            // Must run first, because it creates ScanningViewBox from the XAML before the tap
            // gesture is attached.
            InitializeComponent();
            // data must be a ScanningPageModel or null; any other type makes this cast throw
            // InvalidCastException.
            mViewModel = new ScanningPageViewModel((ScanningPageModel)data);
            var scanningViewBoxTapGesture = new TapGestureRecognizer();
            scanningViewBoxTapGesture.Tapped += (sender, eventArgs) =>
            {
                mViewModel.ScanButtonCommand.Execute(null);
            };
            ScanningViewBox.GestureRecognizers.Add(scanningViewBoxTapGesture);
            BindingContext = mViewModel;
        }
        
        private readonly ScanningPageViewModel mViewModel;
        /// <summary>
        /// Exposes the same view model through the base page's IPageViewModel contract.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;
    }
}
