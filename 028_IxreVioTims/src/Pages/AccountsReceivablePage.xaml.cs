/*
 * Page code-behind that builds its own view model, initializes it and binds the page to it, then
 * hands the same instance to the base page through ViewModel.
 */
namespace IxreVio.Tims.Pages
{
    using IxreVio.Tims.ViewModels;
    using IxreVio.MobileCore.UserInterface.Pages;
    using Xamarin.Forms.Xaml;
    using IxreVio.MobileCore.ViewModels.Contracts;
    using IxreVio.Tims.Models;
    using IxreVio.MobileCore.ViewModels;

    public partial class AccountsReceivablePage : BaseContentPage
    {
        private readonly AccountsReceivablePageViewModel mViewModel;

        public AccountsReceivablePage()
        {
            InitializeComponent();

            this.mViewModel = new AccountsReceivablePageViewModel();
            // Runs before BindingContext is set, so bindings attach only after Initialize.
            this.mViewModel.Initialize();

            this.BindingContext = this.mViewModel;
        }

        public override IPageViewModel ViewModel => this.mViewModel;
    }
}
