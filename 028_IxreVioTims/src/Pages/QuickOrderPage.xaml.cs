/*
 * Builds and binds its own view model when constructed, then sets it to show the menu icon. Each
 * time the page appears, it focuses the navigation-bar search box if the local settings enable a
 * Bluetooth scanner. It also swallows the hardware back button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class QuickOrderPage : BaseDetailPage
    {
        public readonly QuickOrderPageViewModel mViewModel;
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        private NavBarSearchBar mNavBarSearchBar;

        public QuickOrderPage()
        {
            InitializeComponent();

            mViewModel = new QuickOrderPageViewModel();
            // The view model is initialized before it becomes the binding context, so bindings
            // first read it in its initialized state.
            mViewModel.Initialize();
            BindingContext = mViewModel;
            mViewModel.ShowMenuIcon = true;
        }

        public override IPageViewModel ViewModel
        {
            get
            {
                return mViewModel;
            }
        }

        protected ILocalSettings LocalSettings
        {
            get
            {
                return mLocalSettings.Value;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (LocalSettings.UseBluetoothScanner)
            {
                // Each NavBarSearchBar child is focused in turn; when there are several, the field
                // keeps the last one found.
                foreach (var child in QuickOrderPageSearchBar.Children)
                {
                    if (child is NavBarSearchBar)
                    {
                        mNavBarSearchBar = child as NavBarSearchBar;
                        child.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Returning true marks the press as handled, so the page stays on screen.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Disable back button
            return true;
        }
    }
}
