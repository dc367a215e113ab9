/*
 * Creates the order history summary page's own view model, initializes it, and uses that one
 * instance as both the XAML binding context and the ViewModel the base page sees.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class OrderHistorySummaryPage : BaseContentPage
    {
        private readonly OrderHistorySummaryPageViewModel mViewModel;

        public OrderHistorySummaryPage()
        {
            InitializeComponent();
            mViewModel = new OrderHistorySummaryPageViewModel();
            mViewModel.Initialize();
            // Set after Initialize, so the bindings first resolve against the initialized view
            // model.
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;
    }
}
