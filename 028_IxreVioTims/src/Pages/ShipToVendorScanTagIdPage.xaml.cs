/*
 * Detail page that scans tag IDs for a ship-to-vendor flow. The constructor builds a view model
 * from the navigation data, binds it, and, when scanning is allowed, turns a tap on the scanning
 * box into the scan command. While messages are registered, a FocusMessage naming "SearchBar"
 * focuses the search bar that OnAppearing stored. Until the page has appeared with the Bluetooth
 * scanner setting on, that field stays null and the message is ignored. The hardware back button
 * is routed to the view model's back command.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShipToVendorScanTagIdPage : BaseContentPagePopup
    {
        private readonly ShipToVendorScanTagIdPageViewModel mViewModel;
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        private NavBarSearchBar mNavBarSearchBar;

        public ShipToVendorScanTagIdPage(object data)
        {
            // Adds a cylinder volume popup to the page's popup table, keyed by
            // PopupType.CylinderVolume.
            PopupViews.Add(PopupType.CylinderVolume, new CylinderVolumePopup());
            RelativeLayout = ReceiveFromVendorRelativeLayout;

            InitializeComponent();

            mViewModel = new ShipToVendorScanTagIdPageViewModel();
            // A non-null data of any other type than ShipToVendorModel makes this cast throw
            // InvalidCastException.
            mViewModel.Initialize((ShipToVendorModel)data);
            // CanExecuteScanning is read only here at construction, so later changes to it neither
            // add nor remove the tap handler.
            if (mViewModel.CanExecuteScanning)
            {
                var gestureRecognizer = new TapGestureRecognizer();

                gestureRecognizer.Tapped += (sender, eventArgs) => mViewModel.ScanButtonCommand.Execute(null);
                ScanningViewBox.GestureRecognizers.Add(gestureRecognizer);
            }

            BindingContext = mViewModel;
        }

        public override bool IsDetailPage => true;

        public IScanFilterPageViewModel ScanFilterPageViewModel => mViewModel;

        public override IPageViewModel ViewModel => mViewModel;

        public override void RegisterMessages()
        {
            base.RegisterMessages();
            
            Messenger.Register<FocusMessage>(this, message =>
            {
                if (message.FieldName == "SearchBar" && mNavBarSearchBar != null)
                {
                    mNavBarSearchBar.Focus();
                }
            });
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            Messenger.Unregister<FocusMessage>(this);
        }

        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            if (LocalSettings.UseBluetoothScanner)
            {
                // Every NavBarSearchBar child is stored and focused in turn, so with several, the
                // last one found is the one kept in mNavBarSearchBar.
                foreach (var searchBar in ReceiveFromVendorSearchBar.Children)
                {
                    if (searchBar is NavBarSearchBar navBarSearchBar)
                    {
                        mNavBarSearchBar = navBarSearchBar;
                        navBarSearchBar.Focus();
                    }
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            mViewModel.BackCommand.Execute(null);
                    
            // Returning true marks the back press as handled, so Xamarin.Forms skips its default
            // pop and leaves navigation to BackCommand.
            return true;
        }
    }
}
