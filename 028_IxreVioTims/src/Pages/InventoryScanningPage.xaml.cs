/*
 * Builds an inventory scanning screen whose grid layout depends on whether the view model allows
 * scanning, and routes taps on the scanning box to the view model's scan command. The view model
 * is initialized with the page data before the layout is chosen, because the layout reads
 * CanExecuteScanning. When a Bluetooth scanner is configured, OnAppearing finds and focuses the
 * navigation search bar and stores it. The FocusMessage handler uses that stored search bar.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.Pages
{
    public partial class InventoryScanningPage : BaseContentPage
    {
        #region Variables

        private readonly InventoryScanningPageViewModel mViewModel;
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        private NavBarSearchBar mNavBarSearchBar;

        #endregion

        #region Constructor

        public InventoryScanningPage() : this(null) { }

        public InventoryScanningPage(object data)
        {
            InitializeComponent();

            mViewModel = new InventoryScanningPageViewModel();

            // The cast accepts null, which the parameterless constructor passes. Data of any other
            // type throws InvalidCastException.
            mViewModel.Initialize((InventoryScanPageModel)data);

            // The first two rows size to their content. The third and fourth rows are added below,
            // depending on scanning.
            ContentGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            };

            if (mViewModel.CanExecuteScanning)
            {
                // The star weights split the remaining height 40:60, so 500 leftover pixels give
                // 200 and 300.
                ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40, GridUnitType.Star) });
                ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60, GridUnitType.Star) });

                var scanningViewBoxTapGestureRecognizer = new TapGestureRecognizer();
                scanningViewBoxTapGestureRecognizer.Tapped += (sender, eventArgs) => { mViewModel.ScanButtonCommand.Execute(null); };
                ScanningViewBox.GestureRecognizers.Add(scanningViewBoxTapGestureRecognizer);
            }
            else
            {
                // The third row collapses to zero height, so the fourth row takes all the
                // remaining space.
                ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Absolute) });
                ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            }

            BindingContext = mViewModel;
        }

        #endregion

        #region Override Methods

        public override IPageViewModel ViewModel => mViewModel;

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            Messenger.Register<FocusMessage>(this, (message) =>
            {
                // The field is only set in OnAppearing when the Bluetooth scanner setting is on.
                // Otherwise, focus requests for the search bar are ignored.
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

        #endregion

        #region Properties

        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        #endregion

        #region Events

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (LocalSettings.UseBluetoothScanner)
            {
                // Every matching child is focused in turn. If there are several, the last one
                // stays in the field.
                foreach (var child in InventorySearchBar.Children)
                {
                    if (child is NavBarSearchBar navBarSearchBar)
                    {
                        mNavBarSearchBar = navBarSearchBar;
                        navBarSearchBar.Focus();
                    }
                }
            }
        }

        #endregion
    }
}
