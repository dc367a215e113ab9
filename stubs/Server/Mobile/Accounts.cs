// Stand-in for the mobile service's account routes (IMobileServiceV1 SearchCustomers, SearchTimsCustomers, RetrieveFullCustomers,
// prospects, contacts, notes, tasks, interactions, autopay, A/R documents, contracts, customer cylinders and balances,
// RetrieveCustomerPrice): customers and prospects of data.json, read and changed by the calls; prices from the item's list
// price or the customer's price contract.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Server.Mobile
{
	public static class Accounts
	{
		public static IEnumerable<JObject> Customers(Store store) => store["customers"].OfType<JObject>();

		public static JObject Customer(Store store, Guid? id) => Customers(store).FirstOrDefault(customer => id != null && customer.Id("CustomerId") == id);

		/// <summary>Sets a Price's (034) ListPrice and UnitPrice for its UnitOfMeasure: the item's list price, or the customer's price contract in force.</summary>
		public static void Price(Store store, Guid? customerId, JObject item, JObject price)
		{
			var contract = store["contracts"].OfType<JObject>().Where(c => c.Id("CustomerId") == customerId).SelectMany(c => c.Items("PriceContracts"))
				.FirstOrDefault(c => c.Is("Supplier", item.Str("Supplier")) && c.Is("Part", item.Str("Part")) && _InForce(c));
			var count = Math.Max(1, price["UnitOfMeasure"].Num("Count"));
			price["ListPrice"] = item.Num("ListPrice") * count;
			price["UnitPrice"] = (contract?.Num("ContractPrice") ?? item.Num("ListPrice")) * count;
		}

		public static void Map(IEndpointRouteBuilder routes, Store store)
		{
			#region Customers and prospects

			// Customer search posts to /account; a customer with no criteria set gets every customer and prospect.
			routes.Post(store, "/account/v1/search", (criteria, user) =>
			{
				string code = criteria.Str("CustomerCode"), text = criteria.Str("SearchText");
				var id = criteria.Id("CustomerId");
				return Api.Ok(Customers(store).Where(customer =>
					(code == null || customer.Is("CustomerCode", code)) && (id == null || customer.Id("CustomerId") == id) &&
					(text == null || customer.Has(text, "CustomerCode", "FirstName", "LastName", "ContactName", "PhoneNumber", "ShippingAddressLine1", "ShippingCity", "BillingCity"))).ToList());
			});

			// The customer download: customers (not prospects) of the salespeople, ids, code and text named.
			routes.Post(store, "/account/v1/list/search", (request, user) => Api.Ok(Customers(store)
				.Where(customer => !customer.Flag("IsProspect") && _Selected(customer, request) && (request.Str("CustomerCode") == null || customer.Is("CustomerCode", request.Str("CustomerCode"))))
				.Select(customer => _Full(store, customer, user)).ToList()));

			routes.Post(store, "/account/v1/retrieve", (request, user) =>
				Api.Ok(request.Ids("Values").Select(id => Customer(store, id)).Where(customer => customer != null).Select(customer => _Full(store, customer, user)).ToList()));

			// Prospects of the salespeople and text named, or the accounts whose ids are named.
			routes.Post(store, "/account/v1/prospect/retrieve", (request, user) => Api.Ok(Api.Page(request, Customers(store)
				.Where(customer => (request.Ids("CustomerIds").Any() || customer.Flag("IsProspect")) && _Selected(customer, request))
				.Select(customer => _Full(store, customer, user)), "Prospects", new JObject())));

			routes.Post(store, "/account/v1/prospect/create", (request, user) =>
			{
				var code = request.Str("CustomerCode") ?? "P" + (Customers(store).Select(c => int.TryParse(c.Str("CustomerCode")?.Substring(1), out var n) ? n : 0).Max() + 1);
				if (Customers(store).Any(customer => customer.Is("CustomerCode", code))) return Api.Refuse($"Customer {code} already on file.");
				var prospect = new JObject { ["CustomerId"] = Guid.NewGuid(), ["CustomerCode"] = code, ["BillToCustomerCode"] = code, ["AccountOpenedDate"] = J.Now,
					["Contacts"] = new JArray(), ["Notes"] = new JArray(), ["Tasks"] = new JArray(), ["CustomerSuspendedReasons"] = new JArray() };
				var refusal = _SetProspect(store, prospect, request, user);
				if (refusal != null) return Api.Refuse(refusal);
				store["customers"].Add(prospect);
				return Api.Ok(_Full(store, prospect, user));
			});

			// A prospect is named by its code; every field of the request is set (absent ones cleared).
			routes.Post(store, "/account/v1/prospect/update", (request, user) =>
			{
				var prospect = Customers(store).FirstOrDefault(customer => request.Str("CustomerCode") != null && customer.Is("CustomerCode", request.Str("CustomerCode")));
				if (prospect == null) return Api.Refuse($"Prospect {request.Str("CustomerCode")} not on file.");
				var refusal = _SetProspect(store, prospect, request, user);
				return refusal != null ? Api.Refuse(refusal) : Api.Ok(_Full(store, prospect, user));
			});

			// An interaction goes into the account's pipeline history (AccountCalled, AccountEmailed, AccountVisited).
			routes.Post(store, "/account/v1/interaction/record", (request, user) =>
			{
				var customer = Customer(store, request.Id("CustomerId"));
				if (customer == null) return Api.Done("Customer not on file.");
				_History(customer, 6 + (int)request.Num("InteractionType"), user, new JObject { ["CustomerInterationId"] = Guid.NewGuid(), ["EventDate"] = request.Str("InteractionDate") ?? J.Now,
					["NoteTitle"] = request["OutcomeTitle"]?.DeepClone(), ["NoteData"] = request["OutcomeDetails"]?.DeepClone(), ["Contact"] = request["CustomerContact"]?.DeepClone() });
				return Api.Done();
			});

			#endregion

			#region Contacts, notes and tasks

			routes.Post(store, "/account/v1/contact/create", (contact, user) =>
			{
				var customer = Customer(store, contact.Id("CustomerId"));
				if (customer == null) return Api.Refuse("Customer not on file.");
				if (contact.Str("Contact") == null) return Api.Refuse("A contact name is required.");
				var created = ((JObject)contact).Clone("IsNewContact");
				created["DefaultCustContactId"] = Guid.NewGuid();
				created["LastUsed"] = J.Now;
				customer.List("Contacts").Add(created);
				return Api.Ok(new[] { created });
			});

			routes.Post(store, "/account/v1/contact/update", (contact, user) =>
			{
				var stored = _Find(store, "Contacts", "DefaultCustContactId", contact.Id("DefaultCustContactId"));
				if (stored == null) return Api.Refuse("Contact not on file.");
				if (contact.Str("Contact") == null) return Api.Refuse("A contact name is required.");
				var updated = ((JObject)contact).Clone("IsNewContact");
				updated["CustomerId"] = stored["CustomerId"].DeepClone();
				updated["LastUsed"] = J.Now;
				stored.Replace(updated);
				return Api.Ok(new[] { updated });
			});

			routes.Post(store, "/account/v1/contact/delete", (request, user) =>
			{
				var stored = _Find(store, "Contacts", "DefaultCustContactId", request.Id("Id"));
				if (stored == null) return Api.Done("Contact not on file.");
				stored.Remove();
				return Api.Done();
			});

			routes.Post(store, "/account/v1/note/create", (note, user) => _Add(store, (JObject)note, note.Id("CustomerId"), "Notes", user));
			routes.Post(store, "/account/v1/note/update", (note, user) => _Update(store, (JObject)note, "Notes", user));
			routes.Post(store, "/account/v1/note/retrieve", (request, user) =>
				Customer(store, request.Id("CustomerId")) is JObject customer ? Api.Ok(customer.Items("Notes").ToList()) : Api.Refuse("Customer not on file."));

			// A task for each customer named; a title, text or due date left out comes from the task template.
			routes.Post(store, "/account/v1/task/create", (request, user) =>
			{
				var template = store.Configuration("notes").Items("TaskTemplates").FirstOrDefault(t => request.Id("TemplateId") != null && t.Id("TaskDefinitionId") == request.Id("TemplateId"));
				var task = ((JObject)request).Clone("CustomerIds", "NoteCategories");
				task["Categories"] = request["NoteCategories"]?.DeepClone() ?? new JArray();
				task["Title"] = request.Str("Title") ?? template?.Str("TaskTitle");
				task["Text"] = request.Str("Text") ?? template?.Str("TaskText");
				task["DueDate"] = request.Str("DueDate") ?? DateTime.Today.AddDays((double)(template?.Num("FollowUpDaysFromCreation") ?? 0)).ToString("yyyy-MM-ddTHH:mm:ss");
				var created = new JArray();
				foreach (var customerId in request.Ids("CustomerIds"))
				{
					var result = _Add(store, task, customerId, "Tasks", user, created);
					if (result != null) return result;
				}
				return created.Count == 0 ? Api.Refuse("A customer is required.") : Api.Ok(created);
			});

			routes.Post(store, "/account/v1/task/update", (task, user) => _Update(store, (JObject)task, "Tasks", user));

			// The tasks of the customers named, or of every customer when none is.
			routes.Post(store, "/account/v1/task/retrieve", (request, user) =>
			{
				var ids = request.Ids("CustomerIds");
				return Api.Ok(Customers(store).Where(c => ids.Count == 0 || ids.Contains(c.Id("CustomerId") ?? Guid.Empty)).SelectMany(c => c.Items("Tasks")).ToList());
			});

			#endregion

			#region Account details

			routes.Post(store, "/account/v1/autopay/retrieve", (request, user) => Api.Ok(new JObject
				{ ["AutoPays"] = new JArray(store["autoPays"].OfType<JObject>().Where(autoPay => autoPay.Id("CustomerId") == request.Id("CustomerId"))) }));

			// The documents of the bill-to account (the customer's own code when it has none); current is what isn't past due.
			routes.Post(store, "/account/v1/ardocuments/retrieve", (request, user) =>
			{
				var customer = Customer(store, request.Id("CustomerId"));
				if (customer == null) return Api.Refuse("Customer not on file.");
				var code = request.Str("CustomerCode") ?? customer.Str("BillToCustomerCode") ?? customer.Str("CustomerCode");
				var documents = store["arDocuments"].OfType<JObject>().Where(d => d.Is("CustomerCode", code)).OrderByDescending(d => d.Str("DocumentDate")).ToList();
				return Api.Ok(Api.Page(request, documents, "AccountsReceivableDocumentInfo", new JObject { ["CustomerCode"] = code,
					["TotalCurrentAmount"] = documents.Where(d => d.Num("DaysPastDue") <= 0).Sum(d => d.Num("Balance")),
					["TotalPastDueAmount"] = documents.Where(d => d.Num("DaysPastDue") > 0).Sum(d => d.Num("Balance")) }));
			});

			routes.Post(store, "/account/v1/contracts/retrieve", (request, user) =>
			{
				var id = request.Id("CustomerId");
				if (Customer(store, id) == null) return Api.Refuse("Customer not on file.");
				return Api.Ok(store["contracts"].OfType<JObject>().FirstOrDefault(c => c.Id("CustomerId") == id) ??
					new JObject { ["CustomerId"] = id, ["PriceContracts"] = new JArray(), ["CylinderRentalContracts"] = new JArray(), ["TaxCodeContracts"] = new JArray() });
			});

			routes.Post(store, "/account/v1/cylinders/retrieve", (request, user) =>
			{
				var customer = Customer(store, request.Id("Id"));
				if (customer == null) return Api.Refuse("Customer not on file.");
				return Api.Ok(new JObject { ["Cylinders"] = new JArray(_CylindersAt(store, customer.Str("CustomerCode")).Select(c => c.Clone("CylinderHistory"))) });
			});

			// The cylinders at the customer by rental group and item, with the rental contract's rate.
			routes.Post(store, "/account/v1/cylinders/summaries/retrieve", (request, user) =>
			{
				var code = request.Str("CustomerCode");
				var customer = Customers(store).FirstOrDefault(c => code != null && c.Is("CustomerCode", code));
				if (customer == null) return Api.Refuse($"Customer {code} not on file.");
				var rentals = store["contracts"].OfType<JObject>().Where(c => c.Id("CustomerId") == customer.Id("CustomerId")).SelectMany(c => c.Items("CylinderRentalContracts")).ToList();
				return Api.Ok(_CylindersAt(store, code).GroupBy(c => Inventory.Find(store, null, c.Str("Supplier"), c.Str("Part"))?.Str("CylinderRentalGroup") ?? "").Select(group =>
				{
					var contract = rentals.FirstOrDefault(r => r.Is("CylinderRentalGroup", group.Key));
					var summary = _Balance(new JObject { ["CustomerCode"] = code, ["RentalGroup"] = group.Key,
						["RentalGroupDescription"] = contract?.Str("CylinderRentalGroupDescription") ?? group.Key, ["CustomerOwned"] = group.Count(c => c.Num("OwnershipType") == 1) }, group.Count());
					summary["CurrentCylinders"] = new JArray(group.GroupBy(c => c.Str("Supplier") + " " + c.Str("Part")).Select(item => _Balance(new JObject { ["Supplier"] = item.First()["Supplier"],
						["Part"] = item.First()["Part"], ["ItemDescription"] = item.First()["ItemDescription"], ["RentalGroup"] = group.Key, ["CustomerOwnedQuantity"] = item.Count(c => c.Num("OwnershipType") == 1),
						["RentalRate"] = contract?.Num("ContractPrice") ?? 0, ["RentalMethod"] = (int)(contract?.Num("RentalCalculationMethod") ?? 0) }, item.Count())));
					return summary;
				}).ToList());
			});

			routes.Post(store, "/v1/account/inventory/price", (request, user) =>
			{
				var customerId = request.Id("CustomerId");
				if (Customer(store, customerId) == null) return Api.Refuse("Customer not on file.");
				foreach (var price in request.Items("Prices"))
				{
					var item = Inventory.Find(store, null, price.Str("Supplier"), price.Str("Part"));
					if (item == null) return Api.Refuse($"Item {price.Str("Supplier")} {price.Str("Part")} not on file.");
					Price(store, customerId, item, price);
				}
				return Api.Ok(request);
			});

			#endregion
		}

		#region Private Methods

		private static bool _InForce(JObject contract) =>
			!(DateTime.TryParse(contract.Str("StartDate"), out var start) && start > DateTime.Today) &&
			!(DateTime.TryParse(contract.Str("ExpirationDate"), out var end) && end < DateTime.Today);

		/// <summary>The customer as the service sends it: its salesperson and whether it is the signed-in user's.</summary>
		private static JObject _Full(Store store, JObject customer, string user)
		{
			var full = customer.Clone();
			full["Salesperson"] = store["salespeople"].OfType<JObject>().FirstOrDefault(s => s.Id("SalespersonId") == customer.Id("SalesPersonId"))?.DeepClone();
			full["IsMyCustomer"] = customer.Is("SalesPersonUsername", user);
			return full;
		}

		/// <summary>Whether the customer is among the ids, salespeople (numbers) and search text (bill-to, ship-to or both names) of a list request.</summary>
		private static bool _Selected(JObject customer, JToken request)
		{
			var ids = request.Ids("CustomerIds");
			var people = request.Texts("SalesPersons").Append(request.Str("SalesPerson")).Where(p => p != null).ToList();
			var text = request.Str("SearchText");
			var type = request.Num("CustomerSearchType");
			return (ids.Count == 0 || ids.Contains(customer.Id("CustomerId") ?? Guid.Empty)) && (people.Count == 0 || people.Any(p => customer.Is("SalesPersonNumber", p))) &&
				(text == null || customer.Has(text, "CustomerCode", "ContactName", "PhoneNumber") || (type != 1 && customer.Has(text, "FirstName", "LastName", "BillingAddressLine1", "BillingCity")) ||
				(type != 0 && customer.Has(text, "ShippingFirstName", "ShippingLastName", "ShippingAddressLine1", "ShippingCity")));
		}

		/// <summary>Sets a prospect from a CustomerRequest (034): the address as ship-to and bill-to, the salesperson and tax code by code; a new workflow state goes into its history.</summary>
		private static string _SetProspect(Store store, JObject prospect, JToken request, string user)
		{
			if (request.Str("LastName") == null) return "A name is required.";
			var salesperson = store["salespeople"].OfType<JObject>().FirstOrDefault(s => s.Is("Number", request.Str("Salesperson")));
			if (salesperson == null) return $"Salesperson {request.Str("Salesperson")} not on file.";
			var taxCode = store["taxCodes"].OfType<JObject>().FirstOrDefault(t => t.Is("Code", request.Str("TaxCode")));
			if (taxCode == null) return $"Tax code {request.Str("TaxCode")} not on file.";

			var created = prospect["WorkflowState"] == null;
			var stateChanged = !prospect.Is("WorkflowState", request.Str("WorkflowState"));
			foreach (var name in new[] { "LastName", "ContactName", "ContactPhoneNumber", "BranchCode", "Territory", "NextCallDate", "SalesProjection", "WorkflowState" })
				prospect[name] = request[name]?.DeepClone();
			foreach (var name in new[] { "CategoryColor", "Priority" })
				prospect[name] = request[name]?.DeepClone() ?? 0;
			prospect["IsProspect"] = request.Flag("IsProspect");
			prospect["PhoneNumber"] = request.Str("PhoneNumber");
			prospect["ShippingLastName"] = request.Str("LastName");
			foreach (var (from, to) in new[] { ("AddressLine1", "AddressLine1"), ("AddressLine2", "AddressLine2"), ("City", "City"), ("State", "State"), ("Zip", "Zip") })
				prospect["Shipping" + to] = prospect["Billing" + to] = request.Str(from);
			prospect["SalesPersonId"] = salesperson["SalespersonId"].DeepClone();
			prospect["SalesPersonNumber"] = salesperson["Number"].DeepClone();
			prospect["SalesPersonName"] = salesperson["Name"].DeepClone();
			prospect["SalesPersonUsername"] = salesperson["Username"].DeepClone();
			prospect["TaxCode"] = taxCode.DeepClone();
			if (created || stateChanged) _History(prospect, created ? 1 : 2, user, new JObject { ["EventDate"] = J.Now, ["WorkflowStateDescription"] = request.Str("WorkflowState") });
			return null;
		}

		/// <summary>Adds an entry (SalesPipelineAccountHistoryEntryType) to the account's pipeline history, newest first.</summary>
		private static void _History(JObject customer, int type, string user, JObject entry)
		{
			entry["SalesPipelineAccountHistoryEntryType"] = type;
			entry["Username"] = user;
			customer.List("SalesPipelineAccountHistory").Insert(0, entry);
		}

		/// <summary>The note, task or contact with that id, whichever customer holds it.</summary>
		private static JObject _Find(Store store, string list, string key, Guid? id) =>
			id == null ? null : Customers(store).SelectMany(customer => customer.Items(list)).FirstOrDefault(record => record.Id(key) == id);

		/// <summary>Adds a note or task to the customer with a new id and dates, created by the user's initials unless named; null when added (into created when given).</summary>
		private static IResult _Add(Store store, JObject posted, Guid? customerId, string list, string user, JArray created = null)
		{
			var customer = Customer(store, customerId);
			if (customer == null) return Api.Refuse("Customer not on file.");
			if (posted.Str("Title") == null && posted.Str("Text") == null) return Api.Refuse("A title or text is required.");
			var note = posted.Clone("IsLocalToApp");
			note["NoteId"] = Guid.NewGuid();
			note["CustomerId"] = customerId;
			note["CreatedBy"] = posted.Str("CreatedBy") ?? store.Initials(user);
			note["CreatedOnDate"] = note["LastModifiedDate"] = J.Now;
			customer.List(list).Add(note);
			if (created != null) created.Add(note.DeepClone());
			return created != null ? null : Api.Ok(new[] { note });
		}

		/// <summary>Replaces a note or task by its id, keeping its customer and creation.</summary>
		private static IResult _Update(Store store, JObject posted, string list, string user)
		{
			var stored = _Find(store, list, "NoteId", posted.Id("NoteId"));
			if (stored == null) return Api.Refuse(list == "Tasks" ? "Task not on file." : "Note not on file.");
			if (posted.Str("Title") == null && posted.Str("Text") == null) return Api.Refuse("A title or text is required.");
			var note = posted.Clone("IsLocalToApp");
			foreach (var name in new[] { "CustomerId", "CreatedBy", "CreatedOnDate" })
				note[name] = stored[name]?.DeepClone();
			note["LastModifiedDate"] = J.Now;
			stored.Replace(note);
			return Api.Ok(new[] { note });
		}

		private static IEnumerable<JObject> _CylindersAt(Store store, string customerCode) => store["cylinders"].OfType<JObject>().Where(c => customerCode != null && c.Is("CustomerCode", customerCode));

		/// <summary>A balance of cylinders held with no ships or returns since the start of the period.</summary>
		private static JObject _Balance(JObject balance, int count)
		{
			balance["BeginningBalance"] = balance["EndingBalance"] = balance["NetBalance"] = count;
			return balance;
		}

		#endregion
	}
}
