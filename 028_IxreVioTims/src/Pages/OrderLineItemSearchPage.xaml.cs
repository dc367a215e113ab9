/*
 * Builds a page for searching an order's line items by handing the passed order to a new view
 * model, which becomes both the page's binding context and its ViewModel property.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    public partial class OrderLineItemSearchPage : BaseContentPage
    {
        private readonly OrderLineItemSearchPageViewModel mViewModel;

        public OrderLineItemSearchPage(object data)
        {
            InitializeComponent();
            mViewModel = new OrderLineItemSearchPageViewModel();
            // The cast throws if data is a non-null object that is not an Order.
            mViewModel.Initialize((Order)data);
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel
        {
            get
            {
                return mViewModel;
            }
        }
    }
}
