/*
 * Finds the item for a new line on one order in one of two tabs chosen by PageMode. The inventory
 * tab lists cached inventory, and Search queries the server when the text has at least two
 * characters. The order history tab lists the customer's order history turned into inventory items
 * and only filters it. Refreshed history arrives through OrderHistoryRefreshedMessage. Tapping a
 * row locks the action, fetches the item's locations, builds an order line from the order given to
 * Initialize and opens it in place of this page. Initialize must run first, because the scan
 * command and line building both use that order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Finds the item for a new order line, in inventory (cached, or searched on the server) or in
    /// the customer's order history; the chosen item opens as a new line in place of this page.
    /// </summary>
    public class OrderLineItemSearchPageViewModel : BaseRefreshListPageHelperViewModel<IInventoryViewModel, OrderHistoryRefreshedMessage, ViewModelHelper>
    {
        #region Fields

        /// <summary>
        /// Minimum number of trimmed characters a server search needs.
        /// </summary>
        protected const int MinimumSearchLength = 2;

        /// <summary>
        /// Both dependencies are resolved on first use through their properties.
        /// </summary>
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
        private readonly LazyDependency<IOrderHistoryDataAccess> mOrderHistoryDataAccess = new LazyDependency<IOrderHistoryDataAccess>();

        /// <summary>
        /// Built lazily; its Name gives the key of the lock that guards scanning.
        /// </summary>
        private TimsRelayCommand mInventoryScanCommand;
        /// <summary>
        /// Set only by Initialize and used for each new line's flags and number and for the
        /// scanning page model.
        /// </summary>
        private Order mOrder;
        private InventorySearchMode mPageMode;
        private RelayCommand<object> mTabCommand;

        #endregion

        #region Properties

        public TimsRelayCommand InventoryScanCommand => mInventoryScanCommand ?? (mInventoryScanCommand = new TimsRelayCommand(() =>
        {
            // The lock is keyed by the command's name, so repeated taps open the scanning page
            // only once while it is locked.
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mInventoryScanCommand.Name)))
            {
                // The scanning page gets the same order and is told it scans for that order, so it
                // can add the line in place of this page.
                NavigateForwardRemoveFromStack(DestinationMappings.InventoryScanningPage, new InventoryScanPageModel { IsScanningForOrder = true, Order = mOrder });
            }
        }));

        public InventorySearchMode PageMode
        {
            get => mPageMode;
            set => Set(() => PageMode, ref mPageMode, value);
        }

        public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing, CurrentCustomer.Instance.LastRefreshDates[RefreshType.RefreshTypeOrderHistory]);

        /// <summary>
        /// The text depends on the tab, which is why the tab command raises its change by hand.
        /// </summary>
        public override string SearchBarPlaceholderText => PageMode == InventorySearchMode.Inventory ? "Filter and search inventory" : "Filter order history";

        /// <summary>
        /// A generic cash customer has no order history, so only the inventory tab is offered.
        /// </summary>
        public bool ShowBothSearchModes { get; protected set; }

        public RelayCommand<object> TabCommand => mTabCommand ?? (mTabCommand = new RelayCommand<object>(newMode =>
        {
            // The tab passes a boxed int; a parameter of another type throws InvalidCastException
            // here.
            var mode = (InventorySearchMode)(int)newMode;
            if (mode != PageMode)
            {
                PageMode = mode;
                // The placeholder is computed from PageMode, so Set on PageMode does not notify
                // for it.
                RaisePropertyChanged(() => SearchBarPlaceholderText);
                // Null makes the load read the cache or the stored order history for the new tab.
                _LoadData(null);
                // The refreshing state depends on PageMode through CheckRefreshingProperty, so it
                // is re-read after the switch.
                RaiseRefreshProperties();
            }
        }));

        protected IInventoryManager InventoryManager => mInventoryManager.Value;
        protected IOrderHistoryDataAccess OrderHistoryDataAccess => mOrderHistoryDataAccess.Value;

        #endregion

        #region Functions

        public void Initialize(Order order)
        {
            PageTitle = "Item Search";

            mOrder = order;
            // Decided once per opening; a generic cash customer gets only the inventory tab.
            ShowBothSearchModes = !CurrentCustomer.Instance.IsGenericCashCustomer();

            // The order page may have started an order history download when it opened this page.
            CheckRefreshingProperty = () => PageMode == InventorySearchMode.OrderHistory && CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrderHistory];

            // Loads the tab for the starting PageMode, with no history passed in, so stored data
            // is used.
            _LoadData(null);
        }

        public override void LoadRefreshedData(OrderHistoryRefreshedMessage message)
        {
            if (message.IsAuthorizationFailure)
            {
                HandleAuthorizationFailure(NavigateForward);
                return;
            }

            // A failure is reported on either tab. A success reloads the list only when the
            // history tab is shown; the inventory tab ignores it.
            if (!message.IsSuccess)
            {
                DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = message.Message, Title = "Order History Refresh Failure" });
            }
            else if (PageMode == InventorySearchMode.OrderHistory)
            {
                // The refreshed history from the message is shown directly; when Value is null,
                // _LoadData falls back to the stored history.
                _LoadData(message.Value);
            }

            RaiseRefreshProperties();
        }

        /// <summary>
        /// Inventory is searched on the server; order history is only filtered.
        /// </summary>
        public override async Task Search()
        {
            // On the history tab the base search applies, which filters the list already shown.
            if (PageMode != InventorySearchMode.Inventory)
            {
                await base.Search();
            }
            else if (FilterText.NullTrim().Length < MinimumSearchLength)
            {
                // The message text states the same minimum as MinimumSearchLength.
                DialogManager.Show(new DialogMessage { Title = "Inventory Search Failed", Message = "Search query must be 2 or more characters", ButtonAcceptText = "OK" });
            }
            else
            {
                UserDialogs.ShowLoading("Searching inventory...");
                var result = await InventoryManager.SearchInventory(new Inventory { SearchText = FilterText });
                UserDialogs.HideLoading();

                // After an authorization failure the handler navigates away and neither the list
                // nor the filter text changes.
                if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
                {
                    if (result.Success)
                    {
                        // Server results replace the whole list, ordered by supplier and then
                        // part, as customer-priced rows that are not history items.
                        ListItems = result.Value.OrderBy(item => item.Supplier).ThenBy(item => item.Part).Select(item => _CreateViewModel(item)).ToList();
                    }
                    else
                    {
                        DialogManager.Show(new DialogMessage { Title = "Inventory Search Failed", Message = result.Message, ButtonAcceptText = "OK" });
                    }

                    // The search text is cleared so it does not go on to filter the results.
                    ClearFilterText();
                }
            }
        }

        /// <summary>
        /// Lets a subclass fill in what its kind of line needs before the line opens.
        /// </summary>
        protected virtual void PrepareLine(OrderLine line)
        {
        }

        /// <summary>
        /// Fetches the item's locations, builds the new line as the scanning page does and opens it
        /// in place of this page.
        /// </summary>
        private async Task _AddLine(Inventory item)
        {
            UserDialogs.ShowLoading("Retrieving locations...");
            // Asks for the locations of just this item, identified by its inventory item ID.
            var result = await InventoryManager.RetrieveInventoryLocations(new List<InventoryLocation> { new InventoryLocation { InventoryId = item.InventoryItemId } });
            UserDialogs.HideLoading();

            // On an authorization failure the handler navigates away and no line is built.
            if (TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
            {
                return;
            }

            if (!result.Success)
            {
                // The lock on ItemSelectedAction is released only when the dialog is accepted, so
                // no other item can be picked until it is dismissed.
                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Title = "Inventory Locations Failed",
                    Message = $"Locations failed with error: {result.Message}.",
                    AcceptAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(nameof(ItemSelectedAction)))
                });
                return;
            }

            // A missing location list becomes empty, so the translation below always gets a list.
            item.Locations = result.Value ?? new List<InventoryLocation>();

            // The line takes the order's quote, warehouse transfer and mode flags and the order's
            // next line number. Both extended prices start at the line's customer portion.
            var line = item.TranslateInventoryItemToOrderLine();
            line.IsQuote = mOrder.IsQuote;
            line.IsWarehouseTransfer = mOrder.IsWarehouseTransfer;
            line.LineNumber = mOrder.GetNextLineNumber();
            line.MobileOrderMode = mOrder.MobileOrderMode;
            line.ItemId = item.InventoryItemId;
            line.ExtendedPrice = line.CustomerPortion;
            line.ExtendedActualPrice = line.CustomerPortion;
            // Runs last, so a subclass can change anything set above before the line opens.
            PrepareLine(line);

            // On success the lock taken in ItemSelectedAction stays held while the page is
            // replaced.
            NavigateForwardRemoveFromStack(DestinationMappings.OrderLinePage, line);
        }

        private IInventoryViewModel _CreateViewModel(Inventory item, OrderHistory history = null)
        {
            // Cost is shown only when the order configuration allows it. A row is a history item,
            // with an order date, only when an order history record is passed.
            return new InventoryViewModel(item, StaticConfiguration.Order.CanViewCost)
            {
                ListItemTappedCommand = ListItemTappedCommand,
                IsCustomerPriced = true,
                IsHistoryItem = history != null,
                OrderDate = history?.MostRecentInvoiceDate
            };
        }

        /// <summary>
        /// Fills the list for the current tab: cached inventory, or the customer's order history
        /// (newest first), taken from the message when it carries one.
        /// </summary>
        private void _LoadData(List<OrderHistory> orderHistory)
        {
            // The inventory tab shows the cached inventory. The history tab uses the given
            // history, or the stored history for the customer ID, newest invoice first, with each
            // record turned into an inventory item.
            ListItems = PageMode == InventorySearchMode.Inventory
                ? InventoryManager.GetCachedInventory().Select(item => _CreateViewModel(item)).ToList()
                : (orderHistory ?? OrderHistoryDataAccess.SelectByIndex(CurrentCustomer.Instance.CustomerId))
                    .OrderByDescending(history => history.MostRecentInvoiceDate)
                    .Select(history => _CreateViewModel(ModelTranslator.TranslateOrderHistoryToInventoryItem(history), history)).ToList();

            FinalizeListItems();
        }

        #endregion

        #region Overrides

        protected override List<IInventoryViewModel> GetFilteredListItems()
        {
            // Only the standard item filter clause applies, on both tabs.
            return ListItems.Where(ListViewFilterer.StandardItemFilterClause(FilterText)).ToList();
        }

        protected override async void ItemSelectedAction()
        {
            // The lock stays held while the locations are fetched; _AddLine releases it only after
            // a failure dialog is accepted.
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                await _AddLine(SelectedViewModel.Item);
            }

            // Runs after the line work or after a refused lock, and clears only the row's
            // highlight; SelectedViewModel itself is kept.
            SelectedViewModel.IsSelected = false;
        }

        #endregion
    }
}
