/*
 * Shows a cylinders page that creates and initializes its own view model and binds to it. Taps on
 * the scanning box run the view model's scan command. When the Bluetooth scanner setting is on,
 * each appearance focuses the search bar. Hardware back presses are consumed.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.MobileService;
using IxreVio.MobileCore.UserInterface.Views;
using Acr.UserDialogs;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.MobileCore.BarcodeScanner;
using IxreVio.MobileCore.Models.BarcodeScanner;
using GalaSoft.MvvmLight.Command;
using IxreVio.Tims.Settings;

namespace IxreVio.Tims.Pages
{
    public partial class CylindersPage : BaseDetailPage
    {
        #region Private members 

        private readonly CylindersPageViewModel mViewModel;
        private NavBarSearchBar mNavBarSearchBar;
        /// <summary>
        /// Resolved lazily, on first read of LocalSettings.
        /// </summary>
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        #endregion



        #region Constructors 

        public CylindersPage()
        {
            InitializeComponent();

            mViewModel = new CylindersPageViewModel();
            // Initialize runs before BindingContext is set, so bindings attach to an already
            // initialized view model.
            mViewModel.Initialize();

            BindingContext = mViewModel;

            var tapGestureRecognizer = new TapGestureRecognizer();
            // The scan command gets no parameter, so it must not depend on one.
            tapGestureRecognizer.Tapped += (sender, eventArgs) => { mViewModel.ScanButtonCommand.Execute(null); };
            ScanningViewBox.GestureRecognizers.Add(tapGestureRecognizer);
        }

        #endregion



        #region Override BaseDetailPage region 

        public override IPageViewModel ViewModel => mViewModel;

        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (LocalSettings.UseBluetoothScanner)
            {
                // Each NavBarSearchBar child is focused in turn, so with several the last one
                // keeps focus and stays in mNavBarSearchBar.
                foreach (var control in CylindersSearchBar.Children)
                {
                    if (control is NavBarSearchBar searchBar)
                    {
                        mNavBarSearchBar = searchBar;

                        searchBar.Focus();
                    }
                }            
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so back does not leave this page.
            return true;
        }

        #endregion
    }
}
