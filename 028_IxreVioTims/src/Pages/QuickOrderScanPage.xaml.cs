/*
 * Builds the page's view model from the scanning data passed in, binds the page to it, and runs
 * its scan command when the scanning box is tapped.
 */
using IxreVio.Tims.ViewModels;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class QuickOrderScanPage
    {
        private readonly QuickOrderScanPageViewModel mViewModel;

        public QuickOrderScanPage(object data)
        {
            // Init Component
            InitializeComponent();

            // Initialize data
            mViewModel = new QuickOrderScanPageViewModel();
            // The cast throws if data is not a GeneralScanningModel.
            mViewModel.Initialize((Models.GeneralScanningModel) data);


            // Initialize bindings to controls
            BindingContext = mViewModel;

            var tapGestureRecognizer = new TapGestureRecognizer();

            // Requires ScanButtonCommand to be a RelayCommand.
            tapGestureRecognizer.Tapped += (sender, eventArgs) =>
            {
                (mViewModel.ScanButtonCommand as RelayCommand).Execute(null);
            };

            ScanningViewBox.GestureRecognizers.Add(tapGestureRecognizer);
        }

        // Properties
        public override IxreVio.MobileCore.ViewModels.Contracts.IPageViewModel ViewModel
        {
            // Returns the same instance used as BindingContext.
            get { return mViewModel; }
        }
	}
}
