// Stand-in for the mobile service's inventory routes (IMobileServiceV1 SearchInventory, RetrieveMatchingInventory, RetrieveExactInventory, RetrieveInventory,
// RetrieveInventoryLocations, CreateLocationFromStandard, PriceTimsInventory): items of data.json with their locations, bins,
// lots and serials, priced for a customer.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Server.Mobile
{
	public static class Inventory
	{
		public static IEnumerable<JObject> Items(Store store) => store["inventory"].OfType<JObject>();

		public static IEnumerable<JObject> Locations(Store store) => Items(store).SelectMany(item => item.Items("Locations"));

		public static JObject Find(Store store, Guid? id, string supplier, string part) =>
			Items(store).FirstOrDefault(item => id != null ? item.Id("InventoryItemId") == id : item.Is("Supplier", supplier) && item.Is("Part", part));

		public static void Map(IEndpointRouteBuilder routes, Store store)
		{
			// The search text matches part, supplier, descriptions and manufacturer's number in part, or supplier and part (as the app
			// writes an item: "AIR OX300"), a UPC, lot or serial number whole;
			// a location named keeps only items stocked there. A lot-number search (that search type alone) matches lot numbers only.
			routes.Post(store, "/inventory/v1/search", (criteria, user) =>
			{
				string text = criteria.Str("SearchText"), supplier = criteria.Str("Supplier"), part = criteria.Str("Part");
				return Api.Ok(_Search(store, text, supplier, part, _Codes(criteria), criteria.Num("RetrieveMatchingInventoryType") == LotNumberSearch));
			});

			// The items the search text matches as above; the gas, hardgood and rental locations named keep only items stocked there.
			routes.Post(store, "/inventory/v1/matching/retrieve", (request, user) =>
			{
				var codes = new[] { request.Str("GasLocation"), request.Str("HardgoodLocation"), request.Str("RentalLocation") }.Where(code => code != null).ToArray();
				return Api.Ok(new JObject { ["InventoryItems"] = new JArray(_Search(store, request.Str("SearchText"), null, null, codes.Length == 0 ? null : codes)) });
			});

			// Each requested supplier and part on file, at the requested location and priced there for the request's customer in the
			// unit of measure named (the item's first when none is).
			routes.Post(store, "/inventory/v1/exact/retrieve", (request, user) =>
			{
				var items = new List<JObject>();
				foreach (var value in request.Items("Items"))
				{
					if (!(Find(store, null, value.Str("Supplier"), value.Str("Part")) is JObject item)) continue;
					var code = value.Str("Location");
					var exact = _At(item, code == null ? null : new[] { code });
					foreach (var location in exact.Items("Locations"))
						location["Prices"] = new JArray(_Price(store, request.Id("CustomerId"), item, value, _Unit(item, value.Str("UnitOfMeasure")), location.Str("Location")));
					items.Add(exact);
				}
				return Api.Ok(items);
			});

			routes.Post(store, "/inventory/v1/retrieve", (request, user) => Api.Ok(request.Items("Values")
				.Select(value => Find(store, value.Id("InventoryItemId"), value.Str("Supplier"), value.Str("Part")) is JObject item ? _At(item, _Codes(value)) : null)
				.Where(item => item != null).ToList()));

			routes.Post(store, "/inventory/v1/location/retrieve", (request, user) => Api.Ok(request.Items("Values").SelectMany(value =>
				Locations(store).Where(location => value.Id("InventoryLocationId") is Guid id ? location.Id("InventoryLocationId") == id
					: value.Id("InventoryId") is Guid itemId ? location.Id("InventoryId") == itemId
					: location.Is("Supplier", value.Str("Supplier")) && location.Is("Part", value.Str("Part")) && (value.Str("Location") == null || location.Is("Location", value.Str("Location")))))
				.Distinct().ToList()));

			// A new location of an item takes its bins and settings from the item's standard location, and no stock.
			routes.Post(store, "/inventory/v1/location/createfromstandard", (posted, user) =>
			{
				var item = Find(store, posted.Id("InventoryId"), posted.Str("Supplier"), posted.Str("Part"));
				if (item == null) return Api.Refuse("Item not on file.");
				var code = posted.Str("Location");
				var place = store["locations"].OfType<JObject>().FirstOrDefault(l => code != null && l.Is("LocationCode", code));
				if (place == null) return Api.Refuse($"Location {code} not on file.");
				return Api.Ok(item.Items("Locations").FirstOrDefault(l => l.Is("Location", code)) ?? AddLocation(store, item, code, posted));
			});

			// A price (CustomerPrice) for each item criteria names, in the unit of measure named (the item's first when none is).
			routes.Post(store, "/inventory/v1/price", (request, user) =>
			{
				var customerId = request.Id("CustomerId");
				if (Accounts.Customer(store, customerId) == null) return Api.Refuse("Customer not on file.");
				var prices = new JArray();
				foreach (var criteria in request.Items("Criterias"))
				{
					string supplier = criteria.Str("Supplier"), part = criteria.Str("Part"), unitName = criteria.Str("UnitOfMeasure");
					var item = Find(store, null, supplier, part);
					if (item == null) return Api.Refuse($"Item {supplier} {part} not on file.");
					var unit = _Unit(item, unitName);
					if (unit == null) return Api.Refuse($"Unit of measure {unitName} not on file for item {supplier} {part}.");
					prices.Add(new JObject { ["CustomerId"] = customerId, ["Prices"] = new JArray(_Price(store, customerId, item, criteria, unit, criteria.Str("Location"))) });
				}
				return Api.Ok(new JObject { ["Prices"] = prices });
			});
		}

		/// <summary>A new location of the item (the posted properties set), with the bins and settings of its standard location and no stock.</summary>
		public static JObject AddLocation(Store store, JObject item, string code, JToken posted = null)
		{
			var standard = item.Items("Locations").FirstOrDefault(l => l.Is("Location", store.Configuration("application").Str("StandardLocation")));
			var created = standard?.Clone("Lots", "HardgoodSerialNumbers", "Cylinders", "Rentals") ?? new JObject();
			if (posted != null) created.CopyFrom(posted, false);
			created["InventoryLocationId"] = Guid.NewGuid();
			created["InventoryId"] = item["InventoryItemId"].DeepClone();
			created["Supplier"] = item["Supplier"].DeepClone();
			created["Part"] = item["Part"].DeepClone();
			created["Location"] = code;
			created["Description"] = store["locations"].OfType<JObject>().FirstOrDefault(l => l.Is("LocationCode", code))?["Description"]?.DeepClone();
			created["QuantityOnHand"] = 0;
			created["QuantityCommitted"] = 0;
			item.List("Locations").Add(created);
			return created;
		}

		/// <summary>The item's unit of measure of that name, or its first when no name is given.</summary>
		private static JToken _Unit(JObject item, string unitName) => item.Items("UnitsOfMeasure").FirstOrDefault(u => unitName == null || u.Is("Name", unitName));

		/// <summary>A price (CustomerPrice) of the item the criteria names, for the customer at the location, in the unit given.</summary>
		private static JObject _Price(Store store, Guid? customerId, JObject item, JToken criteria, JToken unit, string location)
		{
			var price = new JObject { ["Supplier"] = criteria.Str("Supplier"), ["Part"] = criteria.Str("Part"), ["Location"] = location, ["Quantity"] = criteria.Num("Quantity"), ["UnitOfMeasure"] = unit?.DeepClone() };
			Accounts.Price(store, customerId, item, price);
			return price;
		}

		/// <summary>The location codes a request names, or null for all.</summary>
		private static string[] _Codes(JToken value)
		{
			var codes = value.Items("Locations").Select(l => l.Str("Location")).Where(code => code != null).ToArray();
			return codes.Length == 0 ? null : codes;
		}

		/// <summary>The items of the supplier and part (where given) that the text matches (where given), at the locations named
		/// (null for all), each kept only where stocked at one of them.</summary>
		private static List<JObject> _Search(Store store, string text, string supplier, string part, string[] codes, bool lotsOnly = false) =>
			Items(store).Where(item => (supplier == null || item.Is("Supplier", supplier)) && (part == null || item.Is("Part", part)) && (text == null || (lotsOnly ? _HasLot(item, text) : _Matches(item, text))))
				.Select(item => _At(item, codes)).Where(item => codes == null || item.Items("Locations").Any()).ToList();

		private static JObject _At(JObject item, string[] codes)
		{
			var copy = item.Clone();
			if (codes != null) copy["Locations"] = new JArray(item.Items("Locations").Where(l => codes.Any(code => l.Is("Location", code))));
			return copy;
		}

		/// <summary>RetrieveMatchingInventoryType.LotNumber, as the app sends it.</summary>
		private const int LotNumberSearch = 1 << 8;

		private static bool _HasLot(JObject item, string text) => item.Items("Locations").Any(l => l.Items("Lots").Any(lot => lot.Is("LotNumber", text)));

		private static bool _Matches(JObject item, string text) =>
			item.Has(text, "Part", "Supplier", "Description", "Description2", "ManufacturerPartNumber", "NounCode") ||
			string.Join(" ", text.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Equals(item.Str("Supplier") + " " + item.Str("Part"), StringComparison.OrdinalIgnoreCase) ||
			item.Items("UnitsOfMeasure").Any(u => u.Is("UpcNumber", text) || (u["Upcs"] as JArray)?.Any(upc => upc.ToString() == text) == true) ||
			_HasLot(item, text) || item.Items("Locations").Any(l => l.Items("HardgoodSerialNumbers").Any(serial => serial.Is("SerialNumber", text)));
	}
}
