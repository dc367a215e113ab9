/*
 * Builds a truck detail page whose XAML bindings and ViewModel property share one view model,
 * which the constructor creates and initializes.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class TruckDetailPage : BaseContentPage
    {
        private readonly TruckDetailPageViewModel mViewModel;

        public TruckDetailPage()
        {
            InitializeComponent();

            mViewModel = new TruckDetailPageViewModel();
            mViewModel.Initialize();

            // Set after Initialize, so the bindings first read an initialized view model.
            BindingContext = mViewModel;
        }

        public override MobileCore.ViewModels.Contracts.IPageViewModel ViewModel => mViewModel;
    }
}
