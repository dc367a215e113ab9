/*
 * Drives a quick-order search page: the user types or scans a customer code, customer name, order
 * number or cylinder tag, and the page asks the orders manager for matches and then starts or
 * edits an order for the chosen result. Initialize reads the stored search-type setting into four
 * option flags and builds the placeholder text, and each option setter writes the flags back to
 * local settings. Search sends the text to the server, and _HandleFrountCounterResponse caches the
 * returned customers and fills the list with three kinds of row: a cylinder-tag group, one
 * matching order, and matched customers each followed by their orders. Tapping a row sets
 * CurrentCustomer, may show a continuation warning, then _ContinueProcessingOrder builds or copies
 * an order into CurrentOrder and _Navigate opens the order page.
 */
using IxreVio.MobileCore.BusinesLogic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Location;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    public class QuickOrderPageViewModel : BaseListPageHelperViewModel<OrderSearchViewModel, ViewModelHelper>
    {
        #region Fields

        /// <summary>
        /// Each service below is reached only through the matching protected property, which reads
        /// the wrapper's Value.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new LazyDependency<ICustomerDataAccess>();
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
        private readonly LazyDependency<ILocationManager> mLocationManager = new LazyDependency<ILocationManager>();
        private readonly LazyDependency<IOrdersManager> mOrdersManager = new LazyDependency<IOrdersManager>();

        /// <summary>
        /// Created on first read of ScanCommand and reused afterwards, so its Name gives a stable
        /// key for the action lock.
        /// </summary>
        private TimsRelayCommand mScanCommand;
        /// <summary>
        /// Set only by _SetSearchBarPlaceholderText; the property change is raised separately,
        /// either at once or deferred through mRaiseSearchBarPlaceholderText.
        /// </summary>
        private string mSearchBarPlaceholderText;
        private bool mSearchByCustomerCode;
        private bool mSearchByCustomerCodeAndName;
        private bool mSearchByOrderNumber;
        private bool mSearchByTagID;
        /// <summary>
        /// True when the options changed while filter text was present, so the placeholder change
        /// is raised later, once the filter is cleared.
        /// </summary>
        private bool mRaiseSearchBarPlaceholderText;
        /// <summary>
        /// Null until _SetSearchBarPlaceholderText first runs; it is passed to the scanning page
        /// and joined into the no-results message, so Initialize must run before either.
        /// </summary>
        private List<string> mSearchTypes;

        // It's a pain to look these up in the resource file
        private const string CUSTOMERS = "customers";
        /// <summary>
        /// Lower-case words joined into the placeholder and the no-results message.
        /// </summary>
        private const string CYLINDERS = "cylinders";
        private const string ORDERS = "orders";

        #endregion Fields

        #region Properties

        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        protected ICustomerDataAccess CustomerDataAccess => mCustomerDataAccess.Value;

        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        protected ILocationManager LocationManager => mLocationManager.Value;

        protected IOrdersManager OrdersManager => mOrdersManager.Value;

        /// <summary>
        /// The on-screen scan action is offered only when the device is not set to use a Bluetooth
        /// scanner.
        /// </summary>
        public bool CanScan => !ViewModelHelper.LocalSettings.UseBluetoothScanner;

        /// <summary>
        /// When the filter is cleared after a deferred option change, the held-back placeholder
        /// change is raised once and the flag reset, before the base stores the new text.
        /// </summary>
        public override string FilterText
        {
            get => base.FilterText;
            set
            {
                if (string.IsNullOrEmpty(value) && mRaiseSearchBarPlaceholderText)
                {
                    mRaiseSearchBarPlaceholderText = false;
                    RaisePropertyChanged(() => SearchBarPlaceholderText);
                }
                base.FilterText = value;
            }
        }

        public bool IsAcmConfigured { get; set; }

        /// <summary>
        /// Takes the action lock before doing anything; if no search option is on, the dialog from
        /// _CanSearch shows and the lock is released so the command can be used again. On the
        /// navigate path this code keeps the lock held.
        /// </summary>
        public TimsRelayCommand ScanCommand
            => mScanCommand ?? (mScanCommand = new TimsRelayCommand(() =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mScanCommand.Name)))
                {
                    if (_CanSearch())
                    {
                        // The scanning page receives the current search-type words so it can
                        // describe what the scan will look for.
                        NavigateForward(DestinationMappings.GeneralScanningPage, new GeneralScanningModel
                        {
                            IsQuickOrder = true,
                            QuickOrderSearchTypes = mSearchTypes
                        });
                    }
                    else
                    {
                        ActionLockCoordinator.UnlockAction(BuildActionUri(mScanCommand.Name));
                    }
                }
            }));

        public override string SearchBarPlaceholderText => mSearchBarPlaceholderText;

        /// <summary>
        /// Each option setter writes its field and then calls _SetSearchType, which saves all four
        /// options to local settings and refreshes the placeholder text.
        /// </summary>
        public bool SearchByCustomerCode
        {
            get => mSearchByCustomerCode;
            set
            {
                mSearchByCustomerCode = value;
                _SetSearchType();
            }
        }

        public bool SearchByCustomerCodeAndName
        {
            get => mSearchByCustomerCodeAndName;
            set
            {
                mSearchByCustomerCodeAndName = value;
                _SetSearchType();
            }
        }

        public bool SearchByOrderNumber
        {
            get => mSearchByOrderNumber;
            set
            {
                mSearchByOrderNumber = value;
                _SetSearchType();
            }
        }

        public bool SearchByTagID
        {
            get => mSearchByTagID;
            set
            {
                mSearchByTagID = value;
                _SetSearchType();
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Must run before the page is used: it sets the title, the ACM flag and the option fields
        /// that the placeholder, search and scan paths read.
        /// </summary>
        public void Initialize()
        {
            PageTitle = StringConstants.QuickOrder;

            IsAcmConfigured = StaticConfiguration.Application.IsAcmConfigured;

            // Finalizes the list while it is still empty so the page starts with no rows.
            FinalizeListItems();

            // set search options
            if (ViewModelHelper.LocalSettings.FrontCounterSearchType == FrontCounterSearchType.All)
            {
                // The option fields are written directly rather than through the properties, so
                // _SetSearchType does not run and the stored setting is not rewritten during
                // setup.
                mSearchByCustomerCode = true;
                mSearchByCustomerCodeAndName = true;
                mSearchByOrderNumber = true;

                // The tag option is switched on only when ACM is configured; otherwise
                // mSearchByTagID keeps its current value, false for a new instance.
                if (IsAcmConfigured)
                {
                    mSearchByTagID = true;
                }
            }
            else
            {
                // Each option is on when its bit is set in the stored flags, e.g. a stored
                // CustomerCode plus Order sets the code and order options and leaves the name
                // option off.
                mSearchByCustomerCode = ViewModelHelper.LocalSettings.FrontCounterSearchType.HasFlag(FrontCounterSearchType.CustomerCode);
                mSearchByCustomerCodeAndName = ViewModelHelper.LocalSettings.FrontCounterSearchType.HasFlag(FrontCounterSearchType.CustomerName);
                mSearchByOrderNumber = ViewModelHelper.LocalSettings.FrontCounterSearchType.HasFlag(FrontCounterSearchType.Order);

                if (IsAcmConfigured)
                {
                    mSearchByTagID = ViewModelHelper.LocalSettings.FrontCounterSearchType.HasFlag(FrontCounterSearchType.TagId);
                }
            }

            _SetSearchBarPlaceholderText();
        }

        /// <summary>
        /// Called when the page is shown again with data; a front-counter result coming back from
        /// another page reloads the list from it without a new server call.
        /// </summary>
        public override void Refresh(object data)
        {
            base.Refresh(data);

            // The search text is restored first so the list and the customer matching in
            // _HandleFrountCounterResponse use the same text that produced this result.
            if (data is Result<FrontCounterResponse> returnedData)
            {
                // It's possible for data to redirect back to this page. When that happens, refresh with the old returned data
                FilterText = returnedData.Value.SearchText;
                _HandleFrountCounterResponse(returnedData, FilterText);
            }
        }

        /// <summary>
        /// Searches only when the text reaches the minimum length for the default search type and
        /// at least one option is on; a short query shows a dialog and nothing is cleared.
        /// </summary>
        public override async Task Search()
        {
            if (FilterText.Length >= CoreConstants.AllowedSearchLength(SearchType.Default))
            {
                if (_CanSearch())
                {
                    // The old rows are cleared and the empty list finalized before the await so
                    // stale results are gone while the loading indicator shows.
                    ListItems.Clear();
                    FinalizeListItems();
                    UserDialogs.ShowLoading(StringConstants.Searching);

                    // The request carries the stored flags rather than the four fields, so the
                    // server sees whatever _SetSearchType last saved.
                    Result<FrontCounterResponse> retrieveOrdersResult = await OrdersManager.RetrieveFrontCounterOrders(new FrontCounterRequest
                    {
                        SearchText = FilterText,
                        FrontCounterSearchType = ViewModelHelper.LocalSettings.FrontCounterSearchType
                    });
                    // The loading indicator opened above is closed inside this call, after the
                    // list is rebuilt.
                    _HandleFrountCounterResponse(retrieveOrdersResult, FilterText);
                }
            }
            else
            {
                DialogManager.Show(DialogMessageBuilder.BuildSearchQueryTooShortMessage(SearchType.Default));
            }
        }

        /// <summary>
        /// Filters the server rows locally as the user keeps typing; a row stays when its customer
        /// code, upper-case name or, for tag rows, the cylinder barcode contains the text, or when
        /// an existing order's number matches.
        /// </summary>
        protected override List<OrderSearchViewModel> GetFilteredListItems()
        {
            bool applyOrderSeqFiltering = false;
            // By default hyphens are removed and the remaining text is matched against the
            // formatted order number, e.g. "12-3" becomes "123".
            string stringOrderNumber = FilterText.Replace("-", string.Empty);
            string stringSequenceNumber = string.Empty;

            // Order-and-sequence matching is tried only for text longer than an order number or
            // containing a hyphen, and never when the trimmed text ends in a hyphen, e.g. "12345-"
            // is still matched as the order number "12345".
            if (FilterText.Length > CoreConstants.OrderNumberLength || FilterText.Contains("-"))
            {
                if (!FilterText.Trim().EndsWith("-") && FilterText.TryParseStringToOrderNumber(out long orderNumber, out int sequence))
                {
                    // After a successful parse, e.g. into order 12345 and sequence 2, a row must
                    // contain "12345" in its formatted order number and "2" in its formatted
                    // sequence number.
                    applyOrderSeqFiltering = true;
                    stringOrderNumber = orderNumber.ToString();
                    stringSequenceNumber = sequence.ToString();
                }
            }

            return ListItems.Where(order => order.CustomerCode.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) ||
                                            order.FormattedNameUpper.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) ||
                                            (order.SortMatchType == FrontCounterSortMatchType.TagId && order.Cylinder.Barcode.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)) ||
                                            (!order.IsNewOrder &&
                                             _OrderFilter(order.Order, applyOrderSeqFiltering, stringOrderNumber, stringSequenceNumber))).ToList();
        }

        /// <summary>
        /// Rows report whether they can be tapped; a tappable row is processed only when the action
        /// lock can be taken, and if the lock is busy nothing happens and the selection stays.
        /// </summary>
        protected override void ItemSelectedAction()
        {
            bool canBeTapped = SelectedViewModel.CanBeTappedState == (int)HandheldCanByTappedState.Yes;

            if (canBeTapped && ActionLockCoordinator.CanActionExecute(BuildActionUri()))
            {
                _ProcessOrder();
            }
            else if (!canBeTapped)
            {
                // Deselect since a dialog is displayed then got back to list
                SelectedViewModel.IsSelected = false;
                // A row that cannot be tapped is deselected at once so it can be tapped again
                // after its dialog closes.
                SelectedViewModel = null;
            }
        }

        protected override void PostFinalizationProcessing()
        {
            /*
             * Only show the customer name on the first of the grouping. We want them all in a grouping so if there is an old order for the customer with a new cylinder
             * The old order shows up under a heading that says no orders.
             *
             * Order them so that we can also check if customer was last in teh previous grouping.
             */

            string previousCustomerCode = string.Empty;
            // The items are walked in customer-code order only to set the flags; e.g. codes A, A,
            // B give the first A true, the second A false and B true.
            foreach (OrderSearchViewModel finalizedListItem in FinalizedListItems.OrderBy(vm => vm.CustomerCode))
            {
                // A row starts a group when it is the first item or its code differs from the one
                // before, compared after null-trimming and ignoring case.
                finalizedListItem.IsFirstInGrouping = string.IsNullOrEmpty(previousCustomerCode) ||
                    !previousCustomerCode.StringsNullTrimMatchIgnoreCase(finalizedListItem.CustomerCode);

                previousCustomerCode = finalizedListItem.CustomerCode;
            }

            // The base processing runs after the grouping flags are set.
            base.PostFinalizationProcessing();
        }

        /// <summary>
        /// Returns true when any of the four options is on; otherwise shows a dialog asking for one
        /// and returns false.
        /// </summary>
        private bool _CanSearch()
        {
            bool canSearch = mSearchByCustomerCode || mSearchByCustomerCodeAndName || mSearchByTagID || mSearchByOrderNumber;

            if (!canSearch)
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = "Search Options",
                    Message = "You must pick one or more search options",
                    ButtonAcceptText = "OK"
                });
            }

            return canSearch;
        }

        /// <summary>
        /// Works on SelectedViewModel, so it must run before _Navigate clears the selection; the
        /// match type of the tapped row decides whether an existing order is edited or a new one is
        /// created.
        /// </summary>
        private async Task _ContinueProcessingOrder()
        {
            /*
             * When an order is merged, it contains other orders in OrderLines. The merged order does not contain all the information about those orders
             * We need to retrieve them separately to get the correct order number, driver, etc
             *
             * Retrieve the order if they selected a merged order
             */

            Order selectedOrder = null;
            // If the fetch fails, selectedOrder stays null and the branches below fall back to the
            // order held by the row.
            if (SelectedViewModel.Order?.IsPartialOrder == true)
            {
                UserDialogs.ShowLoading("Retrieving order...");

                var retrieveOrderResult = await OrdersManager.RetrieveOrder(SelectedViewModel.Order.OrderId, SelectedViewModel.Order.CustomerId);

                if (retrieveOrderResult.Success)
                {
                    selectedOrder = retrieveOrderResult.Value;
                }

                UserDialogs.HideLoading();
            }

            // An order row is always opened in edit mode on a copy, so changes on the order page
            // do not alter the row in the list.
            if (SelectedViewModel.SortMatchType == FrontCounterSortMatchType.Order)
            {
                CurrentOrder.Instance = (selectedOrder ?? SelectedViewModel.Order).Copy();

                _Navigate(true);
            }
            else if (SelectedViewModel.SortMatchType == FrontCounterSortMatchType.Customer)
            {
                // A customer row with no order starts a new quick order, with header fields filled
                // from the customer and a warehouse-transfer flag when the customer is a warehouse
                // customer; it opens in create mode.
                if (SelectedViewModel.Order == null)
                {
                    var newOrder = new Order
                    {
                        Customer = CurrentCustomer.Instance,
                        IsWarehouseTransfer = CurrentCustomer.Instance.IsWarehouseCustomer(),
                        MobileOrderMode = MobileOrderMode.QuickOrder
                    };
                    OrdersManager.OrderHeaderFill(newOrder, CurrentCustomer.Instance);
                    CurrentOrder.Instance = newOrder;

                    _Navigate(false);
                }
                else
                {
                    CurrentOrder.Instance = (selectedOrder ?? SelectedViewModel.Order).Copy();
                    _Navigate(true);
                }
            }
            else if (SelectedViewModel.SortMatchType == FrontCounterSortMatchType.TagId)
            {
                // A tag row with no order means only the cylinder was found, so a new order is
                // built to record the cylinder's return.
                bool showAcmTracking = SelectedViewModel.Order == null;

                // A new order is built, or the row's order copied, when there is no order or the
                // order does not yet hold the tagged item; otherwise the copied order is opened as
                // it stands.
                if (showAcmTracking || !SelectedViewModel.OrderHasItemForTagId)
                {
                    // A copied order keeps its header and lines, so OrderHeaderFill is called only
                    // for the newly built order.
                    Order newOrder = showAcmTracking ? new Order { Customer = CurrentCustomer.Instance } : (selectedOrder ?? SelectedViewModel.Order).Copy();

                    newOrder.MobileOrderMode = MobileOrderMode.QuickOrder;
                    newOrder.IsWarehouseTransfer = CurrentCustomer.Instance.IsWarehouseCustomer();

                    if (showAcmTracking)
                    {
                        OrdersManager.OrderHeaderFill(newOrder, CurrentCustomer.Instance);
                    }

                    CurrentOrder.Instance = newOrder;

                    // Get the item
                    UserDialogs.ShowLoading("Retrieving items...");
                    // The cylinder's item at the default location; the line is only added if the
                    // result reports success with at least one item.
                    Result<List<Inventory>> retrieveResult = await InventoryManager.RetrieveExactInventory(new ExactInventoryRequest
                    {
                        CustomerId = CurrentCustomer.Instance.CustomerId,
                        Items = new[]
                        {
                            new ExactInventoryItemRequest
                            {
                                // The session default location is used when set; otherwise the
                                // customer's default location from the accounts manager.
                                Location = (ViewModelHelper.LocalSettings.SessionDefaultLocation ?? AccountsManager.RetrieveCustomersDefaultLocation(CurrentCustomer.Instance)).LocationCode,
                                Part = SelectedViewModel.Cylinder.Part,
                                Supplier = SelectedViewModel.Cylinder.Supplier,
                                Quantity = 1
                            }
                        }
                    });
                    UserDialogs.HideLoading();

                    // A failed or empty result adds no line, but the order is still stored and the
                    // page still navigates.
                    if (retrieveResult.Success && retrieveResult.Value?.Any() == true)
                    {
                        // We should only be getting one item back
                        foreach (OrderLine line in retrieveResult.Value.Select(ModelTranslator.TranslateInventoryItemToOrderLine))
                        {
                            // The line records a single cylinder coming back: nothing shipped, one
                            // returned, zero quantity ordered, and ACM tracking on.
                            line.IsWarehouseTransfer = newOrder.IsWarehouseTransfer;
                            line.CylindersShipped = 0;
                            line.CylindersReturned = 1;
                            line.QuantityOrdered = 0M;
                            line.IsCylinderAcmTracked = true;
                            line.MobileOrderMode = MobileOrderMode.QuickOrder;

                            // The returned cylinder's tag details are attached as the line's only
                            // serial, marked as a return of an existing tag that is not to be
                            // updated.
                            var gasSerialNumber = new OrderLineGasSerialNumber
                            {
                                Volume = SelectedViewModel.Cylinder.CylinderVolume,
                                DeliveryTime = DateTime.Now,
                                GasSerialNumber = SelectedViewModel.Cylinder.Barcode,
                                LotNumber = SelectedViewModel.Cylinder.GasLotNumber,
                                ManufacturerCode = SelectedViewModel.Cylinder.ManufacturerCode,
                                ManufacturerSerialNumber = SelectedViewModel.Cylinder.ManufacturerSerialNumber,
                                ShipOrReturnItem = ShipOrReturn.Return,
                                TaggedType = TaggedType.Outlet,
                                StateType = ObjectStateType.ExistingTagDoNotUpdate,
                            };

                            line.GasSerialNumbers = new List<OrderLineGasSerialNumber>
                            {
                                gasSerialNumber
                            };

                            CurrentOrder.Instance.OrderLines.Add(line);
                        }
                    }

                    // Started without waiting, so navigation does not wait for the location
                    // lookup.
                    _RetrieveCylinderGeocoordinates();

                    // A newly built order opens in create mode, a copied existing order in edit
                    // mode.
                    _Navigate(!showAcmTracking);
                }
                else
                {
                    CurrentOrder.Instance = (selectedOrder ?? SelectedViewModel.Order).Copy();

                    _RetrieveCylinderGeocoordinates();
                    _Navigate(true);
                }
            }
        }

        /// <summary>
        /// Rebuilds ListItems from a server result in three groups, tag match, order match and
        /// customer match, each used only when the response's MatchType has its flag; the same
        /// method serves fresh searches and data returned through Refresh.
        /// </summary>
        private void _HandleFrountCounterResponse(Result<FrontCounterResponse> retrieveOrdersResult, string searchText)
        {
            // When the authorization failure helper reports that it handled the error code, the
            // list is left as it is.
            if (!TryHandleAuthorizationFailure(retrieveOrdersResult.ErrorCode, NavigateForward))
            {
                ListItems.Clear();

                // A failed call or one with no customers skips every group and shows the server's
                // message, or the generic no-results text when that is null.
                if (retrieveOrdersResult.Success && retrieveOrdersResult.Value?.Customers?.Any() == true)
                {
                    /*
                     * The server will give us all the customers and orders that we will need to display for offline mode. This will also
                     * populate the local database, adding new and updating existing while flagging them all as isMyCustomer = true.
                     *
                     * Cylinders with Orders > Customers > Cylinders by tag order
                     */

                    bool sendNoFoundMessage = true;

                    // Cache the current persisted customers
                    List<Customer> cachedCustomers = CustomerDataAccess.SelectMyCustomers().ToList();

                    // Create the new customer data
                    CustomerDataAccess.DeleteAll();
                    // The stored customers are read before DeleteAll because the delete would
                    // otherwise lose them; only customers not already cached are appended. For
                    // known ones the response object is flagged IsMyCustomer, while the cached
                    // entry stays in the list that is saved.
                    foreach (Customer customer in retrieveOrdersResult.Value.Customers)
                    {
                        if (cachedCustomers.FirstOrDefault(cust => cust.CustomerId == customer.CustomerId) == null)
                        {
                            // This customer hasn't been seen by the device prior to this request, so it can be added
                            cachedCustomers.Add(customer);
                        }
                        else
                        {
                            // We already know this customer, so we just need to change it to "my" customer
                            customer.IsMyCustomer = true;
                        }
                    }

                    // Update the persisted customers
                    CustomerDataAccess.Save(cachedCustomers);

                    // A missing order list is treated as empty so the filters below can run.
                    var orders = retrieveOrdersResult.Value.Orders ?? new List<Order>();
                    // This reads the static configuration directly rather than the IsAcmConfigured
                    // property set in Initialize.
                    if (StaticConfiguration.Application.IsAcmConfigured)
                    {
                        var cylinder = retrieveOrdersResult.Value.Cylinder;

                        // The cylinder group needs a lost-and-found cylinder or one tied to a
                        // customer code, and the response must also carry the tag match flag and
                        // the cylinder's customer.
                        if (cylinder != null && (cylinder.CylinderStatus == CylinderStatusType.Lost || !string.IsNullOrWhiteSpace(cylinder.CustomerCode)))
                        {
                            // Find the customer
                            var customer = retrieveOrdersResult.Value.Customers.FirstOrDefault(cust => cust.CustomerCode.StringsNullTrimMatchIgnoreCase(cylinder.CustomerCode));

                            // The tag group is built only when the response flags a tag match and
                            // a returned customer's code matches the cylinder's code after
                            // null-trimming and ignoring case.
                            if (customer != null && retrieveOrdersResult.Value.MatchType.HasFlag(FrontCounterMatchType.TagId))
                            {
                                sendNoFoundMessage = false;

                                // Find the order for this cylinder just in case
                                var orderWithTagId = orders.FirstOrDefault(order =>
                                                                               order.CustomerCode.Matches(customer.CustomerCode) &&
                                                                               order.OrderLines.HasData() &&
                                                                               order.OrderLines.Any(line => line.GasSerialNumbers.HasData() &&
                                                                                                            line.GasSerialNumbers.Any(serial =>
                                                                                                                                          serial.GasSerialNumber
                                                                                                                                              .EndsWith(searchText, StringComparison.CurrentCultureIgnoreCase))));

                                // When no serial matches, the order number reported for the
                                // cylinder is used to pick the order instead.
                                if (orderWithTagId == null && retrieveOrdersResult.Value.CylinderOrderNumber != null)
                                {
                                    orderWithTagId = orders.FirstOrDefault(order => order.OrderNumber == retrieveOrdersResult.Value.CylinderOrderNumber.Value);
                                }

                                // Tag rows are numbered from 0: the cylinder row, then the order
                                // holding the tag if any, then the customer's remaining orders.
                                int sortingIndex = 0;
                                ListItems.Add(new OrderSearchViewModel(customer, cylinder, FrontCounterSortMatchType.TagId)
                                {
                                    SortingIndex = sortingIndex,
                                    ListItemTappedCommand = ListItemTappedCommand
                                });

                                sortingIndex++;

                                if (orderWithTagId != null)
                                {
                                    // For enhanced filtering
                                    OrdersManager.InitializeDownloadedOrders(new List<Order> { orderWithTagId }, customer);

                                    ListItems.Add(new OrderSearchViewModel(customer, orderWithTagId, cylinder, FrontCounterSortMatchType.TagId)
                                    {
                                        SortingIndex = sortingIndex,
                                        ListItemTappedCommand = ListItemTappedCommand,
                                        Description = $"This {orderWithTagId.ToSpecificType()} contains the tag ID",
                                        OrderHasItemForTagId = true
                                    });

                                    sortingIndex++;
                                }

                                // This list still holds orderWithTagId; the loop below skips it by
                                // order number so it is not shown twice.
                                var unchangedOrders = orders.Where(order => order.CustomerCode.Matches(customer.CustomerCode)).ToList();
                                OrdersManager.InitializeDownloadedOrders(unchangedOrders, customer);

                                bool firstOrder = true;

                                // Add the orders
                                foreach (Order order in unchangedOrders
                                    .Where(ord => orderWithTagId == null || ord.OrderNumber != orderWithTagId.OrderNumber)
                                    .OrderByDescending(ord => ord.OrderDate).ThenByDescending(ord => ord.OrderNumber))
                                {
                                    // Add the cylinder
                                    var cylinderLine = order
                                        .OrderLines
                                        .FirstOrDefault(line => line.Supplier.Matches(cylinder.Supplier) && line.Part.Matches(cylinder.Part) && !line.IsCustomerOwned);

                                    if (cylinderLine != null)
                                    {
                                        // A line with no serial list gets an empty one so the
                                        // returned cylinder can be added.
                                        if (cylinderLine.GasSerialNumbers == null)
                                        {
                                            cylinderLine.GasSerialNumbers = new List<OrderLineGasSerialNumber>();
                                        }

                                        // These changes are made on the downloaded order itself,
                                        // so the row built below already carries the cylinder as
                                        // one more return on that line.
                                        cylinderLine.GasSerialNumbers.Add(new OrderLineGasSerialNumber
                                        {
                                            Volume = cylinder.CylinderVolume,
                                            DeliveryTime = DateTime.Now,
                                            GasSerialNumber = cylinder.Barcode,
                                            LotNumber = cylinder.GasLotNumber,
                                            ManufacturerCode = cylinder.ManufacturerCode,
                                            ManufacturerSerialNumber = cylinder.ManufacturerSerialNumber,
                                            ShipOrReturnItem = ShipOrReturn.Return,
                                            StateType = ObjectStateType.ExistingTagDoNotUpdate,
                                            TaggedType = TaggedType.Outlet
                                        });

                                        cylinderLine.CylindersReturned += 1;
                                        cylinderLine.IsCylinderAcmTracked = true;
                                        cylinderLine.MobileOrderMode = MobileOrderMode.QuickOrder;
                                    }

                                    // Only the first remaining order is marked first for the item,
                                    // and the row records whether a cylinder line was found and
                                    // updated.
                                    ListItems.Add(new OrderSearchViewModel(customer, order, cylinder, FrontCounterSortMatchType.TagId)
                                    {
                                        SortingIndex = sortingIndex,
                                        ListItemTappedCommand = ListItemTappedCommand,
                                        IsFirstOrderForItem = firstOrder,
                                        OrderHasItemForTagId = cylinderLine != null
                                    });

                                    sortingIndex++;
                                    firstOrder = false;
                                }
                            }
                        }
                    }

                    // For an order match only the first order is used, and it is shown only when a
                    // returned customer has its code or id.
                    if (retrieveOrdersResult.Value.MatchType.HasFlag(FrontCounterMatchType.Order))
                    {
                        var matchingOrder = orders.FirstOrDefault();

                        if (matchingOrder != null)
                        {
                            // Find the customer for the order
                            Customer customer = retrieveOrdersResult.Value.Customers.FirstOrDefault(cust =>
                                                                                                        cust.CustomerCode.StringsNullTrimMatchIgnoreCase(matchingOrder
                                                                                                                                                             .CustomerCode) ||
                                                                                                        cust.CustomerId == matchingOrder.CustomerId);

                            if (customer != null)
                            {
                                sendNoFoundMessage = false;
                                OrdersManager.InitializeDownloadedOrders(new List<Order> { matchingOrder }, customer);
                                // The order row always uses sorting index 1, whatever the tag
                                // group used.
                                ListItems.Add(new OrderSearchViewModel(customer, matchingOrder, FrontCounterSortMatchType.Order)
                                {
                                    SortingIndex = 1,
                                    ListItemTappedCommand = ListItemTappedCommand
                                });
                            }
                        }
                    }

                    // A customer is listed when its code equals the formatted search text or its
                    // first or last name starts with the text, ignoring case; e.g. "smi" matches
                    // last name "Smith".
                    if (retrieveOrdersResult.Value.MatchType.HasFlag(FrontCounterMatchType.Customer))
                    {
                        List<Customer> matchedCustomers = retrieveOrdersResult.Value.Customers
                                                                              .Where(cust => cust.CustomerCode.Matches(DataFormatter.FormatCustomerCode(FilterText))
                                                                                          || cust.FirstName.NullTrim().StartsWith(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                                                                          || cust.LastName.NullTrim().StartsWith(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();

                        // Customer rows are numbered from 0 again, each customer followed by its
                        // orders, so indexes run across the whole customer group.
                        int sortingIndex = 0;
                        foreach (Customer matchCustomer in matchedCustomers)
                        {
                            sendNoFoundMessage = false;

                            ListItems.Add(new OrderSearchViewModel(matchCustomer, FrontCounterSortMatchType.Customer)
                            {
                                SortingIndex = sortingIndex,
                                ListItemTappedCommand = ListItemTappedCommand
                            });

                            sortingIndex++;

                            // This is an enhanced search. Get the customer's last orders and display them under the customer in case they are referencing an old order
                            List<Order> unchangedOrders = orders.Where(cust => cust.CustomerId == matchCustomer.CustomerId ||
                                                                               cust.CustomerCode.Matches(matchCustomer.CustomerCode)).ToList();

                            OrdersManager.InitializeDownloadedOrders(unchangedOrders, matchCustomer);
                            foreach (Order order in unchangedOrders.OrderByDescending(ord => ord.OrderDate).ThenByDescending(ord => ord.OrderNumber))
                            {
                                ListItems.Add(new OrderSearchViewModel(matchCustomer, order, FrontCounterSortMatchType.Customer)
                                {
                                    SortingIndex = sortingIndex,
                                    ListItemTappedCommand = ListItemTappedCommand
                                });

                                sortingIndex++;
                            }
                        }
                    }

                    // Shown when groups ran but added no rows, e.g. a tag match whose cylinder
                    // customer is not in the response.
                    if (sendNoFoundMessage)
                    {
                        _ShowNoResultsMessage();
                    }
                }
                else
                {
                    _ShowNoResultsMessage(retrieveOrdersResult.Message);
                }

                // The list is finalized and the loading indicator closed on every path that
                // reaches here, success or failure.
                FinalizeListItems();
                UserDialogs.HideLoading();
            }
        }

        /// <summary>
        /// Stores the transfer location for warehouse transfers and clears it otherwise, deselects
        /// the row, resets line flags and opens the order page; edit mode is chosen by the caller.
        /// </summary>
        private void _Navigate(bool isEditMode)
        {
            if (CurrentOrder.Instance.IsWarehouseTransfer)
            {
                CurrentTransferLocation.Instance = SelectedViewModel.TransferLocation;
            }
            else
            {
                CurrentTransferLocation.Instance = null;
            }

            // Clearing the selection here means SelectedViewModel must not be read after this
            // call.
            SelectedViewModel.IsSelected = false;
            SelectedViewModel = null;

            foreach (OrderLine line in CurrentOrder.Instance.OrderLines)
            {
                line.IsQuote = CurrentOrder.Instance.IsQuote;
                line.IsWarehouseTransfer = CurrentOrder.Instance.IsWarehouseTransfer;
                // A line is ACM-tracked only when ACM is configured, the customer uses advanced
                // cylinder tracking and the line requires a tag id; this also replaces the true
                // value set on lines built for a scanned tag.
                line.IsCylinderAcmTracked = StaticConfiguration.Application.IsAcmConfigured &&
                                            CurrentCustomer.Instance.CylinderTrackingMethod == CylinderTrackingMethod.AdvancedCylinderTracking &&
                                            line.IsTagIdRequired;

                if (line.GasSerialNumbers.HasData())
                {
                    foreach (OrderLineGasSerialNumber serial in line.GasSerialNumbers)
                    {
                        // Serials loaded with the order are marked as needing no acknowledgement.
                        serial.RequiresAcknowledgement = false;
                    }
                }
            }

            CurrentOrder.Instance.MobileOrderMode = MobileOrderMode.QuickOrder;

            NavigateForward(DestinationMappings.OrderPage, new OrderPageModel { IsEditMode = isEditMode });
        }

        /// <summary>
        /// Determines if an order matches the products in the filter
        /// </summary>
        /// <param name="order"> The order to check </param>
        /// <param name="applyOrderSeqFiltering"> Only is true if the search string could be an order sequence number </param>
        /// <param name="orderNumber"> The possible order number from the filter </param>
        /// <param name="sequenceNumber"> The possible sequence number from the filter </param>
        /// <returns></returns>
        private bool _OrderFilter(Order order, bool applyOrderSeqFiltering, string orderNumber, string sequenceNumber)
        {
            if (!applyOrderSeqFiltering)
            {
                return DataFormatter.FormatOrderNumber(order.OrderNumber).Contains(orderNumber, StringComparison.CurrentCultureIgnoreCase);
            }

            return DataFormatter.FormatOrderNumber(order.OrderNumber).Contains(orderNumber, StringComparison.CurrentCultureIgnoreCase) &&
                   DataFormatter.FormatSequenceNumber(order.SequenceNumber).Contains(sequenceNumber, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Sets CurrentCustomer from the tapped row before anything else, since the continuation
        /// check and _ContinueProcessingOrder both read it; order rows take the customer from their
        /// order.
        /// </summary>
        private void _ProcessOrder()
        {
            switch (SelectedViewModel.SortMatchType)
            {
                case FrontCounterSortMatchType.TagId:
                    CurrentCustomer.Instance = SelectedViewModel.Customer;
                    break;
                case FrontCounterSortMatchType.Order:
                    CurrentCustomer.Instance = SelectedViewModel.Order.Customer;
                    break;
                case FrontCounterSortMatchType.Customer:
                    CurrentCustomer.Instance = SelectedViewModel.Customer;
                    break;
            }

            // Make sure we display continuation message if the customer is locked and it is past the rebill time
            Action continueProcessing = () =>
            {
                // Can't do this asynchronously
                _ContinueProcessingOrder().ConfigureAwait(false);
            };

            // Passed to the warning for the decline path: deselects the row and releases the
            // item-selection lock.
            Action noSelect = () =>
            {
                SelectedViewModel.IsSelected = false;
                SelectedViewModel = null;
                ActionLockCoordinator.UnlockAction(BuildActionUri(nameof(ItemSelectedAction)));
            };

            // When no warning is shown, processing continues at once without awaiting; when it is
            // shown, one of the two actions above decides what happens.
            if (!AccountsManager.ContinuationWarningDisplayed(CurrentCustomer.Instance, continueProcessing, noSelect))
            {
                // Can't do this asynchronously
                _ContinueProcessingOrder().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Call in the background to retrieve the geodata on the cylinder
        /// </summary>
        private async void _RetrieveCylinderGeocoordinates()
        {
            // Starts the lookup on a background task and returns without waiting for it.
            Task.Run(async () => LocationManager.RetrieveCylinderGeocoordinates()).ConfigureAwait(false);
        }

        /// <summary>
        /// Rebuilds mSearchTypes from the option fields and sets the placeholder; it does not raise
        /// the property change, which its callers do.
        /// </summary>
        private void _SetSearchBarPlaceholderText()
        {
            /*
             * The way the search page works, the only things displayed are customers and orders. So even if the user selects one or all three (their choice),
             * ultimately only those two entries will be in the list. So overly specific stuff like customer name, customer code, cylinder, order numbers, etc is overkill
             * when there are only three basic choices at the core. The search types used are: customers, orders, and cylinders with tagtracking*/

            mSearchTypes = new List<string>();

            // Either customer option adds "customers" only once, so the list holds at most three
            // words.
            // The options as set (a stored All turns every one on).
            if (mSearchByCustomerCode || mSearchByCustomerCodeAndName)
            {
                // Either customer option adds "customers" only once, so the list holds at most
                // three words.
                mSearchTypes.Add(CUSTOMERS);
            }

            if (mSearchByOrderNumber)
            {
                mSearchTypes.Add(ORDERS);
            }

            // To search against cylinders, the user must have acm tracking enabled
            if (IsAcmConfigured && mSearchByTagID)
            {
                mSearchTypes.Add(CYLINDERS);
            }

            if (mSearchTypes.Any())
            {
                // E.g. customer code and order options on give the words "customers" and "orders"
                // joined after "Filter and search ".
                mSearchBarPlaceholderText = "Filter and search " + mSearchTypes.CommaJoin();
            }
            else
            {
                // With no option on, the placeholder points the user to the fly-out, and search
                // and scan show the _CanSearch dialog.
                mSearchBarPlaceholderText = "Choose a search option on the fly-out";
            }
        }

        /// <summary>
        /// Called by every option setter: builds a flag value from the four fields, saves it to
        /// local settings, then refreshes the placeholder text and its change notification.
        /// </summary>
        private void _SetSearchType()
        {
            // Each option that is on has its flag ORed into this starting value before it is
            // saved.
            FrontCounterSearchType flags = FrontCounterSearchType.All;

            if (mSearchByCustomerCode)
            {
                flags |= FrontCounterSearchType.CustomerCode;
            }

            if (mSearchByCustomerCodeAndName)
            {
                flags |= FrontCounterSearchType.CustomerName;
            }

            if (mSearchByOrderNumber)
            {
                flags |= FrontCounterSearchType.Order;
            }

            if (mSearchByTagID)
            {
                flags |= FrontCounterSearchType.TagId;
            }

            // Search reads this stored value for its request, so an option change takes effect on
            // the next search.
            ViewModelHelper.LocalSettings.FrontCounterSearchType = flags;

            _SetSearchBarPlaceholderText();

            // Don't update the placeholder text (List Search) as it looks odd
            mRaiseSearchBarPlaceholderText = false;

            // With an empty filter the change is raised now; with filter text present it is
            // deferred until the FilterText setter sees the filter cleared.
            if (string.IsNullOrEmpty(FilterText))
            {
                RaisePropertyChanged(() => SearchBarPlaceholderText);
            }
            else
            {
                mRaiseSearchBarPlaceholderText = true;
            }
        }

        /// <summary>
        /// Closes the loading indicator and shows an OK alert; a server message wins, otherwise the
        /// text names the search words with "and" replaced by "or".
        /// </summary>
        private void _ShowNoResultsMessage(string message = null)
        {
            UserDialogs.HideLoading();
            SendOkAlertMessage("Search", message ?? "No " + mSearchTypes.CommaJoin().Replace("and", "or") + " found");
        }

        #endregion Methods
    }
}
