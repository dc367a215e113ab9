/*
 * Sets up a detail page that creates, initializes and binds its own view model with the menu icon
 * shown, and ignores the hardware back button.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Pages.CustomerMasterDetailPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomersPage : BaseDetailPage
    {
        private readonly CustomersPageViewModel mViewModel;

        public CustomersPage()
        {
            InitializeComponent();

            mViewModel = new CustomersPageViewModel();
            // Initialize runs before the view model becomes the BindingContext, so bindings first
            // read it after initialization.
            mViewModel.Initialize();
            BindingContext = mViewModel;
            mViewModel.ShowMenuIcon = true;
        }

        public override IPageViewModel ViewModel => mViewModel;

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so Xamarin.Forms does not pop this
            // page.
            return true;
        }        
    }
}
