/*
 * A page that builds and initializes its own view model, binds to it, shows the menu icon, and
 * blocks the hardware back button.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    public partial class ProspectsPage : BaseDetailPage
    {
        readonly ProspectsPageViewModel mViewModel;

        public ProspectsPage()
        {
            InitializeComponent();

            mViewModel = new ProspectsPageViewModel();
            mViewModel.Initialize();

            BindingContext = mViewModel;

            mViewModel.ShowMenuIcon = true;
        }

        public override IPageViewModel ViewModel => mViewModel;

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the platform never navigates away
            // from this page.
            return true;
        }
    }
}
