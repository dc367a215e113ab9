/*
 * Shows one truck inventory item by wrapping the passed-in inventory object in a new view model
 * and binding the page to it.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TruckInventoryItemPage : BaseContentPage
    {
        readonly TruckInventoryItemPageViewModel mViewModel;

        public TruckInventoryItemPage(object data)
        {
            InitializeComponent();
            mViewModel = new TruckInventoryItemPageViewModel();
            // The cast throws if data is not an ITruckInventoryViewModel, so callers must pass
            // one.
            mViewModel.Initialize((ITruckInventoryViewModel)data);
            BindingContext = mViewModel;
        }

        /// <summary>
        /// Hands the base page the same instance used as BindingContext.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;
    }
}
