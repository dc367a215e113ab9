/*
 * Declares the order, quote and transfer calls. Most return Result<T> with the server payload.
 * RetrieveOpenOrders and RetrieveOpenTransfers return only a Task. InitializeDownloadedOrders and
 * OrderHeaderFill are synchronous and work on orders already in hand.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.ZebraPrinting;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Managers.Contracts
{
	/// <summary>
	/// Orders, quotes and transfers: server calls kept in step with the local store.
	/// </summary>
	public interface IOrdersManager
	{
		Task<Result<CancelOrderResponse>> CancelOrder(CancelOrderRequest cancelOrderRequest);

		Task<Result<Order>> ConvertQuoteToInvoice(Guid orderId, Customer customer);

		/// <summary>
		/// The bool asks for emails to be suppressed; the matching flag on UpdateOrder is named
		/// suppressEmail.
		/// </summary>
		Task<Result<Order>> CreateOrder(Order order, bool suppressEmails);

		Task<Result<BooleanResponse>> EmailFaxConfirmation(OrderConfirmationRequest orderConfirmationRequest);

		Task<Result<PreauthorizationResponse>> ExecutePreauthorization(PreAuthorization preAuthorization);

		void InitializeDownloadedOrders(List<Order> orders, Customer customer);

		void OrderHeaderFill(Order order, Customer customer);

		Task<Result<BooleanResponse>> PrintPickingTicket(PrintPickingTicketRequest request);

		Task<Result<FrontCounterResponse>> RetrieveFrontCounterOrders(FrontCounterRequest frontCounterRequest);

		/// <summary>
		/// This and RetrieveOpenTransfers return a bare Task, so neither gives data back through
		/// its return value.
		/// </summary>
		Task RetrieveOpenOrders(OpenOrdersRequest openOrdersRequest);

		Task RetrieveOpenTransfers(OpenOrdersRequest openOrdersRequest);

		Task<Result<Order>> RetrieveOrder(Guid orderId, Guid customerId);

		Task<Result<CreditCardTransactionResponse>> RetrieveOrderCreditCardTransactions(Guid orderId);

		Task<Result<List<OrderHistory>>> RetrieveOrderHistory(Guid customerId);

		/// <summary>
		/// Takes several receipts in one call and returns a Result without a payload.
		/// </summary>
		Task<Result> SaveReceiptMarkup(DeliveryReceipt[] deliveryReceipts);

		Task<Result<Order>> UpdateOrder(Order order, bool suppressEmail);

		Task<Result<List<OrderHandheldStatusResponse>>> UpdateOrderHeaderStatus(OrderHandheldStatusUpdateRequest request);
	}
}
