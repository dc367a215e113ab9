/*
 * Builds the menu page. The constructor loads the XAML layout, creates and initializes its own
 * view model, sets it as the binding context, and overrides the navigation bar color with the
 * color for the None mode group.
 */
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Common;

namespace IxreVio.Tims.Pages
{
    // ReSharper disable once HierarchicalPolicy
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : BaseContentPage
    {
        private readonly MenuPageViewModel mViewModel;

        public MenuPage()
        {
            InitializeComponent();

            this.mViewModel = new MenuPageViewModel();
            // Initialize runs before the view model becomes the binding context, so bindings first
            // read an initialized view model.
            this.mViewModel.Initialize();

            this.BindingContext = this.mViewModel;

            // Override nav bar color
            AppColors.NavigationBarColorOverride = MenuUserInterface.ApplicationModeGroupTypeColors[Models.ApplicationModeGroupType.None];
        }

        public override IPageViewModel ViewModel
        {
            get => this.mViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the back button never leaves this
            // page.
            return true;
        }
    }
}
