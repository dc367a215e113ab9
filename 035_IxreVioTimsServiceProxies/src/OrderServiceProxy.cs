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
    /// Proxy for order operations; only the front-counter lookup and receipt saving go through
    /// ApiInvoker.
    /// </summary>
    public class OrderServiceProxy : BaseServiceProxy, IOrderServiceProxy
    {
        public async Task<Result<CancelOrderResponse>> CancelOrder(CancelOrderRequest request)
        {
            throw new Exception();
        }

        public async Task<Result<OrderResponse>> ConvertQuoteToInvoice(QuoteToInvoiceRequest request)
        {
            throw new Exception();
        }

        public async Task<Result<Order>> CreateOrder(Order order)
        {
            throw new Exception();
        }

        public async Task<Result<BooleanResponse>> EmailFaxConfirmation(OrderConfirmationRequest request)
        {
            throw new Exception();
        }

        public async Task<Result<PreauthorizationResponse>> ExecutePreauthorization(PreAuthorization preAuthorization)
        {
            throw new Exception();
        }

        public async Task<Result<Order>> InitiateTransfer(Order order)
        {
            throw new Exception();
        }

        public async Task<Result<BooleanResponse>> PrintPickingTicket(PrintPickingTicketRequest request)
        {
            throw new Exception();
        }

        public async Task<Result<FrontCounterResponse>> RetrieveFrontCounterOrders(FrontCounterRequest request)
        {
            // The invoker runs the private call and routes failures to HandleApiException, tagging
            // them with the front-counter error constant. ConfigureAwait(false) keeps the
            // continuation from needing the caller's synchronization context.
            return await ApiInvoker.ExecuteApiAction(() => _RetrieveFrontCounterOrders(request),
                HandleApiException<FrontCounterResponse>, ServiceProxyConstants.RetrieveFrontCounterOrdersWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<OpenOrdersResponse>> RetrieveOpenOrders(OpenOrdersRequest request)
        {
            throw new Exception();
        }

        public async Task<Result<Order>> RetrieveOrder(OrderRequest request)
        {
            throw new Exception();
        }

        public async Task<Result<CreditCardTransactionResponse>> RetrieveOrderCreditCardTransactions(
            CreditCardTransactionRequest request)
        {
            throw new Exception();
        }

        public async Task<Result<List<OrderHistory>>> RetrieveOrderHistory(Guid customerId)
        {
            throw new Exception();
        }

        public async Task<Result> SaveReceiptMarkup(DeliveryReceipt[] deliveryReceipts)
        {
            // Same invoker pattern, using the non-generic handler because this call returns a
            // plain Result.
            return await ApiInvoker.ExecuteApiAction(() => _SaveReceiptMarkup(deliveryReceipts),
                HandleApiException, ServiceProxyConstants.SaveReceiptMarkupWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<Order>> UpdateOrder(Order order)
        {
            throw new Exception();
        }

        public async Task<Result<List<OrderHandheldStatusResponse>>> UpdateOrderHeaderStatus(
            OrderHandheldStatusUpdateRequest request)
        {
            throw new Exception();
        }

        #region /* Private methods */

        private async Task<Result<FrontCounterResponse>> _RetrieveFrontCounterOrders(
            FrontCounterRequest frontCounterRequest)
        {
            // Always returns an unsuccessful result that still carries a non-null, empty response,
            // so callers must check Success rather than testing Value for null.
            var result = new Result<FrontCounterResponse>
            {
                Value = new FrontCounterResponse(),
                Success = false
            };
            return result;
        }

        private async Task<Result> _SaveReceiptMarkup(DeliveryReceipt[] receipts)
        {
            // ToArray copies the caller's array, so later changes to deliveryReceipts do not reach
            // the request; a null array throws ArgumentNullException here.
            var request = new SaveReceiptsRequest()
            {
                Receipts = receipts.ToArray()
            };

            throw new Exception();
        }

        /// <summary>
        /// Copies the six fields straight across, so a null quickOrderResponse throws a
        /// NullReferenceException.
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
