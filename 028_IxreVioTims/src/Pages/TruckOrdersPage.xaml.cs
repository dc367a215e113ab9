/*
 * Builds this page's view model, initializes it and binds the page to it, then returns that same
 * instance through the ViewModel override.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class TruckOrdersPage : BaseContentPage
    {
        private readonly TruckOrdersPageViewModel mViewModel;

        public TruckOrdersPage()
        {
            InitializeComponent();

            mViewModel = new TruckOrdersPageViewModel();

            // Initialize runs before BindingContext is assigned, so the XAML bindings first read
            // the initialized state.
            mViewModel.Initialize();

            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;
    }
}
