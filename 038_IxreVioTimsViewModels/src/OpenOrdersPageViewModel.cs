/*
 * Drives a paginated list of the current customer's open orders and splits it into quotes and
 * non-quote orders by page mode. Initialize must run first: it reads the current customer to pick
 * the title, the starting mode and the transfer or quote-only flags, then wires the refresh check
 * and the page cache. Pages come from local storage through the order data access or from the
 * server through the orders manager. Each refresh message's orders are kept whole in
 * mAllPageOrders, then narrowed to the current mode, filtered by typed order number and sorted
 * newest first. Selecting a partial order fetches it in full before the details page opens.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Interfaces;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Pagination;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using DestinationMappings = IxreVio.MobileCore.Models.Enums.DestinationMappings;

namespace IxreVio.Tims.ViewModels
{
    public class OpenOrdersPageViewModel : BasePaginatedListPageViewModel<OrderViewModel, OrdersRefreshedMessage, Order>
    {
        #region Fields and Properties

        /// <summary>
        /// Every order from the latest refresh message, before the quote filter; it is cleared when
        /// a refresh starts.
        /// </summary>
        private List<Order> mAllPageOrders = new List<Order>();
        private OpenOrdersPageMode mPageMode;
        private RelayCommand<object> mTabCommand;

        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        private readonly LazyDependency<IOrderDataAccess> mOrderDataAccess = new LazyDependency<IOrderDataAccess>();
        private readonly LazyDependency<IOrdersManager> mOrdersManager = new LazyDependency<IOrdersManager>();

        protected ILocalSettings LocalSettings => mLocalSettings.Value;
        protected IOrderDataAccess OrderDataAccess => mOrderDataAccess.Value;
        protected IOrdersManager OrdersManager => mOrdersManager.Value;

        public override int? ItemsPerPage => PaginatedPageSize.TiaOpenOrders;

        public OpenOrdersPageMode PageMode
        {
            get => mPageMode;
            set => Set(() => PageMode, ref mPageMode, value);
        }

        public bool QuoteModeOnly
        {
            get;
            private set;
        }

        public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing,
            CurrentCustomer.Instance.LastRefreshDates[RefreshType.RefreshTypeOrders]);

        public override string SearchBarPlaceholderText
        {
            get
            {
                // Any mode other than AllOrders is labelled for quotes; the transfers or orders
                // wording applies only in AllOrders.
                if (PageMode != OpenOrdersPageMode.AllOrders)
                {
                    return "Filter quotes";
                }
                return TransferModeOnly ? "Filter transfers" : "Filter orders";
            }
        }

        /// <summary>
        /// Checks the unfiltered orders, so an empty quotes view does not offer tap to refresh
        /// while non-quote orders are held.
        /// </summary>
        public override bool ShowTapToRefresh => base.ShowTapToRefresh && mAllPageOrders.Count == 0;

        /// <summary>
        /// The parameter is cast directly, so it must be an OpenOrdersPageMode; tapping the active
        /// mode does nothing.
        /// </summary>
        public RelayCommand<object> TabCommand => mTabCommand ?? (mTabCommand = new RelayCommand<object>(newMode =>
                                                      {
                                                          var modes = (OpenOrdersPageMode)newMode;
                                                          if (modes != PageMode)
                                                          {
                                                              _SwitchModes(modes);
                                                          }
                                                      }));

        public bool TransferModeOnly
        {
            get;
			set;
        }

        /// <summary>
        /// Computed once at construction from the customer current at that moment, so it keys the
        /// stored pagination info to that customer.
        /// </summary>
        public override string UniqueLocalPaginationInfoId { get; } =
            new OpenOrdersRequest(CurrentCustomer.Instance.CustomerId).UniqueLocalPaginationInfoId;

        #endregion

        #region Public Methods

        public void Initialize()
        {
            // Warehouse customers see transfers and prospects see only quotes; the quotes title
            // wins when both flags hold.
            TransferModeOnly = CurrentCustomer.Instance.IsWarehouseCustomer();
            QuoteModeOnly = CurrentCustomer.Instance.IsProspect;
            PageTitle = QuoteModeOnly ? "Open Quotes"
                : TransferModeOnly ? "Open Transfers" : "Open Orders";

            // Set on the field, so no change notification is raised during setup.
            mPageMode = QuoteModeOnly ? OpenOrdersPageMode.OnlyQuotes : OpenOrdersPageMode.AllOrders;
            ExecuteTapToRefresh = true;

            // Lets the base read the shared per-customer orders flag, the same flag RefreshData
            // sets.
            CheckRefreshingProperty = () => CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrders];
            InitializePageCache();
        }

        public override void Refresh(object data)
        {
            base.Refresh(data);
            if (data is ForceRefreshData)
            {
                LoadNonCachedPage(CurrentPage);
            }
        }

        public override async Task RefreshData()
        {
            // The shared flag stops a second orders refresh from starting while one is under way;
            // a call during a refresh does nothing.
            if (!CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrders])
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrders] = true;
                mAllPageOrders.Clear();
                base.RefreshData();
            }
        }

        #endregion

        #region Private Methods

        private void _SwitchModes(OpenOrdersPageMode newMode)
        {
            PageMode = newMode;
            // Reloads the current page without the cache so the list is rebuilt for the new mode.
            LoadNonCachedPage(CurrentPage);
        }

        #endregion

        #region Protected Methods

        protected override OrderViewModel ConvertToListItem(Order value)
        {
            return new OrderViewModel(value, false);
        }

        protected override List<Order> FilterRefreshMessageValues(List<Order> refreshMessageValues)
        {
            mAllPageOrders = refreshMessageValues;

            // OnlyQuotes keeps quotes, and every other mode keeps only non-quote orders.
            if (PageMode != OpenOrdersPageMode.OnlyQuotes)
            {
                return refreshMessageValues.Where(order => !order.IsQuote).ToList();
            }

            return refreshMessageValues.Where(order => order.IsQuote).ToList();
        }

        protected override IPaginatedResponse<Order> GetAllAsLocalPage()
        {
            return OrderDataAccess.SelectAllAsPageByIndex(CurrentCustomer.Instance.CustomerId.ToString());
        }

        protected override List<OrderViewModel> GetFilteredListItems()
        {
            // Dashes are stripped for plain number matching, so '12345-' becomes '12345'.
            string stringOrderNumber = FilterText.Replace("-", string.Empty);
            List<OrderViewModel> finalList;

            // Text longer than an order number, or text with a dash, may also hold a sequence
            // number.
            if (FilterText.Length > CoreConstants.OrderNumberLength || FilterText.Contains("-"))
            {
                long longOrderNumber;
                int intSequenceNumber;
                // A trailing dash means the sequence part is not typed yet, so '12345-' skips
                // parsing and matches on the order number alone. When parsing succeeds, both parts
                // must appear in their formatted forms, and going through long drops any leading
                // zeros that were typed.
                if (!FilterText.Trim().EndsWith("-") && FilterText.TryParseStringToOrderNumber(out longOrderNumber, out intSequenceNumber))
                {
                    stringOrderNumber = longOrderNumber.ToString();
                    string stringSequenceNumber = intSequenceNumber.ToString();
                    finalList = ListItems.Where(order => (DataFormatter
                                                            .FormatOrderNumber(order.OrderNumber))
                                                            .Contains(stringOrderNumber, StringComparison.CurrentCultureIgnoreCase)
                                                            && (DataFormatter
                                                            .FormatSequenceNumber(order.SequenceNumber))
                                                            .Contains(stringSequenceNumber, StringComparison.CurrentCultureIgnoreCase))
                                                            .ToList();
                }
                else
                {
                    finalList = ListItems.Where(order => (DataFormatter.FormatOrderNumber(order.OrderNumber))
                                                         .Contains(stringOrderNumber, StringComparison.CurrentCultureIgnoreCase))
                                                         .ToList();
                }
            }
            else
            {
                // Short text without a dash is matched only against the formatted order number,
                // ignoring case.
                finalList = ListItems.Where(order => (DataFormatter.FormatOrderNumber(order.OrderNumber))
                                                     .Contains(stringOrderNumber, StringComparison.CurrentCultureIgnoreCase))
                                                     .ToList();
            }

            return finalList;
        }

        protected override IPaginatedResponse<Order> GetLocalPage(int pageNumber, string[] primaryKeys)
        {
            return OrderDataAccess.Select(pageNumber, primaryKeys);
        }

        protected override async Task GetTimsPage(int? pageNumber, int? pageSize)
        {
            // Only asks the manager to fetch the page; no orders are returned here.
            await OrdersManager.RetrieveOpenOrders(new OpenOrdersRequest(CurrentCustomer.Instance.CustomerId,
                                                                    pageNumber, pageSize)).ConfigureAwait(false);
        }

        protected override async void ItemSelectedAction()
        {
            // Ignores taps during a refresh or while the lock for this action is held.
            if (IsRefreshing || !ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                return;
            }

            if (SelectedViewModel.Order.IsPartialOrder)
            {
                UserDialogs.ShowLoading("Refreshing order " + SelectedViewModel.Order.FormattedOrderNumber + "...");
                Result<Order> result = await OrdersManager.RetrieveOrder(SelectedViewModel.OrderId, SelectedViewModel.CustomerId);
                UserDialogs.HideLoading();

                // The base helpers handle authorization and other failures; in that case the
                // action lock is released so the item can be tapped again.
                if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward)
                && !TryHandleFailure(result, "Order Refresh Failure"))
                {
                    CurrentOrder.Instance = result.Value;
                    NavigateForward(DestinationMappings.OpenOrderDetailsPage, result.Value);
                }
                else
                {
                    ActionLockCoordinator.UnlockAction(BuildActionUri(nameof(ItemSelectedAction)));
                }
            }
            else
            {
                CurrentOrder.Instance = SelectedViewModel.Order;
                NavigateForward(DestinationMappings.OpenOrderDetailsPage, SelectedViewModel.Order);
            }

            // Clears the selection so the same item can be chosen again; for partial orders this
            // runs only after the awaited fetch.
            SelectedViewModel.IsSelected = false;
            SelectedViewModel = null;
        }

        protected override void SortFinalizedListItems()
        {
            FinalizedListItems.Sort((thisObj, objToCompareTo) =>
            {
                // The arguments are swapped to sort descending: newest order date first, undated
                // orders last as DateTime.MinValue, and ties go to the higher order number first.
                int result = (objToCompareTo.OrderDate ?? DateTime.MinValue).CompareTo(thisObj.OrderDate ?? DateTime.MinValue);
                if (result == 0)
                {
                    result = objToCompareTo.OrderNumber.CompareTo(thisObj.OrderNumber);
                }
                return result;
            });
        }

        #endregion
    }
}
