// Stand-in for the mobile service's account routes (IMobileServiceV1 SearchCustomers, RetrieveCustomerPrice):
// customers and prospects of data.json, prices from the item's list price or the customer's price contract.
using System;
using System.Linq;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Server.Mobile
{
	public static class Accounts
	{
		public static void Map(IEndpointRouteBuilder routes, Store store)
		{
			// Customer search posts to /account; a customer with no criteria set gets every customer and prospect.
			routes.Post(store, "/account/v1/search", (criteria, user) =>
			{
				string code = criteria.Str("CustomerCode"), text = criteria.Str("SearchText");
				var id = criteria.Id("CustomerId");
				return Api.Ok(store["customers"].OfType<JObject>().Where(customer =>
					(code == null || customer.Is("CustomerCode", code)) && (id == null || customer.Id("CustomerId") == id) &&
					(text == null || customer.Has(text, "CustomerCode", "FirstName", "LastName", "ContactName", "PhoneNumber", "ShippingAddressLine1", "ShippingCity", "BillingCity"))).ToList());
			});

			routes.Post(store, "/v1/account/inventory/price", (request, user) =>
			{
				var customerId = request.Id("CustomerId");
				if (!store["customers"].OfType<JObject>().Any(customer => customer.Id("CustomerId") == customerId)) return Api.Refuse("Customer not on file.");
				var contracts = store["contracts"].OfType<JObject>().Where(contract => contract.Id("CustomerId") == customerId).SelectMany(contract => contract.Items("PriceContracts")).ToList();
				foreach (var price in request.Items("Prices"))
				{
					string supplier = price.Str("Supplier"), part = price.Str("Part");
					var item = Inventory.Find(store, null, supplier, part);
					if (item == null) return Api.Refuse($"Item {supplier} {part} not on file.");
					var contract = contracts.FirstOrDefault(c => c.Is("Supplier", supplier) && c.Is("Part", part) && _InForce(c));
					var count = Math.Max(1, price["UnitOfMeasure"].Num("Count"));
					price["ListPrice"] = item.Num("ListPrice") * count;
					price["UnitPrice"] = (contract?.Num("ContractPrice") ?? item.Num("ListPrice")) * count;
				}
				return Api.Ok(request);
			});
		}

		private static bool _InForce(JObject contract) =>
			!(DateTime.TryParse(contract.Str("StartDate"), out var start) && start > DateTime.Today) &&
			!(DateTime.TryParse(contract.Str("ExpirationDate"), out var end) && end < DateTime.Today);
	}
}
