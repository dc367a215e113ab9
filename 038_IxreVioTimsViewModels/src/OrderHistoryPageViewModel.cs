/*
 * Shows a customer's order history as a filterable list, newest first. Initialize builds the list
 * from stored data and ties the refreshing state to the customer's shared order-history refresh
 * flag. RefreshData sets that flag and asks the orders manager to retrieve fresh history.
 * LoadRefreshedData handles an OrderHistoryRefreshedMessage: it rebuilds the list on success,
 * shows a dialog on failure, and hands authorization failures to their handler. Selecting an item
 * navigates to the detail page with that item's OrderHistory.
 */
using System.Linq;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using System.Collections.Generic;

namespace IxreVio.Tims.ViewModels
{
    public class OrderHistoryPageViewModel : BaseRefreshListPageViewModel<IOrderHistoryViewModel, OrderHistoryRefreshedMessage>
    {
        #region Views

        public void Initialize()
        {
            PageTitle = "Order History";

            ExecuteTapToRefresh = true;

            // The delegate reads the per-customer flag that RefreshData sets, so the refreshing
            // state comes from CurrentCustomer rather than from this page.
            CheckRefreshingProperty = () => CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrderHistory];

            // Passes a new message, so the list is built from its Value or, when that is null,
            // from the stored history.
            _LoadRefreshedData(new OrderHistoryRefreshedMessage());
        }

        public override string RefreshText
        {
            get { return DataFormatter.FormatRefreshText(IsRefreshing, CurrentCustomer.Instance.LastRefreshDates[RefreshType.RefreshTypeOrderHistory]); }
        }

        public override string SearchBarPlaceholderText
        {
            get { return "Filter order history"; }
        }

        #endregion

        #region Messages

        public override void LoadRefreshedData(OrderHistoryRefreshedMessage message)
        {
            // Authorization failures are checked first and return early, so the list rebuild, the
            // error dialog and RaiseRefreshProperties are all skipped for them.
            if (message.IsAuthorizationFailure)
            {
                HandleAuthorizationFailure(NavigateForward);

                return;
            }
            if (message.IsSuccess)
            {
                _LoadRefreshedData(message);
            }
            else
            {
                DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = message.Message, Title = "Order History Refresh Failure" });
            }

            // Runs after both a success and an ordinary failure, so bound refresh state updates
            // either way.
            RaiseRefreshProperties();
        }

        public override async System.Threading.Tasks.Task RefreshData()
        {
            // The flag keeps a second retrieval from starting. It is set before the await, so a
            // call arriving during retrieval already sees true.
            if (!CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrderHistory])
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrderHistory] = true;

                // Because of ConfigureAwait(false), nothing after the await is tied to the calling
                // context. The returned result is not inspected here.
                await OrdersManager.RetrieveOrderHistory(CurrentCustomer.Instance.CustomerId).ConfigureAwait(false);
            }
        }

        private void _LoadRefreshedData(OrderHistoryRefreshedMessage refreshedMessage)
        {
            // The ?? lets a message with a null Value fall back to SelectByIndex for the current
            // customer id.
            var orderHistoryList = refreshedMessage.Value ?? OrderHistoryDataAccess.SelectByIndex(CurrentCustomer.Instance.CustomerId);

            // Clearing first makes each load replace the list rather than append to it, e.g. three
            // stored orders loaded twice still give three items.
            ListItems.Clear();

            // Newest first: orders last invoiced on day 10 and on day 3 appear in that order.
            foreach (var orderHistory in orderHistoryList.OrderByDescending(order => order.MostRecentInvoiceDate))
            {
                ListItems.Add(new OrderHistoryViewModel(orderHistory));
            }

            FinalizeListItems();
        }

        #endregion

        #region Dependencies

        private readonly LazyDependency<IOrderHistoryDataAccess> mOrderHistoryDataAccess = new LazyDependency<IOrderHistoryDataAccess>();
        protected IOrderHistoryDataAccess OrderHistoryDataAccess { get { return mOrderHistoryDataAccess.Value; } }

        private readonly LazyDependency<IOrdersManager> mOrdersManager = new LazyDependency<IOrdersManager>();
        protected IOrdersManager OrdersManager { get { return mOrdersManager.Value; } }

        #endregion

        /// <summary>
        /// Applies the predicate built from FilterText to the full ListItems and returns a new list
        /// on each call.
        /// </summary>
        protected override List<IOrderHistoryViewModel> GetFilteredListItems()
        {
            return ListItems
                .Where(ListViewFilterer.StandardOrderHistoryFilterClause(FilterText))
                .ToList();
        }

        protected override void ItemSelectedAction()
        {
            // Selection is ignored while refreshing or when the action lock refuses the URI built
            // from this method's name.
            if (!IsRefreshing && ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                NavigateForward(DestinationMappings.OrderHistoryDetailPage, SelectedViewModel.OrderHistory);

                // Deselects the item and clears SelectedViewModel after navigating, so the list
                // holds no selection.
                SelectedViewModel.IsSelected = false;
                SelectedViewModel = null;
            }
        }
    }
}
