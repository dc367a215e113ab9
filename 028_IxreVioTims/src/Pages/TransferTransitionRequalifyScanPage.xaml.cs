/*
 * Builds a scan page for a cylinder passed in as navigation data, with its view model resolved
 * from that cylinder and set as the binding context. When the view model allows scanning, tapping
 * the scanning box runs the scan command, and the view model gets a callback to show or hide the
 * scanning area. A focus message aimed at the search bar is passed to the nav bar search bar that
 * OnAppearing finds. Back presses go to the view model's back command.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Helpers;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class TransferTransitionRequalifyScanPage : BaseContentPage
    {
        /// <summary>
        /// Also returned as the scan filter view model and the page view model.
        /// </summary>
        private readonly ITransferTransitionRequalifyScanPageViewModel mViewModel;
        /// <summary>
        /// Stays null until OnAppearing finds a search bar while the Bluetooth scanner is in use,
        /// so focus messages before then are ignored.
        /// </summary>
        private NavBarSearchBar mNavBarSearchBar;

        /// <summary>
        /// Left null when scanning cannot execute.
        /// </summary>
        private readonly ScanningViewHider mScanningViewHider;

        public TransferTransitionRequalifyScanPage(object data)
        {
            InitializeComponent();

            var helper = new ViewModelHelper();
            // The cast throws InvalidCastException if data is some other type.
            mViewModel = helper.ResolveTransferTransitionRequalifyScanViewModel((Cylinder)data);

            if (mViewModel.CanExecuteScanning)
            {
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (sender, eventArgs) => { mViewModel.ScanButtonCommand.Execute(null); };
                ScanningViewBox.GestureRecognizers.Add(tapGestureRecognizer);
                // Row 2 of ContentGrid is the row this helper is given for the scanning area.
                mScanningViewHider =
                    new ScanningViewHider(CollapseLabel, ExpandCollapseGrid, ScanningView, ContentGrid.RowDefinitions[2]);
                mViewModel.ExpandCollapse = mScanningViewHider.ShowHidScanningWindow;
            }

            BindingContext = mViewModel;
        }

        public override bool IsDetailPage => true;

        public IScanFilterPageViewModel ScanFilterPageViewModel => mViewModel;

        public override IPageViewModel ViewModel => mViewModel;

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            Messenger.Register<FocusMessage>(this,
                message =>
                {
                    if (message.FieldName == nameof(SearchBar) && mNavBarSearchBar != null)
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

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (mViewModel.UseBluetoothScanner)
            {
                // If several children are NavBarSearchBar, each gets focus and the last one is
                // kept.
                foreach (var child in FillCylindersSearchBar.Children)
                {
                    if (child is NavBarSearchBar searchBar)
                    {
                        mNavBarSearchBar = searchBar;
                        searchBar.Focus();
                    }
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            mViewModel.BackCommand.Execute(null);
            // Returning true marks the back press as handled, so the page's default back
            // navigation does not run.
            return true;
        }
    }
}
