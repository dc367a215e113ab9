/*
 * Sets the detail page title and wraps the chosen OrderHistory record in an OrderHistoryViewModel,
 * which the page binds to through OrderHistoryViewModel.
 */
using IxreVio.Tims.Models;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
    public class OrderHistoryDetailPageViewModel : BasePageViewModel
    {
        public IOrderHistoryViewModel OrderHistoryViewModel { get; set; }

        public void Initialize(OrderHistory orderHistory)
        {
            PageTitle = "Order History Details";

            OrderHistoryViewModel = new OrderHistoryViewModel(orderHistory);
        }
    }
}
