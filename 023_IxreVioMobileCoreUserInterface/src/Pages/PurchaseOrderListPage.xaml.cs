/*
 * Builds a purchase order list view model from the navigation argument, binds the page to it, and
 * exposes it through the base page's ViewModel property.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.ViewModels.PurchaseOrder;

namespace IxreVio.MobileCore.UserInterface.Pages
{
    public partial class PurchaseOrderListPage : BaseContentPage
    {
        private readonly PurchaseOrderListPageViewModel mViewModel;
        public PurchaseOrderListPage(object data)
        {
            InitializeComponent();
            // The argument must be a Tuple<bool, PurchaseOrderViewModel[], string>; any other type
            // throws InvalidCastException here.
            mViewModel = new PurchaseOrderListPageViewModel((System.Tuple<bool, PurchaseOrderViewModel[], string>)data);
            BindingContext = mViewModel;
        }
        public override IPageViewModel ViewModel => mViewModel;
    }
}
