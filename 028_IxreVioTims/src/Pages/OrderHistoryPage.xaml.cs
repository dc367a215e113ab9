/*
 * Code-behind for a compiled XAML page that builds its own view model, initializes it, binds the
 * page to it and returns that same instance from ViewModel.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderHistoryPage : BaseContentPage
    {
        private readonly OrderHistoryPageViewModel mViewModel;

        public OrderHistoryPage()
        {
            InitializeComponent();

            mViewModel = new OrderHistoryPageViewModel();
            mViewModel.Initialize();

            // Set after Initialize, so the bindings first read an already initialized view model.
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;
    }
}
