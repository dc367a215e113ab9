/*
 * Code-behind for a detail page that builds and initializes its own view model, binds the page to
 * it, and returns that same instance through the base class's ViewModel property.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    public partial class TruckLoadPage : BaseContentPage
    {
        private readonly TruckLoadPageViewModel mViewModel;

        public TruckLoadPage()
        {
            InitializeComponent();

            mViewModel = new TruckLoadPageViewModel();
            // Initialize runs before the view model becomes the BindingContext.
            mViewModel.Initialize();

            BindingContext = mViewModel;
        }

        public override bool IsDetailPage => true;

        public override IPageViewModel ViewModel => mViewModel;
    }
}
