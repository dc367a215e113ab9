/*
 * Declares the order operations: create, update, cancel and retrieve orders, convert quotes to
 * invoices, start warehouse transfers, send confirmations, print picking tickets, preauthorize
 * cards and look up card transactions. It also lists front-counter and open orders, reads history,
 * saves receipt markup and updates the mobile header status. CreateOrder, UpdateOrder and
 * InitiateTransfer each take an Order and return an Order inside Result. Most payloads are Tims
 * models, while the credit-card transaction request and response come from MobileCore models.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.ZebraPrinting;
using CancelOrderRequest = IxreVio.Tims.Models.CancelOrderRequest;
using CancelOrderResponse = IxreVio.Tims.Models.CancelOrderResponse;
using PreAuthorization = IxreVio.Tims.Models.PreAuthorization;
using Order = IxreVio.Tims.Models.Order;
using OrderConfirmationRequest = IxreVio.Tims.Models.OrderConfirmationRequest;
using OrderConfiguration = IxreVio.Tims.Models.OrderConfiguration;
using OrderHandheldStatusUpdateRequest = IxreVio.Tims.Models.OrderHandheldStatusUpdateRequest;
using OrderHistory = IxreVio.Tims.Models.OrderHistory;
using OrderResponse = IxreVio.Tims.Models.OrderResponse;
using OrderRequest = IxreVio.Tims.Models.OrderRequest;
using OpenOrdersResponse = IxreVio.Tims.Models.OpenOrdersResponse;
using OpenOrdersRequest = IxreVio.Tims.Models.OpenOrdersRequest;
using OrderHandheldStatusResponse = IxreVio.Tims.Models.OrderHandheldStatusResponse;
using PreauthorizationResponse = IxreVio.Tims.Models.PreauthorizationResponse;
using PrintPickingTicketRequest = IxreVio.Tims.Models.PrintPickingTicketRequest;
using QuoteToInvoiceRequest = IxreVio.Tims.Models.QuoteToInvoiceRequest;
using FrontCounterRequest = IxreVio.Tims.Models.FrontCounterRequest;
using FrontCounterResponse = IxreVio.Tims.Models.FrontCounterResponse;
using BooleanResponse = IxreVio.Tims.Models.BooleanResponse;
using CreditCardTransactionRequest = IxreVio.MobileCore.Models.CreditCardTransactionRequest;
using CreditCardTransactionResponse = IxreVio.MobileCore.Models.CreditCardTransactionResponse;

namespace IxreVio.Tims.ServiceProxies.Contracts
{
    public interface IOrderServiceProxy
    {
        Task<Result<CancelOrderResponse>> CancelOrder(CancelOrderRequest cancelOrderRequest);
        
        Task<Result<OrderResponse>> ConvertQuoteToInvoice(QuoteToInvoiceRequest quoteToInvoiceRequest);

        Task<Result<Order>> CreateOrder(Order order);

        Task<Result<BooleanResponse>> EmailFaxConfirmation(OrderConfirmationRequest orderConfirmationRequest);

        Task<Result<PreauthorizationResponse>> ExecutePreauthorization(PreAuthorization preAuthorization);
        
        Task<Result<Order>> InitiateTransfer(Order order);

        Task<Result<BooleanResponse>> PrintPickingTicket(PrintPickingTicketRequest request);

        Task<Result<OpenOrdersResponse>> RetrieveOpenOrders(OpenOrdersRequest openOrdersRequest);

        Task<Result<Order>> RetrieveOrder(OrderRequest request);

        Task<Result<CreditCardTransactionResponse>> RetrieveOrderCreditCardTransactions(CreditCardTransactionRequest request);

        Task<Result<FrontCounterResponse>> RetrieveFrontCounterOrders(FrontCounterRequest frontCounterRequest);

        /// <summary>
        /// Keyed by a bare customer Guid rather than a request object.
        /// </summary>
        Task<Result<List<OrderHistory>>> RetrieveOrderHistory(Guid customerId);

        /// <summary>
        /// The only member that returns the non-generic Result, so it reports success or failure
        /// with no payload. It takes a whole array of receipts in one call.
        /// </summary>
        Task<Result> SaveReceiptMarkup(DeliveryReceipt[] deliveryReceipts);

        Task<Result<Order>> UpdateOrder(Order order);

        /// <summary>
        /// Takes one request but returns a list of status responses.
        /// </summary>
        Task<Result<List<OrderHandheldStatusResponse>>> UpdateOrderHeaderStatus(OrderHandheldStatusUpdateRequest request);
    }
}
