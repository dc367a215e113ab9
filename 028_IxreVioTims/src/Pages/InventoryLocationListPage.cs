/*
 * Builds a Xamarin.Forms page that creates its own view model, initializes it from the navigation
 * argument, binds to it, and exposes it through the ViewModel override.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryLocationListPage : BaseContentPage
    {
        readonly InventoryLocationListPageViewModel mViewModel;
        public override IPageViewModel ViewModel => mViewModel;

        public InventoryLocationListPage(object data)
        {
            InitializeComponent();
            mViewModel = new InventoryLocationListPageViewModel();
            // A non-null argument of any other type throws InvalidCastException here; initializing
            // before setting BindingContext lets bindings read initialized values.
            mViewModel.Initialize((InventoryLocationListPageData)data);
            BindingContext = mViewModel;
        }
    }
}
