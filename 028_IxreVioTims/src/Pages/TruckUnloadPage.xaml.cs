/*
 * Creates its own view model, initializes it, binds to it, and tells the base page it is a detail
 * page that exposes that view model.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using Xamarin.Forms;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.Pages
{
    public partial class TruckUnloadPage : BaseContentPage
    {
        private readonly TruckUnloadPageViewModel mViewModel;

        public TruckUnloadPage()
        {
            InitializeComponent();
            mViewModel = new TruckUnloadPageViewModel();
            mViewModel.Initialize();
            // Initialize has already returned by the time bindings attach here.
            BindingContext = mViewModel;
        }

        public override bool IsDetailPage => true;
        public override IPageViewModel ViewModel => mViewModel;
    }
}
