using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Helpers;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
    public partial class TruckLoadUnloadScanPage : BaseContentPage
    {
        private readonly TruckLoadUnloadScanPageViewModel mViewModel;

        private readonly ScanningViewHider mScanningViewHider;

        public TruckLoadUnloadScanPage(object data)
        {
            InitializeComponent();

            // The data is the list of items already loaded or unloaded, or the one inventory item
            // being scanned for.
            mViewModel = new TruckLoadUnloadScanPageViewModel(data);

            // A tap on the scanning view turns the camera scanner on or off; its scans set Barcode,
            // which runs SearchCommand.
            if (mViewModel.CanExecuteScanning)
            {
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (sender, eventArgs) => { mViewModel.ScanButtonCommand.Execute(null); };
                ScanningViewBox.GestureRecognizers.Add(tapGestureRecognizer);
                mScanningViewHider =
                    new ScanningViewHider(CollapseLabel, ExpandCollapseGrid, ScanningView, ContentGrid.RowDefinitions[2]);
                mViewModel.ExpandCollapse = mScanningViewHider.ShowHidScanningWindow;
            }

            BindingContext = mViewModel;
        }

        public override bool IsDetailPage => true;

        public TruckLoadUnloadScanPageViewModel ScanPageViewModel => mViewModel;

        public override IPageViewModel ViewModel => mViewModel;

        protected override bool OnBackButtonPressed()
        {
            mViewModel.BackCommand.Execute(null);
            // Returning true stops the default back navigation so BackCommand alone decides what
            // happens.
            return true;
        }
    }
}
