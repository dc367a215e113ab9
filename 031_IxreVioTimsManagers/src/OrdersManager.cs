/*
 * Manages orders by passing requests to the order service proxy and adjusting what comes back
 * before the client stores or shows it. Downloaded orders go through InitializeDownloadedOrders,
 * which sets the customer, line flags, inventory items and location descriptions; the retrieve and
 * convert paths then save the orders through the order data access. Create and update first stamp
 * any stored device coordinates onto gas serials, then call the server. Both then copy client-only
 * line flags onto the order the server returns, using _FixUpdatedCreatedOrder. Open order,
 * transfer and history refreshes update the customer's refresh flags and dates, save the customer,
 * and report the outcome through refresh messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.PurchaseOrder;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using IxreVio.MobileCore.Interfaces.RefreshData;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Location;
using IxreVio.MobileCore.Models.Pagination;
using IxreVio.MobileCore.Models.RefreshData;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.MobileCore.Models.ZebraPrinting;
using Newtonsoft.Json;

namespace IxreVio.Tims.Managers
{
    public class OrdersManager : BaseManager, IOrdersManager
    {
        #region IOrdersManager

        /// <summary>
        /// Passes the request straight to the service. When the response reports a locked order,
        /// its message is replaced with a fixed text so callers can show it as is. A null Value
        /// counts as not locked, through the ?? false.
        /// </summary>
        public async Task<Result<CancelOrderResponse>> CancelOrder(CancelOrderRequest cancelOrderRequest)
        {
            var result = await OrderServiceProxy.CancelOrder(cancelOrderRequest).ConfigureAwait(false);
            if (result.Value?.IsOrderLocked ?? false)
            {
                result.Message = "Order is currently locked";
            }
            return result;
        }

        /// <summary>
        /// Returns Success false unless the server converts the quote and sends back at least one
        /// order. The service message is copied across in every case, so a failure still carries
        /// the server's reason.
        /// </summary>
        public async Task<Result<Order>> ConvertQuoteToInvoice(Guid orderId, Customer customer)
        {
            var result = new Result<Order>
            {
                Success = false
            };
            var convertResult =
                await OrderServiceProxy.ConvertQuoteToInvoice(new QuoteToInvoiceRequest
                {
                    OrderId = orderId
                }).ConfigureAwait(false);

            result.Message = convertResult.Message;

            if (convertResult.Success)
            {
                var convertedOrder = convertResult.Value;
                // Only the first returned order is used as the invoice. It is initialized against
                // the given customer before saving, so the saved copy carries the customer id and
                // the derived line flags.
                if (convertedOrder?.Orders.HasData() ?? false)
                {
                    var invoice = convertResult.Value.Orders[0];
                    InitializeDownloadedOrders(new List<Order> {invoice}, customer);

                    OrderDataAccess.Save(invoice);
                    result.Success = true;
                    result.Value = invoice;
                }
            }

            return result;
        }

        /// <summary>
        /// suppressEmails is written onto the order before the call, so the server receives it as
        /// part of the order.
        /// </summary>
        public async Task<Result<Order>> CreateOrder(Order order, bool suppressEmails)
        {
            order.SuppressEmails = suppressEmails;

            // Runs before the service call, so any stored device position is already on the gas
            // serials that get sent.
            _TryApplyCylinderGeoCoordinates(order);

            // A warehouse transfer goes to InitiateTransfer instead of CreateOrder; both return
            // the same result shape.
            var serviceResult = order.IsWarehouseTransfer
                ? await OrderServiceProxy.InitiateTransfer(order)
                : await OrderServiceProxy.CreateOrder(order);

            //if the server returns an order that succeeded
            if (serviceResult.Success && serviceResult.Value != null && serviceResult.Value.OrderNumber > 0)
            {
                // The fix-up runs only when the server assigned a positive order number. It writes
                // client-side line flags into serviceResult.Value, which is the object returned to
                // the caller.
                _FixUpdatedCreatedOrder(order, serviceResult.Value);
            }
            return serviceResult;
        }

        public async Task<Result<BooleanResponse>> EmailFaxConfirmation(OrderConfirmationRequest orderConfirmationRequest)
        {
            return await OrderServiceProxy.EmailFaxConfirmation(orderConfirmationRequest);
        }

        public async Task<Result<PreauthorizationResponse>> ExecutePreauthorization(PreAuthorization preAuthorization)
        {
            return await OrderServiceProxy.ExecutePreauthorization(preAuthorization);
        }

        /// <summary>
        /// Prepares orders that have just come from the server before they are stored. Each order
        /// is stamped with the refresh time and the customer id, and its customer portion is reset.
        /// Every line then gets its quote and transfer flags, its ACM tracking flag, an inventory
        /// item and a location description. Orders are changed in place. The customer must be
        /// non-null, because its CustomerId and tracking method are read for every order.
        /// </summary>
        public void InitializeDownloadedOrders(List<Order> orders, Customer customer)
        {
            foreach (var order in orders)
            {
                order.LastRefreshDateTime = DateTime.Now;
                order.CustomerId = customer.CustomerId;
                //Fixes order fields that need manipulation and those that aren't transferred from the customer
                order.ResetCustomerPortion();

                if (order.OrderLines.HasData())
                {
                    // Local locations are loaded once per order that has lines, and then reused
                    // for every line's lookup.
                    var locations = LocationDataAccess.SelectAll();
                    foreach (var orderLine in order.OrderLines)
                    {
                        if (order.IsQuote)
                        {
                            orderLine.IsQuote = order.IsQuote;
                            // On quotes, shipped cylinders follow the ordered quantity only when
                            // ships and returns are printed. For example, QuantityOrdered 3 gives
                            // 3, and a fractional 2.7 is cut to 2 by the int cast. Otherwise the
                            // value is 0.
                            orderLine.CylindersShipped = orderLine.PrintShipsReturns ? (int) orderLine.QuantityOrdered : 0;
                            orderLine.CylindersReturned = 0;
                        }

                        orderLine.IsWarehouseTransfer = order.IsWarehouseTransfer;

                        //loop through server download data and set any additional CCF flags on lines downloaded,
                        //did this over translation to have more control over our lines that may be different than the servers
                        orderLine.IsCylinderAcmTracked = orderLine.IsTagIdRequired
                                                         && customer.CylinderTrackingMethod == CylinderTrackingMethod.AdvancedCylinderTracking
                                                         && StaticConfiguration.Application.IsAcmConfigured;
                        orderLine.Item = ModelTranslator.TranslateOrderLineToInventoryItem(orderLine);

                        var locationMatch =
                            locations.Find(loc => loc.LocationCode.StringsNullTrimMatchIgnoreCase(orderLine.Location));
                        // Only the first location on the translated item takes the matched
                        // description. Lines whose location code matches no local location keep
                        // whatever the translator produced.
                        if (locationMatch != null && orderLine.Item.Locations != null)
                        {
                            orderLine.Item.Locations[0].Description = locationMatch.Description;
                        }

                        //fix up missing volume field on downloaded gas serials
                        if (orderLine.GasSerialNumbers.HasData() && orderLine.IsCylinderAcmTracked)
                        {
                            // On ACM tracked lines that have gas serials, any lots are replaced by
                            // an empty list.
                            if (orderLine.Lots.HasData())
                            {
                                orderLine.Lots = new List<OrderLot>();
                            }

                            // Serials that arrive with a volume of 0 take the line's
                            // SpecialFactor. For example, a serial with volume 0 on a line with
                            // SpecialFactor 300 ends up with volume 300. Nonzero volumes are left
                            // as they are.
                            foreach (var serial in orderLine.GasSerialNumbers.Where(serial => serial.Volume == 0))
                            {
                                serial.Volume = orderLine.SpecialFactor;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills in header defaults for a new order from configuration, local settings and the
        /// customer. Steps run in order, and later ones can overwrite earlier ones. ShipVia in
        /// particular can be set by the cylinder setting and then replaced by the local ship via
        /// list.
        /// </summary>
        public void OrderHeaderFill(Order order, Customer customer)
        {
            if (order.IsQuote)
            {
                // Quotes get extended pricing on picking tickets only when configuration turns it
                // on. Otherwise TicketPriceType keeps its current value.
                if (StaticConfiguration.Order.DoExtendPriceOnQuotePickingTickets)
                {
                    order.TicketPriceType = PickingTicketPriceType.Extended;
                }

                //If the expiration date is null or equals the date picker's default date
                if (order.QuoteExpirationDate == null ||
                    order.QuoteExpirationDate == default(DateTime) ||
                    order.QuoteExpirationDate == CoreConstants.DatePickerDefaultDate)
                {
                    order.QuoteExpirationDate =
                        DateTime.Today.AddDays(StaticConfiguration.Order.DefaultQuoteExpirationDays);
                }
            }

            order.ShipDate = DateTime.Now;
            order.CustomerId = customer.CustomerId;

            var poHelper = new PurchaseOrderHelper(customer.BlanketPos?.ToArray(), customer.BlanketPoNumber);

            // When a PO is required, the helper's default PO number is used. Otherwise the
            // customer's blanket PO number is used. The gas PO is set only when a gas PO is
            // required, and is empty otherwise.
            order.PurchaseOrder = customer.IsPurchaseOrderRequired
                ? poHelper.GetDefaultPoNumber(false)
                : poHelper.BlanketPoNumber;

            order.GasPurchaseOrder = customer.GasPurchaseOrderRequired
                ? poHelper.GetDefaultPoNumber(true)
                : string.Empty;

            order.OrderEnteredByInitials = LocalSettings.Initials;

            if (order.MobileOrderMode == MobileOrderMode.Cylinder
                && StaticConfiguration.Cylinder.CylinderConfigurationDefaultShipVia != null)
            {
                order.ShipVia = StaticConfiguration.Cylinder.CylinderConfigurationDefaultShipVia;
            }

            order.IsWarehouseTransfer = customer.IsWarehouseCustomer();
            if (order.IsWarehouseTransfer)
            {
                order.WarehouseCode = customer.Location;
            }

            //setup ship via
            var shipVias = ApplicationDataAccess.SelectShipVias();
            // Any ship via that has an id replaces the cylinder default set above. The list is
            // non-empty once Any is true, so shipVias[0] is a valid fallback when no entry is
            // marked default.
            if (shipVias.Any(via => via.ShipViaId.HasValue))
            {
                order.ShipVia = shipVias.Find(via => via.IsDefault) ?? shipVias[0];
            }
        }

        public async Task<Result<BooleanResponse>> PrintPickingTicket(PrintPickingTicketRequest request)
        {
            return await OrderServiceProxy.PrintPickingTicket(request);
        }

        /// <summary>
        /// Adjusts the front counter response only when the call succeeded and returned a value.
        /// Failed responses pass through unchanged.
        /// </summary>
        public async Task<Result<FrontCounterResponse>> RetrieveFrontCounterOrders(FrontCounterRequest frontCounterRequest)
        {
            var response =
                await OrderServiceProxy.RetrieveFrontCounterOrders(frontCounterRequest).ConfigureAwait(false);
            if (response.Success && response.Value != null)
            {
                // Users without the WarehouseTransfers authorization don't see warehouse customers
                // in the results.
                if (response.Value.Customers.HasData()
                    && !LocalSettings.Authorizations.Contains(Authorizations.WarehouseTransfers))
                {
                    response.Value.Customers = response.Value.Customers
                                                   .Where(customer => !customer.IsWarehouseCustomer())
                                                   .ToList();
                }

                if (frontCounterRequest.FrontCounterSearchType == FrontCounterSearchType.CustomerCode)
                {
                    var formattedCustomerCode = DataFormatter.FormatCustomerCode(frontCounterRequest.SearchText);

                    var toRemove = response.Value.Customers
                                       .Where(cust => cust.CustomerCode.Matches(formattedCustomerCode))
                                       .ToList();

                    response.Value.Customers.RemoveRange(toRemove);
                }

                if (response.Value.Orders.HasData())
                {
                    // Every gas serial on returned order lines is marked as tagged in Cylmas
                    // before the response reaches the caller.
                    foreach (var order in response.Value.Orders.Where(order => order.OrderLines.HasData()))
                    {
                        foreach (var line in order.OrderLines.Where(line => line.GasSerialNumbers.HasData()))
                        {
                            foreach (var serial in line.GasSerialNumbers)
                            {
                                //can only come from SQL Server, or from gas serial retrieval in the main form, always 1
                                serial.TaggedType = TaggedType.TaggedInCylmas;
                            }
                        }
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// After the shared refresh, the current customer instance is replaced by the freshly saved
        /// customer, but only if their customer codes match. A null current instance leaves it
        /// untouched.
        /// </summary>
        public async Task RetrieveOpenOrders(OpenOrdersRequest openOrdersRequest)
        {
            await _RetrieveOpenOrders(openOrdersRequest, customer =>
            {
                if (CurrentCustomer.Instance?.CustomerCode.Matches(customer.CustomerCode) ?? false)
                {
                    CurrentCustomer.Instance = customer;
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the same shared refresh. Instead of replacing the current customer, it clears the
        /// orders refresh flag and stamps the refresh date on the current instance when its id
        /// matches the request's customer id.
        /// </summary>
        public async Task RetrieveOpenTransfers(OpenOrdersRequest openOrdersRequest)
        {
            await _RetrieveOpenOrders(openOrdersRequest, customer =>
            {
                if (CurrentCustomer.Instance != null && CurrentCustomer.Instance.CustomerId == openOrdersRequest.CustomerId)
                {
                    CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrders] = false;
                    CurrentCustomer.Instance.LastRefreshDates[RefreshType.RefreshTypeOrders] = DateTime.Now;
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Downloads one order, prepares it and saves it locally. The same result is returned
        /// whatever the outcome.
        /// </summary>
        public async Task<Result<Order>> RetrieveOrder(Guid orderId, Guid customerId)
        {
            var orderResult =
                await OrderServiceProxy.RetrieveOrder(new OrderRequest
                {
                    OrderId = orderId
                }).ConfigureAwait(false);

            if (orderResult.Success && orderResult.Value != null)
            {
                // If the customer isn't stored locally, a new empty Customer is passed in. That
                // keeps InitializeDownloadedOrders from reading a null customer, although its id
                // then differs from customerId.
                InitializeDownloadedOrders(new List<Order> { orderResult.Value },
                    CustomerDataAccess.Select(customerId) ?? new Customer());

                var order = orderResult.Value;

                // These steps run after initialization. They set the customer id back to the
                // requested customerId and rebuild each line's item and location description. This
                // covers the case where a placeholder customer was used above.
                order.LastRefreshDateTime = DateTime.Now;
                order.CustomerId = customerId;
                //Fixes order properties that come from the customer
                order.ResetCustomerPortion();

                if (order.OrderLines != null && order.OrderLines.Any())
                {
                    var locations = LocationDataAccess.SelectAll();
                    foreach (var orderLine in order.OrderLines)
                    {
                        orderLine.Item = ModelTranslator.TranslateOrderLineToInventoryItem(orderLine);
                        var locationMatch = locations.FirstOrDefault(loc =>
                            loc.LocationCode.StringsNullTrimMatchIgnoreCase(orderLine.Location));
                        if (locationMatch != null && orderLine.Item.Locations.HasData())
                        {
                            orderLine.Item.Locations[0].Description = locationMatch.Description;
                        }
                    }
                }

                //We only want to save downloaded orders from retrieval. The caller should not save it.
                OrderDataAccess.Save(order);
            }

            return orderResult;
        }

        /// <summary>
        /// Returns the credit card transaction result for a single order, wrapping the id in a
        /// one-element OrderIds array.
        /// </summary>
        public async Task<Result<CreditCardTransactionResponse>> RetrieveOrderCreditCardTransactions(Guid orderId)
        {
            var ccTransResult = await OrderServiceProxy.RetrieveOrderCreditCardTransactions(
                new CreditCardTransactionRequest { OrderIds = new[] { orderId } })
                .ConfigureAwait(false);
            if (ccTransResult.Success)
            {
                if (ccTransResult.Value?.CreditCardTransactions != null)
                {
                    _ = CurrentOrder.Instance;
                }
            }

            return ccTransResult;
        }

        public async Task<Result<List<OrderHistory>>> RetrieveOrderHistory(Guid customerId)
        {
            // The refresh message starts as a failure and becomes a success only once the server
            // call succeeds.
            var refreshMessage = new OrderHistoryRefreshedMessage { IsSuccess = false };
            var customer = CustomerDataAccess.Select(customerId);
            var getOrderHistoryResult = new Result<List<OrderHistory>>
            {
                Success = true,
                Value = new List<OrderHistory>()
            };

            // If the customer isn't stored locally, the server isn't called. The caller gets an
            // empty successful list, while the refresh message still goes out with IsSuccess
            // false.
            if (customer != null)
            {
                getOrderHistoryResult = await OrderServiceProxy.RetrieveOrderHistory(customerId).ConfigureAwait(false);
                if (getOrderHistoryResult.Success)
                {
                    // On success, existing local history for the customer is deleted before saving
                    // the new list. A null Value therefore leaves the customer with no stored
                    // history, while the refresh is still reported as a success.
                    OrderHistoryDataAccess.DeleteByIndex(customerId);
                    if (getOrderHistoryResult.Value != null)
                    {
                        foreach (var orderHistory in getOrderHistoryResult.Value)
                        {
                            orderHistory.CustomerId = customerId;
                        }
                        OrderHistoryDataAccess.Save(getOrderHistoryResult.Value);

                        refreshMessage.Value = getOrderHistoryResult.Value;
                    }

                    customer.LastRefreshDates[RefreshType.RefreshTypeOrderHistory] = DateTime.Now;
                    refreshMessage.IsSuccess = true;
                }

                // The history refresh flag is cleared whether or not the call succeeded, while the
                // refresh date is updated only on success.
                customer.RefreshTypes[RefreshType.RefreshTypeOrderHistory] = false;

                refreshMessage.IsAuthorizationFailure = (getOrderHistoryResult.ErrorCode == ErrorCode.AuthorizationFailure);
                refreshMessage.Message = getOrderHistoryResult.Message;

                CustomerDataAccess.Save(customer);

                var currentCustomer = CurrentCustomer.Instance;
                // The current customer instance is replaced with the updated record only when the
                // codes match, so the next read of it sees the new refresh state.
                if (currentCustomer != null && currentCustomer.CustomerCode.Matches(customer.CustomerCode))
                {
                    CurrentCustomer.Instance = customer;
                }
            }

            // The message is loaded into the refresh service and then broadcast, for both the
            // success and failure paths.
            RefreshDataServiceProxy.LoadData(refreshMessage);
            MessengerService.Send(refreshMessage);

            return getOrderHistoryResult;
        }

        public async Task<Result> SaveReceiptMarkup(DeliveryReceipt[] deliveryReceipts)
        {
            return await OrderServiceProxy.SaveReceiptMarkup(deliveryReceipts);
        }

        /// <summary>
        /// Searches only locally stored quotes for this customer. Supplier and part are compared
        /// after DataFormatter formats them. It returns the first matching quote together with its
        /// first matching line, or null when no quote has such a line.
        /// </summary>
        public Tuple<Order, OrderLine> TryFindQuoteWithItem(string supplier, string part, Guid customerId)
        {
            var quote = OrderDataAccess.SelectByIndex(customerId)
                            .Where(order => order.IsQuote)
                            .ToList()
                            .Find(candidate => candidate.OrderLines.Any(
                                              line => DataFormatter.FormatSupplierPart(line.Supplier, line.Part)
                                                          .Matches(DataFormatter.FormatSupplierPart(supplier, part))));

            return quote != null
                      ? new Tuple<Order, OrderLine>(quote, quote.OrderLines.Find(line =>
                                                               DataFormatter.FormatSupplierPart(line.Supplier, line.Part)
                                                                   .Matches(DataFormatter.FormatSupplierPart(supplier, part))))
                      : null;
        }

        /// <summary>
        /// Clears the tax totals on the order and its lines before sending, because the server
        /// expects zero and recalculates tax itself.
        /// </summary>
        public async Task<Result<Order>> UpdateOrder(Order order, bool suppressEmail)
        {
            //fix up properties that server expects to be zero for order's total tax value
            order.TotalTax = 0m;

            order.SuppressEmails = suppressEmail;

            _TryApplyCylinderGeoCoordinates(order);

            //reset tax fields on line so server can recalculate them
            if (order.OrderLines != null)
            {
                foreach (var line in order.OrderLines)
                {
                    line.TaxDetails = new List<OrderLineTaxDetails>();
                    line.TotalTax = 0m;
                }
            }

            // Only the object returned by ModelCopier.Copy gets the deleted serials appended and
            // is sent. The later fix-up and the caller work with the order that was passed in.
            var copy = ModelCopier.Copy(order);

            //Hack to fix server state detection of empty but deleted serials.  I'm going to send them as modified rather than without any status
            if (copy.OrderLines.HasData() && order.IgnoreExistingTagIds)
            {
                foreach (var line in copy.OrderLines.Where(line =>
                    line.GasSerialNumbersDeleted.HasData()))
                {
                    foreach (var serial in line.GasSerialNumbersDeleted)
                    {
                        serial.StateType = ObjectStateType.Modified;
                        line.GasSerialNumbers.Add(serial);
                    }
                }
            }
            var serviceResult = await OrderServiceProxy.UpdateOrder(copy).ConfigureAwait(false);
            //if the server returns an order that succeeded
            if (serviceResult.Success && serviceResult.Value != null)
            {
                // Unlike CreateOrder, this fix-up does not require a positive order number, only a
                // successful result with a value.
                _FixUpdatedCreatedOrder(order, serviceResult.Value);
            }
            return serviceResult;
        }

        public async Task<Result<List<OrderHandheldStatusResponse>>> UpdateOrderHeaderStatus(
            OrderHandheldStatusUpdateRequest request)
        {
            return await OrderServiceProxy.UpdateOrderHeaderStatus(request);
        }

        #endregion IOrdersManager

        #region Protected Properties

        /// <summary>
        /// Each property reads the Value of its matching LazyDependency field below, so every
        /// service is reached through these properties rather than the fields.
        /// </summary>
        protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;
        protected IConfigurationManager ConfigurationManager => mConfigurationManager.Value;
        protected ICustomerDataAccess CustomerDataAccess => mCustomerDataAccess.Value;
        protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;
        protected IOrderDataAccess OrderDataAccess => mOrderDataAccess.Value;
        protected IOrderHistoryDataAccess OrderHistoryDataAccess => mOrderHistoryDataAccess.Value;
        protected IOrderServiceProxy OrderServiceProxy => mOrderServiceProxy.Value;
        protected IPaginatedRefreshDataServiceProxy PaginatedRefreshDataServiceProxy => mPaginatedRefreshDataServiceProxy.Value;
        protected IRefreshDataServiceProxy RefreshDataServiceProxy => mRefreshDataServiceProxy.Value;

        #endregion Protected Properties

        #region Private Fields

        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
        private readonly LazyDependency<IConfigurationManager> mConfigurationManager = new LazyDependency<IConfigurationManager>();
        private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new LazyDependency<ICustomerDataAccess>();
        private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();
        private readonly LazyDependency<IOrderDataAccess> mOrderDataAccess = new LazyDependency<IOrderDataAccess>();
        private readonly LazyDependency<IOrderHistoryDataAccess> mOrderHistoryDataAccess = new LazyDependency<IOrderHistoryDataAccess>();
        private readonly LazyDependency<IOrderServiceProxy> mOrderServiceProxy = new LazyDependency<IOrderServiceProxy>();
        private readonly LazyDependency<IPaginatedRefreshDataServiceProxy> mPaginatedRefreshDataServiceProxy = new LazyDependency<IPaginatedRefreshDataServiceProxy>();
        private readonly LazyDependency<IRefreshDataServiceProxy> mRefreshDataServiceProxy = new LazyDependency<IRefreshDataServiceProxy>();

        #endregion Private Fields

        #region Private Methods

        /// <summary>
        /// Copies client-side line flags onto the server's returned order, matching lines by
        /// OrderLineId. Client lines with no match are skipped, and server lines with no client
        /// counterpart are left as the server sent them. Only serverOrder is changed.
        /// </summary>
        private void _FixUpdatedCreatedOrder(Order clientOrder, Order serverOrder)
        {
            //Check to see if the orderLines are non-null
            if (serverOrder.OrderLines.HasData()
                && clientOrder.OrderLines.HasData())
            {
                foreach (var clientLine in clientOrder.OrderLines)
                {
                    var serverLine = serverOrder.OrderLines.Find(servLine =>
                        servLine.OrderLineId == clientLine.OrderLineId);

                    //resets the client properties
                    //if the serverLine sends us back a valid orderLine
                    if (serverLine != null)
                    {
                        serverLine.IsTagIdRequired = clientLine.IsTagIdRequired;
                        //The re-downloaded orderLine only lets my cylinders be quantity managed
                        // third party versions expect otherwise, and this was causing a lot of errors
                        // when updating previously saved orders that some cylinders
                        // had gone third party between download and stored orders
                        // because the order validation had no way of checking whether they were
                        // IsCylinderContainer due to the sqlite data and having to overwrite the flag
                        serverLine.IsQuantityControlled = clientLine.IsQuantityControlled;

                        serverLine.IsQuote = clientOrder.IsQuote;

                        serverLine.IsVolumeInQuantity = clientLine.IsVolumeInQuantity;

                        serverLine.DecimalsInVolume = clientLine.DecimalsInVolume;

                        //clobbers the server's gas serial numbers if tag AND flag is true
                        //this will force a client-only flow such as scanning out and navigating to picking ticket
                        //without tracking thereby changing the flags we save locally to match that the user required
                        if (!clientLine.IsCylinderAcmTracked || !clientLine.GasSerialNumbers.HasData())
                        {
                            continue;
                        }

                        // Lots are emptied so the line is described by serials alone. The client's
                        // active and deleted serial lists then replace the server's.
                        serverLine.Lots.Clear();
                        serverLine.GasSerialNumbers = clientLine.GasSerialNumbers;
                        serverLine.GasSerialNumbersDeleted = clientLine.GasSerialNumbersDeleted;
                        serverLine.IsCylinderAcmTracked = clientLine.IsCylinderAcmTracked;
                        foreach (var gasSerialNumber in serverLine.GasSerialNumbers)
                        {
                            // Marked Existing because the server has accepted them; a later
                            // update then sends them with no pending change.
                            gasSerialNumber.StateType = ObjectStateType.Existing;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the open order and open transfer refreshes. It calls the server, records the
        /// refresh on the stored customer, and hands a paginated refresh message to the paginated
        /// refresh proxy. The customer is loaded by the request's customer id and then read and
        /// saved without a null check. Each caller's callback runs after the customer is saved.
        /// </summary>
        private async Task _RetrieveOpenOrders(OpenOrdersRequest openOrdersRequest, Action<Customer> customerInstanceAction)
        {
            var getOrdersResult = await OrderServiceProxy.RetrieveOpenOrders(openOrdersRequest).ConfigureAwait(false);
            var refreshMessage = new OrdersRefreshedMessage
            {
                IsSuccess = getOrdersResult.Success,
                Message = getOrdersResult.Message,
                IsAuthorizationFailure = (getOrdersResult.ErrorCode == ErrorCode.AuthorizationFailure)
            };

            var customer = CustomerDataAccess.Select(openOrdersRequest.CustomerId);
            if (getOrdersResult.Success)
            {
                customer.LastRefreshDates[RefreshType.RefreshTypeOrders] = DateTime.Now;
                refreshMessage.IsSuccess = true;

                refreshMessage.UniqueLocalPaginationInfoId = openOrdersRequest.UniqueLocalPaginationInfoId;
                // These delegates are handed to the paginated refresh proxy inside the message,
                // and run only if that proxy invokes them. Saving new orders initializes them
                // against the customer first, so stored orders carry the derived line flags.
                refreshMessage.TimsPaginatedRefreshInfo = new TimsPaginatedRefreshInfo
                {
                    DeleteAllFromDatabaseAction =
                        () => OrderDataAccess.DeleteByIndex(openOrdersRequest.CustomerId),
                    GetPrimaryKeyValues = () =>
                        getOrdersResult.Value.Orders.Select(order => order.OrderId.ToString()).ToArray(),
                    SaveNewToDatabaseAction = () =>
                    {
                        InitializeDownloadedOrders(getOrdersResult.Value.Orders, customer);

                        OrderDataAccess.Save(getOrdersResult.Value.Orders);
                    }
                };

                // The page size comes from the request, while the page number and total count come
                // from the server's response.
                refreshMessage.PaginatedResponse = new PaginatedResponse<Order>
                {
                    Page = getOrdersResult.Value.Orders,
                    PageNumber = getOrdersResult.Value.PageNumber,
                    PageSize = openOrdersRequest.PageSize,
                    TotalCount = getOrdersResult.Value.TotalCount
                };
            }

            // The orders refresh flag is cleared even when the call failed, while LastRefreshDates
            // is updated only on success.
            customer.RefreshTypes[RefreshType.RefreshTypeOrders] = false;

            CustomerDataAccess.Save(customer);
            customerInstanceAction?.Invoke(customer);

            PaginatedRefreshDataServiceProxy.HandleTimsRefreshMessage<OrdersRefreshedMessage, Order>(refreshMessage);
        }

        /// <summary>
        /// Applies the stored device position, if one was recorded successfully, to every gas
        /// serial on the order. It assumes OrderLines is non-null.
        /// </summary>
        private void _TryApplyCylinderGeoCoordinates(Order order)
        {
            var locResult = ApplicationDataAccess.SelectLocationResult();
            if (locResult?.Success == true && locResult.Position != null)
            {
                foreach (var line in order.OrderLines.Where(line => line.GasSerialNumbers.HasData()))
                {
                    foreach (var serial in line.GasSerialNumbers)
                    {
                        // Latitude and longitude are cast to decimal for the serial fields.
                        serial.Latitude = (decimal) locResult.Position.Latitude;
                        serial.Longitude = (decimal) locResult.Position.Longitude;
                    }
                }
                //delete location result if for some reason server throws an exception
                ApplicationDataAccess.Delete(ApplicationDataAccessKeyType.CylinderCoordinates);
            }
        }

        #endregion Private Methods
    }
}
