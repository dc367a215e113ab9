// Stand-in for the mobile service's order routes (IMobileServiceV1 CreateOrder, UpdateOrder, RetrieveOrder, CancelOrder,
// ConvertQuoteToInvoice, InitiateTransfer, open orders, history, status, quick order, confirmations, picking tickets,
// receipts) and for the card processor behind ExecutePreauthorization: orders and quotes of data.json created, changed and
// read back. The card processor declines unless the server was started with --payments approve.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Server.Mobile
{
	public static class Orders
	{
		/// <summary>HandheldOrderStatus (005) Delivered; Completed and Cancelled: closed orders.</summary>
		private const int Delivered = 4, Completed = 5, Cancelled = 6;

		/// <summary>MobileOrderMode (034) Delivery.</summary>
		private const int Delivery = 1;

		/// <summary>ObjectStateType.Deleted, a line the app removed.</summary>
		private const int DeletedLine = 2;

		/// <summary>Properties the service keeps when an order is posted again (OrderState too: an order on file has none, i.e. Existing, whatever the app posts).</summary>
		private static readonly string[] mKept = { "OrderId", "OrderNumber", "SequenceNumber", "OrderDate", "CustomerId", "TruckId", "CreditCardTransactions", "CreditCardPaymentWasProcessed", "OrderState" };

		public static IEnumerable<JObject> All(Store store) => store["orders"].OfType<JObject>();

		public static JObject Find(Store store, Guid? id) => All(store).FirstOrDefault(order => id != null && order.Id("OrderId") == id);

		public static bool IsOpen(JObject order) => order.Num("HandheldStatus") < Completed;

		public static void Map(IEndpointRouteBuilder routes, Store store)
		{
			#region Orders

			routes.Post(store, "/order/v1/create", (order, user) => _Create(store, (JObject)order, user, false));
			routes.Post(store, "/order/v1/transfer/initiate", (order, user) => _Create(store, (JObject)order, user, true));

			// The posted order replaces the one on file (lines the app deleted dropped), keeping its number, date and truck.
			// A closed order is refused, but for a delivery's confirmation: submitted completed, it is updated to delivered.
			routes.Post(store, "/order/v1/update", (posted, user) =>
			{
				var stored = Find(store, posted.Id("OrderId"));
				var refusal = stored == null ? "Order not on file." : stored.Num("HandheldStatus") == Completed && posted.Num("MobileOrderMode") == Delivery && posted.Num("HandheldStatus") == Delivered ? null : _Closed(stored);
				var order = ((JObject)posted).Clone("Customer");
				foreach (var name in mKept)
				{
					order.Remove(name);
					if (stored?[name] != null) order[name] = stored[name].DeepClone();
				}
				refusal = refusal ?? _Lines(store, order);
				if (refusal != null) return Api.Refuse(refusal);
				stored.Replace(order);
				return Api.Ok(_Out(store, order));
			});

			routes.Post(store, "/order/v1/retrieve", (request, user) =>
				Find(store, request.Id("OrderId")) is JObject order ? Api.Ok(_Out(store, order)) : Api.Refuse("Order not on file."));

			routes.Post(store, "/order/v1/cancel", (request, user) =>
			{
				var order = Find(store, request.Id("OrderId"));
				var refusal = order == null ? "Order not on file." : _Closed(order);
				if (refusal != null) return Api.Refuse(refusal, new JObject { ["IsSuccess"] = false });
				order["HandheldStatus"] = Cancelled;
				order["CancelledBy"] = user;
				return Api.Ok(new JObject { ["IsSuccess"] = true });
			});

			// The quote becomes an invoice: a new order with the quote's header and lines; the quote is closed.
			routes.Post(store, "/order/v1/quote/convert", (request, user) =>
			{
				var quote = Find(store, request.Id("OrderId"));
				var refusal = quote == null ? "Quote not on file." : !quote.Flag("IsQuote") ? $"Order {quote.Str("OrderNumber")} is not a quote." : _Closed(quote);
				if (refusal != null) return Api.Refuse(refusal);
				var invoice = quote.Clone("QuoteExpirationDate", "TruckId");
				invoice["OrderId"] = Guid.NewGuid();
				invoice["OrderNumber"] = _NextNumber(store);
				invoice["OrderDate"] = J.Now;
				invoice["IsQuote"] = false;
				invoice["HandheldStatus"] = 0;
				foreach (var line in invoice.Items("OrderLines"))
				{
					line["OrderLineId"] = Guid.NewGuid();
					line["OrderId"] = invoice["OrderId"].DeepClone();
					line["IsQuote"] = false;
				}
				store["orders"].Add(invoice);
				quote["HandheldStatus"] = Completed;
				quote["ConvertedToOrderId"] = invoice["OrderId"].DeepClone();
				return Api.Ok(new JObject { ["Orders"] = new JArray(_Out(store, invoice)) });
			});

			routes.Post(store, "/order/v1/open/retrieve", (request, user) =>
			{
				var customerId = request.Id("CustomerId");
				if (Accounts.Customer(store, customerId) == null) return Api.Refuse("Customer not on file.");
				return Api.Ok(Api.Page(request, All(store).Where(o => o.Id("CustomerId") == customerId && IsOpen(o))
					.OrderByDescending(o => o.Str("OrderDate")).Select(o => _Out(store, o)), "Orders", new JObject()));
			});

			// The customer's completed orders since the configured history start, by item.
			routes.Post(store, "/order/v1/history/retrieve", (request, user) =>
			{
				var customerId = request.Id("CustomerId");
				if (Accounts.Customer(store, customerId) == null) return Api.Refuse("Customer not on file.");
				var since = store.Configuration("order").Str("OrderHistoryStartDate") ?? "";
				var lines = All(store).Where(o => o.Id("CustomerId") == customerId && o.Num("HandheldStatus") == Completed && !o.Flag("IsQuote") && string.CompareOrdinal(o.Str("OrderDate") ?? "", since) >= 0)
					.SelectMany(o => o.Items("OrderLines").Select(line => (Order: o, Line: line)));
				return Api.Ok(lines.GroupBy(x => x.Line.Str("Supplier") + " " + x.Line.Str("Part")).Select(item =>
				{
					var line = item.First().Line;
					var stocked = Inventory.Find(store, line.Id("ItemId"), line.Str("Supplier"), line.Str("Part"));
					return new JObject { ["CustomerId"] = customerId, ["Supplier"] = line["Supplier"], ["Part"] = line["Part"], ["Description1"] = line["Description"],
						["ItemType"] = (int)(stocked?.Num("ItemType") ?? line.Num("ItemType")), ["InventoryItemId"] = stocked?["InventoryItemId"], ["Location"] = line["Location"],
						["MostRecentInvoiceDate"] = item.Max(x => x.Order.Str("InvoiceDate") ?? x.Order.Str("ShipDate")),
						["OrderLineHistory"] = new JArray(item.Select(x => new JObject { ["OrderNumber"] = x.Order["OrderNumber"], ["SequenceNumber"] = x.Order["SequenceNumber"],
							["OrderDate"] = x.Order["OrderDate"], ["InvoiceDate"] = x.Order["InvoiceDate"] ?? x.Order["ShipDate"], ["InvoiceNumber"] = x.Order.Str("InvoiceNumber") ?? x.Order.Str("OrderNumber"),
							["PurchaseOrderNumber"] = x.Order["PurchaseOrder"], ["QuantityOrdered"] = x.Line.Num("QuantityOrdered"), ["QuantityShipped"] = x.Line.Num("QuantityShipped"),
							["Price"] = x.Line.Num("Price"), ["ExtendedActualPrice"] = x.Line["ExtendedPrice"], ["UnitOfMeasure"] = x.Line["UnitOfMeasure"],
							["CylinderShips"] = (int)x.Line.Num("CylindersShipped"), ["CylinderReturns"] = (int)x.Line.Num("CylindersReturned") })) };
				}).ToList());
			});

			// Each order named takes the status, unless it is closed or not on file.
			routes.Post(store, "/order/v1/status/update", (request, user) => Api.Ok(request.Ids("OrderIds").Select(id =>
			{
				var order = Find(store, id);
				var refusal = order == null ? "Order not on file." : _Closed(order);
				if (refusal == null)
				{
					order["HandheldStatus"] = (int)request.Num("HandheldStatus");
					order["HandheldStatusUsername"] = user;
				}
				return new JObject { ["OrderId"] = id, ["IsSuccess"] = refusal == null, ["ExceptionMessage"] = refusal };
			}).ToList()));

			// The front counter search: customers by code or name, a cylinder by tag, an order by number (as the
			// search type allows, all when it is 0), with the open orders of the customers found.
			routes.Post(store, "/order/v1/quickorder/retrieve", (request, user) =>
			{
				var text = request.Str("SearchText") ?? "";
				var type = (int)request.Num("FrontCounterSearchType");
				bool Searches(int flag) => type == 0 || (type & flag) != 0;
				var customers = new List<JObject>();
				var orders = new List<JObject>();
				var answer = new JObject { ["SearchText"] = text, ["MatchType"] = 0 };
				if (Searches(8))
					foreach (var order in All(store).Where(o => o.Is("OrderNumber", text.Split('-')[0])))
					{
						orders.Add(order);
						customers.Add(Accounts.Customer(store, order.Id("CustomerId")));
						answer["MatchType"] = (int)answer["MatchType"] | 4;
					}
				if (Searches(4) && store["cylinders"].OfType<JObject>().FirstOrDefault(c => c.Is("Barcode", text)) is JObject cylinder)
				{
					answer["Cylinder"] = cylinder.Clone("CylinderHistory");
					answer["CylinderOrderNumber"] = All(store).FirstOrDefault(o => IsOpen(o) && o.Items("OrderLines").Any(l => l.Items("GasSerialNumbers").Any(s => s.Is("GasSerialNumber", text))))?["OrderNumber"];
					customers.Add(Accounts.Customers(store).FirstOrDefault(c => cylinder.Str("CustomerCode") != null && c.Is("CustomerCode", cylinder.Str("CustomerCode"))));
					answer["MatchType"] = (int)answer["MatchType"] | 2;
				}
				var named = Accounts.Customers(store).Where(c => text != "" && ((Searches(1) && c.Is("CustomerCode", text)) || (Searches(2) && c.Has(text, "FirstName", "LastName", "ShippingLastName")))).ToList();
				if (named.Any()) answer["MatchType"] = (int)answer["MatchType"] | 1;
				customers = customers.Concat(named).Where(c => c != null).Distinct().ToList();
				orders.AddRange(All(store).Where(o => IsOpen(o) && !orders.Contains(o) && customers.Any(c => c.Id("CustomerId") == o.Id("CustomerId"))));
				answer["Customers"] = new JArray(customers);
				answer["Orders"] = new JArray(orders.Select(o => _Out(store, o)));
				return Api.Ok(answer);
			});

			#endregion

			#region Confirmations, payments, tickets and receipts

			routes.Post(store, "/order/v1/confirmation/send", (request, user) =>
			{
				var order = Find(store, request.Id("OrderId"));
				if (order == null) return Api.Done("Order not on file.");
				var emails = request.Texts("EmailAddresses").Where(a => !string.IsNullOrWhiteSpace(a)).ToList();
				var faxes = request.Texts("FaxNumbers").Where(a => !string.IsNullOrWhiteSpace(a)).ToList();
				if (emails.Count + faxes.Count == 0) return Api.Done("An email address or fax number is required.");
				order["ConfirmationEmailAddresses"] = string.Join(";", emails);
				order["ConfirmationFaxNumbers"] = string.Join(";", faxes);
				order["ConfirmationSentDate"] = J.Now;
				return Api.Done();
			});

			routes.Post(store, "/order/v1/creditcard/preauthorize", (request, user) => _Preauthorize(store, (JObject)request));

			routes.Post(store, "/order/v1/creditcard/transactions/retrieve", (request, user) => Api.Ok(new JObject { ["CreditCardTransactions"] = new JArray(
				All(store).Where(o => request.Ids("OrderIds").Contains(o.Id("OrderId") ?? Guid.Empty)).SelectMany(o => o.Items("CreditCardTransactions"))) }));

			routes.Post(store, "/order/v1/pickingticket/print", (request, user) =>
			{
				var order = Find(store, request.Id("OrderId"));
				if (order == null) return Api.Done("Order not on file.");
				order["PickingTicketPrinterNumber"] = (int)request.Num("PrinterNumber");
				order["TicketPriceType"] = (int)request.Num("TicketPriceType");
				order["PickingTicketPrintedDate"] = J.Now;
				return Api.Done();
			});

			// Receipts are kept for their orders; one for an order not on file only when the app asks to post it anyway.
			routes.Post(store, "/order/v1/receipt/save", (request, user) =>
			{
				var receipts = request.Items("Receipts").ToList();
				var missing = receipts.FirstOrDefault(r => Find(store, r.Id("OrderId")) == null && !r.Flag("DoPostReceiptIfOrderNotOnFile"));
				if (missing != null) return Api.Done($"Order {missing.Str("OrderNumber")} not on file.");
				foreach (var receipt in receipts)
				{
					var saved = receipt.Clone();
					saved["SavedDate"] = J.Now;
					saved["SavedBy"] = user;
					store["receipts"].Add(saved);
				}
				return receipts.Count == 0 ? Api.Done("A receipt is required.") : Api.Done();
			});

			#endregion
		}

		#region Private Methods

		private static long _NextNumber(Store store) => (long)All(store).Select(o => o.Num("OrderNumber")).DefaultIfEmpty(500000).Max() + 1;

		private static string _Closed(JObject order) =>
			IsOpen(order) ? null : $"Order {order.Str("OrderNumber")} is {(order.Num("HandheldStatus") == Cancelled ? "cancelled" : "completed")}.";

		/// <summary>The order as the service sends it, with its customer's code and what the customer pays: each line's price and
		/// tax (and its unit price, ItemPrice, that the app prices the line by: the Price on file unless the app set one), and the order's charges and taxes.</summary>
		private static JObject _Out(Store store, JObject order)
		{
			var copy = order.Clone();
			copy["CustomerCode"] = Accounts.Customer(store, order.Id("CustomerId"))?["CustomerCode"]?.DeepClone();
			foreach (var line in copy.Items("OrderLines"))
			{
				line["ItemPrice"] = line["ItemPrice"] ?? line["Price"]?.DeepClone();
				line["CustomerPortion"] = line.Num("ExtendedPrice") + line.Num("TotalTax");
			}
			copy["TotalCustomerPortion"] = copy.Items("OrderLines").Sum(line => line.Num("CustomerPortion")) +
				new[] { "DeliveryCharge", "HazzardousCharge", "TotalTax", "Freight", "Discount", "Other", "DepositAmount" }.Sum(copy.Num);
			return copy;
		}

		/// <summary>A new order (or warehouse transfer) for a customer on file: a new number, lines priced; on file it is no longer New (the app's OrderState is dropped).</summary>
		private static IResult _Create(Store store, JObject posted, string user, bool transfer)
		{
			// A new order names its customer by the Customer it carries (the app sets no CustomerId on it).
			if (posted.Id("CustomerId") == null && posted["Customer"] is JObject customer) posted["CustomerId"] = customer["CustomerId"]?.DeepClone();
			if (Accounts.Customer(store, posted.Id("CustomerId")) == null) return Api.Refuse("Customer not on file.");
			if (Find(store, posted.Id("OrderId")) != null) return Api.Refuse("Order already on file.");
			var order = posted.Clone("Customer", "OrderState");
			order["OrderId"] = posted.Id("OrderId") ?? Guid.NewGuid();
			order["OrderNumber"] = _NextNumber(store);
			order["SequenceNumber"] = 0;
			order["OrderDate"] = posted.Str("OrderDate") ?? J.Now;
			order["OrderEnteredByInitials"] = posted.Str("OrderEnteredByInitials") ?? store.Initials(user);
			order["DestinationBranch"] = posted.Str("DestinationBranch") ?? Accounts.Customer(store, posted.Id("CustomerId")).Str("BranchCode");
			if (transfer) order["IsWarehouseTransfer"] = true;
			var refusal = _Lines(store, order);
			if (refusal != null) return Api.Refuse(refusal);
			store["orders"].Add(order);
			return Api.Ok(_Out(store, order));
		}

		/// <summary>Drops the lines the app deleted; numbers and prices the others (the customer's price unless one is set), or the item a line names that isn't on file.</summary>
		private static string _Lines(Store store, JObject order)
		{
			var lines = order.Items("OrderLines").Where(line => line.Num("OrderLineState") != DeletedLine).ToList();
			for (var index = 0; index < lines.Count; index++)
			{
				var line = lines[index];
				var item = Inventory.Find(store, line.Id("ItemId"), line.Str("Supplier"), line.Str("Part"));
				if (item == null && !line.Flag("IsNonStockSpecial") && !line.Flag("IsFeeLine")) return $"Item {line.Str("Supplier")} {line.Str("Part")} not on file.";
				line.Remove("OrderLineState");
				line["OrderId"] = order["OrderId"].DeepClone();
				line["OrderNumber"] = order["OrderNumber"].DeepClone();
				line["LineNumber"] = line.Str("LineNumber") ?? (index + 1).ToString();
				if (item != null)
				{
					line["ItemId"] = item["InventoryItemId"].DeepClone();
					if (line.Str("Price") == null)
					{
						var price = new JObject { ["UnitOfMeasure"] = item.Items("UnitsOfMeasure").FirstOrDefault(u => u.Is("Name", line.Str("UnitOfMeasure")))?.DeepClone() };
						Accounts.Price(store, order.Id("CustomerId"), item, price);
						line["Price"] = price["UnitPrice"];
					}
				}
				line["ExtendedPrice"] = (line.Str("OverridePrice") != null ? line.Num("OverridePrice") : line.Num("Price")) * line.Num("QuantityOrdered");
			}
			order["OrderLines"] = new JArray(lines);
			return null;
		}

		/// <summary>The card processor: an approval (when the server approves) records the transaction on the order and, when asked, saves the card as an autopay
		/// under the branch merchant's credential, from today through its expiry month.</summary>
		private static IResult _Preauthorize(Store store, JObject request)
		{
			var order = Find(store, request.Id("OrderId"));
			if (order == null) return Api.Refuse("Order not on file.");
			if (request.Num("Amount") <= 0) return Api.Refuse("The amount must be more than zero.");
			var number = request.Str("CreditCardNumber") ?? "";
			var autoPay = store["autoPays"].OfType<JObject>().FirstOrDefault(a => request.Id("CreditCardAutoPayId") != null && a.Id("CreditCardAutoPayId") == request.Id("CreditCardAutoPayId"));
			var lastDigits = autoPay?.Str("LastDigitsOfCardNumber") ?? (number.Length >= 4 ? number.Substring(number.Length - 4) : null);
			var answer = new JObject { ["CardType"] = request.Str("CreditCardType"), ["CardNumber"] = lastDigits == null ? null : "************" + lastDigits };
			if (!store.ApprovesPayments || lastDigits == null)
			{
				answer["ResponseMessage"] = lastDigits == null ? "Declined: no card number." : "Declined.";
				return Api.Ok(answer);
			}

			var code = new Random().Next(100000, 999999).ToString();
			var routing = Guid.NewGuid().ToString("N");
			answer["IsValid"] = true;
			answer["AuthorizationCode"] = code;
			answer["TransactionRoutingIdentifier"] = routing;
			answer["ResponseMessage"] = "Approved.";
			answer["IsSaveCardValid"] = request.Flag("SaveCard");
			var cardType = Enum.TryParse<IxreVio.MobileCore.Models.Enums.CreditCardType>(request.Str("CreditCardType")?.Replace(" ", ""), true, out var type) ? (int)type : (int)(autoPay?.Num("CreditCardCompany") ?? 6);
			var names = (request.Str("CardHolderName") ?? "").Split(' ', 2);
			int year = (int)request.Num("ExpirationYear"), month = Math.Min(12, Math.Max(1, (int)request.Num("ExpirationMonth")));
			order.List("CreditCardTransactions").Add(new JObject { ["OrderId"] = order["OrderId"].DeepClone(), ["OrderNumber"] = order["OrderNumber"].DeepClone(),
				["SequenceNumber"] = order["SequenceNumber"]?.DeepClone() ?? 0, ["Amount"] = request.Num("Amount"), ["AuthorizationCode"] = code, ["TransactionRoutingIdentifier"] = routing,
				["CardNumber"] = answer["CardNumber"].DeepClone(), ["CardType"] = cardType, ["CardFirstName"] = names[0], ["CardLastName"] = names.Length > 1 ? names[1] : null,
				["CustomerNumber"] = request.Str("CustomerCode"), ["Status"] = 1, ["TransactionType"] = "Preauthorization", ["CreationDate"] = J.Now, ["TransactionDateTime"] = J.Now });
			order["CreditCardPaymentWasProcessed"] = true;
			if (request.Flag("SaveCard") && autoPay == null)
				store["autoPays"].Add(new JObject { ["CustomerId"] = order["CustomerId"].DeepClone(), ["CreditCardAutoPayId"] = Guid.NewGuid(),
					["CcdCredentialId"] = store["branches"].OfType<JObject>().FirstOrDefault(b => b.Is("BranchCode", request.Str("Branch")))?["Merchant"]?["CredentialId"]?.DeepClone(),
					["CreditCardCompany"] = cardType, ["LastDigitsOfCardNumber"] = lastDigits, ["FirstName"] = names[0], ["LastName"] = names.Length > 1 ? names[1] : null,
					["ExpirationDate"] = new DateTime(year <= 0 ? DateTime.Today.Year : year < 100 ? 2000 + year : year, month, 1).AddMonths(1).AddDays(-1).ToString("yyyy-MM-ddTHH:mm:ss"),
					["StartDate"] = DateTime.Today.ToString("yyyy-MM-ddTHH:mm:ss"), ["ActiveStatus"] = 1, ["IsNewCard"] = false, ["UseInOrderEntry"] = request.Flag("UseAutopayInOrderEntry") });
			return Api.Ok(answer);
		}

		#endregion
	}
}
