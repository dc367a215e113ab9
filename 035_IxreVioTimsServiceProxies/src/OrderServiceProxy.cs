/*
 * Forwards order operations to TimsMobileService through ApiInvoker.ExecuteApiAction, pairing each
 * call with HandleApiException and an error constant from ServiceProxyConstants for that
 * operation. Most public methods pass their argument straight to the matching service method
 * inside a deferred lambda. RetrieveOrderHistory builds its request from a single customer id, and
 * two methods go through private helpers. The front counter helper queries the quick order
 * endpoint, copies its status and maps its data into a front counter response. The receipt helper
 * copies the given array into a save request. The class declares no fields of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.ApiInvoker.Contracts;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.ZebraPrinting;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using Newtonsoft.Json;

namespace IxreVio.Tims.ServiceProxies
{
    /// <summary>
    /// Proxy for order operations; every call goes through ApiInvoker.
    /// </summary>
    public class OrderServiceProxy : BaseServiceProxy, IOrderServiceProxy
    {
        public async Task<Result<CancelOrderResponse>> CancelOrder(CancelOrderRequest request)
        {
            // The lambda defers the service call so ExecuteApiAction decides when to run it; the
            // public methods below follow this same three-argument pattern and differ only in
            // endpoint, result type and error constant.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.CancelOrder(request),
                HandleApiException<CancelOrderResponse>, ServiceProxyConstants.CancelOrderWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<OrderResponse>> ConvertQuoteToInvoice(QuoteToInvoiceRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.ConvertQuoteToInvoice(request),
                HandleApiException<OrderResponse>, ServiceProxyConstants.ConvertQuoteToInvoiceWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<Order>> CreateOrder(Order order)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.CreateOrder(order),
                HandleApiException<Order>, ServiceProxyConstants.CreateOrderWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<BooleanResponse>> EmailFaxConfirmation(OrderConfirmationRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.EmailFaxConfirmation(request),
                HandleApiException<BooleanResponse>, ServiceProxyConstants.EmailFaxConfirmationWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<PreauthorizationResponse>> ExecutePreauthorization(PreAuthorization preAuthorization)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.ExecutePreauthorization(preAuthorization),
                HandleApiException<PreauthorizationResponse>, ServiceProxyConstants.ExecutePreauthorizationWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<Order>> InitiateTransfer(Order order)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.InitiateTransfer(order),
                HandleApiException<Order>, ServiceProxyConstants.InitiateTransferWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<BooleanResponse>> PrintPickingTicket(PrintPickingTicketRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.PrintPickingTicket(request),
                HandleApiException<BooleanResponse>, ServiceProxyConstants.PrintPickingTicketWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<FrontCounterResponse>> RetrieveFrontCounterOrders(FrontCounterRequest request)
        {
            // Unlike most methods here, the lambda calls the private helper, so the service
            // endpoint actually hit is RetrieveQuickOrders rather than a front counter endpoint.
            return await ApiInvoker.ExecuteApiAction(() => _RetrieveFrontCounterOrders(request),
                HandleApiException<FrontCounterResponse>, ServiceProxyConstants.RetrieveFrontCounterOrdersWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<OpenOrdersResponse>> RetrieveOpenOrders(OpenOrdersRequest request)
        {
            // The error constants for this and the next few retrieval methods use a Get prefix,
            // not Retrieve, so match them by operation when adding or renaming methods.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveOpenOrders(request),
                HandleApiException<OpenOrdersResponse>, ServiceProxyConstants.GetOpenOrdersWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<Order>> RetrieveOrder(OrderRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveOrder(request),
                HandleApiException<Order>, ServiceProxyConstants.GetOrderWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<CreditCardTransactionResponse>> RetrieveOrderCreditCardTransactions(
            CreditCardTransactionRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveOrderCreditCardTransactions(request),
                HandleApiException<CreditCardTransactionResponse>, ServiceProxyConstants.GetOrderCreditCardTransactionsWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<List<OrderHistory>>> RetrieveOrderHistory(Guid customerId)
        {
            // Only CustomerId is set on the request; any other OrderHistoryRequest properties keep
            // their defaults.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveOrderHistory(new OrderHistoryRequest { CustomerId = customerId }),
                HandleApiException<List<OrderHistory>>, ServiceProxyConstants.GetOrderHistoryWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result> SaveReceiptMarkup(DeliveryReceipt[] deliveryReceipts)
        {
            // The non-generic HandleApiException is passed here because the result is a plain
            // Result carrying no value.
            return await ApiInvoker.ExecuteApiAction(() => _SaveReceiptMarkup(deliveryReceipts),
                HandleApiException, ServiceProxyConstants.SaveReceiptMarkupWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<Order>> UpdateOrder(Order order)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.UpdateOrder(order),
                HandleApiException<Order>, ServiceProxyConstants.UpdateOrderWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<List<OrderHandheldStatusResponse>>> UpdateOrderHeaderStatus(
            OrderHandheldStatusUpdateRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.UpdateOrderHeaderStatus(request),
                HandleApiException<List<OrderHandheldStatusResponse>>, ServiceProxyConstants.UpdateOrderHeaderStatusWebExceptionError).ConfigureAwait(false);
        }

        #region /* Private methods */

        /// <summary>
        /// Returns a result whose Value is a FrontCounterResponse on every path that completes, and
        /// is empty unless the quick order search succeeded with data.
        /// </summary>
        private async Task<Result<FrontCounterResponse>> _RetrieveFrontCounterOrders(
            FrontCounterRequest frontCounterRequest)
        {
            // A failed search still carries a non-null, empty response; a found one carries the
            // quick order answer translated into a front counter response.
            var result = new Result<FrontCounterResponse>
            {
                Value = new FrontCounterResponse(),
                Success = false
            };
            // Only the search type and search text are carried over from the front counter
            // request; CreateResult turns the awaited service call into a result exposing Success,
            // Message, ErrorCode and Value.
            var quickOrderResult = await CreateResult(TimsMobileService.RetrieveQuickOrders(new QuickOrderRequest
            {
                FrontCounterSearchType = frontCounterRequest.FrontCounterSearchType,
                SearchText = frontCounterRequest.SearchText
            })).ConfigureAwait(false);
            // Status fields are copied whether or not the call succeeded, so a caller sees the
            // quick order message and error code directly.
            result.Success = quickOrderResult.Success;
            result.Message = quickOrderResult.Message;
            result.ErrorCode = quickOrderResult.ErrorCode;
            // Success with a null Value still reports success, but leaves the empty
            // FrontCounterResponse created above in place. For example, Success true and Value
            // null yields Success true with Value non-null and empty.
            if (quickOrderResult.Success && quickOrderResult.Value != null)
            {
                result.Value = _TranslateToFrontCounterResponse(quickOrderResult.Value);
            }
            return result;
        }

        private async Task<Result> _SaveReceiptMarkup(DeliveryReceipt[] receipts)
        {
            // Enumerable.ToArray builds a new array from the receipts, and it throws
            // ArgumentNullException if receipts is null; the throw happens inside the lambda given
            // to ExecuteApiAction.
            var request = new SaveReceiptsRequest()
            {
                Receipts = receipts.ToArray()
            };

            // The outcome of SaveReceiptMarkup is wrapped by CreateResult as a plain Result, with
            // no value, to match the public method's return type.
            return await CreateResult(TimsMobileService.SaveReceiptMarkup(request)).ConfigureAwait(false);
        }

        /// <summary>
        /// Copies six properties by plain assignment, so the new response refers to the same
        /// Customers and Orders values as the quick order response; any other property of
        /// FrontCounterResponse keeps its default.
        /// </summary>
        private FrontCounterResponse _TranslateToFrontCounterResponse(QuickOrderResponse quickOrderResponse)
        {
            var frontCounterResposeModel = new FrontCounterResponse
            {
                Customers = quickOrderResponse.Customers,
                Cylinder = quickOrderResponse.Cylinder,
                CylinderOrderNumber = quickOrderResponse.CylinderOrderNumber,
                MatchType = quickOrderResponse.MatchType,
                Orders = quickOrderResponse.Orders,
                SearchText = quickOrderResponse.SearchText
            };
            return frontCounterResposeModel;
        }

        #endregion
    }
}
