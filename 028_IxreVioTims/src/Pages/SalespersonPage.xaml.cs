/*
 * Shows the salesperson screen: it creates its view model, passes the constructor argument to it
 * as a callback, binds it to the page, and runs the change-salesperson command whenever the page
 * appears.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalespersonPage : BaseContentPage
    {
        public override IPageViewModel ViewModel => mViewModel;

        private readonly SalespersonPageViewModel mViewModel;

        public SalespersonPage(object data)
        {
            InitializeComponent();
            mViewModel = new SalespersonPageViewModel();
            // The argument must be an Action or null; any other object makes this cast throw
            // InvalidCastException.
            mViewModel.Initialize((System.Action)data);
            BindingContext = mViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including returning to this page.
            mViewModel.ForceChangeSalespersonCommand.Execute(null);
        }
    }
}
