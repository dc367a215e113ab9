/*
 * Builds a detail page that creates and initializes its own task view model, binds to it, exposes
 * it through the base page's ViewModel property, and swallows the hardware back button.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTasksPage : BaseDetailPage
    {
        private readonly MyTasksPageViewModel mViewModel;

        public MyTasksPage()
        {
            InitializeComponent();

            UseExtendedActionSheet = true;
            mViewModel = new MyTasksPageViewModel();
            mViewModel.Initialize();
            BindingContext = mViewModel;

            mViewModel.ShowMenuIcon = true;
        }

        public override IPageViewModel ViewModel => mViewModel;

        /// <summary>
        /// Returning true marks the back press as handled, so Xamarin.Forms does not pop this page.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;
    }
}
