/*
 * Shows the cylinder staging screen for an order line and keeps keyboard focus on the right field.
 * The constructor registers two popups, builds the view model from the passed order line and sizes
 * the grid so the scanning area takes space only when scanning is allowed. FocusMessage requests
 * from the messenger go to the search bar or to the popup's lot or volume field. With a Bluetooth
 * scanner, OnAppearing finds and focuses the nav-bar search bar and keeps it for later focus
 * messages.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.UserInterface.Contracts;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.DataAccess.Contracts;
using Xamarin.Forms;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.ServiceProxies.Contracts;
using IxreVio.MobileCore.IocService.Contracts;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.Pages
{
    public partial class CylinderStagingPage : BaseContentPagePopup
    {
        #region Fields

        private readonly CylinderStagingPageViewModel mViewModel;
        /// <summary>
        /// Kept as a field so the focus handlers can reach its lot and volume fields.
        /// </summary>
        private CylinderVolumeLotPopup mCylVolPopup;

        /// <summary>
        /// Set only in OnAppearing when a Bluetooth scanner is used; otherwise it stays null and
        /// "SearchBar" focus messages do nothing.
        /// </summary>
        private NavBarSearchBar mNavBarSearchBar; // To reset focus (not able to do through binding)

        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        #endregion




        #region Constructor(s)
        public CylinderStagingPage() : this(null)
        {

        }

        public CylinderStagingPage(object data)
        {
            mCylVolPopup = new CylinderVolumeLotPopup();
            // PopupViews is keyed by PopupType; TogglePopup and the base class look popups up by
            // these keys.
            PopupViews.Add(PopupType.CylinderVolumeLotPopup, mCylVolPopup);
            PopupViews.Add(PopupType.ExchangeQtyPopup, new ExchangeItemQtyPopup());


            InitializeComponent();
            // The parameterless constructor passes null, which the cast accepts; a non-null object
            // of another type throws InvalidCastException.
            mViewModel = new CylinderStagingPageViewModel((IOrderLineViewModel)data);
            PopupPageViewModel = mViewModel;

            if (!mViewModel.IsOrderLineScanning)
                SupplierPartInfoView.IsVisible = false;

            // Set up grid and size the scanning rows depending on if we can scan
            ContentGrid.RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition() { Height = GridLength.Auto },
                new RowDefinition() { Height = GridLength.Auto },
                new RowDefinition() { Height = GridLength.Auto }
            };

            // Three auto rows always come first; with scanning, the star rows split what remains
            // 40 to 60, so 505 spare units give 5 for the spacer, 200 for scanning and 300 for the
            // list.
            if (mViewModel.CanExecuteScanning)
            {
                ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(5) }); // Spacer
                ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(40, GridUnitType.Star) }); // Scanning View
                ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(60, GridUnitType.Star) }); // Staged Cylinder List

                var tapGestureRecognizer = new TapGestureRecognizer();
                // Tapping the scanning box runs the same command as the scan button, with a null
                // parameter.
                tapGestureRecognizer.Tapped += (sender, eventArgs) => { mViewModel.ScanButtonCommand.Execute(null); };

                ScanningViewBox.GestureRecognizers.Add(tapGestureRecognizer);

            }
            else
            {
                // Zero-height rows keep the row count and indices the same, so the list stays in
                // the sixth row and takes all leftover height.
                ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0) }); // Spacer
                ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0) }); // Scanning View
                ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) }); // Staged Cylinder List
            }

            // The binding context is set last, after the grid rows are built.
            BindingContext = mViewModel;
        }
        #endregion

        public CylinderStagingPageViewModel StagingPageViewModel => mViewModel;

        public override IPageViewModel ViewModel => mViewModel;

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            // Field names are matched as exact strings; any other name is ignored.
            Messenger.Register<FocusMessage>(this, message =>
            {
                // Custom hard-coded message filter
                if (message.FieldName == "SearchBar" && mNavBarSearchBar != null)
                {
                    mNavBarSearchBar.Focus();
                }
                else if (message.FieldName == "LotEntryField")
                {
                    mCylVolPopup.LotNumberField.Focus();
                }
                else if (message.FieldName == "VolumeEntryField")
                {
                    mCylVolPopup.VolumeField.Focus();
                }
            });
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            // Removes this page's FocusMessage handler so a hidden page stops moving focus.
            Messenger.Unregister<FocusMessage>(this);
        }

        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (LocalSettings.UseBluetoothScanner)
            {
                // If several NavBarSearchBar children exist, each is focused in turn and the last
                // one is kept.
                foreach (var child in CylinderStagingSearchBar.Children)
                {
                    if (child is NavBarSearchBar tmp)
                    {
                        mNavBarSearchBar = tmp;
                        tmp.Focus();
                    }
                }
            }
        }

        protected override void TogglePopup(PopupType? popupKey, bool showPopup)
        {
            base.TogglePopup(popupKey, showPopup);

            // Set Focus back to whatever text field we should be using
            if (showPopup && popupKey != null && popupKey == PopupType.CylinderVolumeLotPopup)
            {
                if (mViewModel.CanEditVolume)
                    mCylVolPopup.VolumeField.Focus();
                else
                    mCylVolPopup.LotNumberField.Focus();
            }
        }
    }
}
