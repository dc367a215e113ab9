// Stand-in for the mobile service's truck routes (IMobileServiceV1 LoadTruck, UnloadTruck, RetrieveTruckBaseStock,
// RetrieveTruckInventory, RetrieveTruckLocation, RetrieveTruckOrders): the trucks of data.json, whose stock is the inventory
// at the truck's locations and whose orders are the open orders routed to them (TruckId); load and unload move quantities
// and cylinders between the truck and its branch's location.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Server.Mobile
{
	public static class Trucks
	{
		/// <summary>ResourceLockType.Truck; the resource is the truck id.</summary>
		public const int TruckLock = 0;

		public static JObject Find(Store store, Guid? id) => store["trucks"].OfType<JObject>().FirstOrDefault(truck => id != null && truck.Id("TruckId") == id);

		/// <summary>The truck with its inventory and orders, as the truck list sends it.</summary>
		public static JObject Full(Store store, JObject truck)
		{
			var full = truck.Clone();
			full["Inventory"] = new JArray(Stock(store, truck));
			full["Orders"] = new JArray(_Orders(store, truck, null));
			return full;
		}

		/// <summary>The items held at the truck's locations, each with that location (and the cylinders there) and QuantityOnTruck.</summary>
		public static List<JObject> Stock(Store store, JObject truck) => Inventory.Items(store)
			.Select(item => (Item: item, Location: _At(item, _Place(truck, item)))).Where(x => x.Location != null && x.Location.Num("QuantityOnHand") != 0).Select(x =>
			{
				var copy = x.Item.Clone();
				var place = (JObject)x.Location.DeepClone();
				place["Cylinders"] = new JArray(store["cylinders"].OfType<JObject>().Where(c => c.Is("Location", place.Str("Location")) && c.Is("Supplier", place.Str("Supplier")) && c.Is("Part", place.Str("Part")))
					.Select(c => c.Clone("CylinderHistory")));
				copy["Locations"] = new JArray(place);
				copy["QuantityOnTruck"] = copy["QuantityLoaded"] = x.Location.Num("QuantityOnHand");
				copy["QuantityStock"] = 0;
				return copy;
			}).ToList();

		public static void Map(IEndpointRouteBuilder routes, Store store)
		{
			routes.Post(store, "/truck/v1/load", (request, user) => _Move(store, request, user, true));
			routes.Post(store, "/truck/v1/unload", (request, user) => _Move(store, request, user, false));

			routes.Post(store, "/truck/v1/basestock/retrieve", (request, user) => Find(store, request.Id("TruckId")) is JObject truck
				? Api.Ok(new JObject { ["TruckBaseStockItems"] = truck["BaseStock"]?.DeepClone() ?? new JArray() }) : Api.Refuse("Truck not on file."));

			routes.Post(store, "/truck/v1/inventory/retrieve", (request, user) => Find(store, request.Id("TruckId")) is JObject truck
				? Api.Ok(new JObject { ["TruckId"] = truck["TruckId"].DeepClone(), ["TruckInventoryItems"] = new JArray(Stock(store, truck)) }) : Api.Refuse("Truck not on file."));

			routes.Post(store, "/truck/v1/orders/retrieve", (request, user) => Find(store, request.Id("TruckId")) is JObject truck
				? Api.Ok(new JObject { ["TruckOrders"] = new JArray(_Orders(store, truck, DateTime.TryParse(request.Str("ShipDate"), out var shipDate) ? shipDate.Date : (DateTime?)null)) })
				: Api.Refuse("Truck not on file."));

			// The last known position of the trucks named, or of every truck when none is.
			routes.Post(store, "/truck/v1/location/retrieve", (request, user) =>
			{
				var ids = request.Ids("TruckIds");
				return Api.Ok(new JObject { ["Locations"] = new JArray(store["trucks"].OfType<JObject>().Where(t => ids.Count == 0 || ids.Contains(t.Id("TruckId") ?? Guid.Empty))
					.Select(t => new JObject { ["TruckId"] = t["TruckId"], ["Latitude"] = t.Num("Latitude"), ["Longitude"] = t.Num("Longitude"), ["LocationDateTime"] = t["LocationDateTime"] })) });
			});
		}

		#region Private Methods

		/// <summary>The truck's location for an item: the gas location for gases (ItemType 1), the hardgood location for the rest.</summary>
		private static string _Place(JObject truck, JObject item) => item.Num("ItemType") == 1 ? truck.Str("GasLocation") : truck.Str("HardgoodLocation");

		/// <summary>Where the truck loads from and unloads to: its branch's location, else the standard location.</summary>
		private static string _Home(Store store, JObject truck) =>
			store["locations"].OfType<JObject>().Any(l => l.Is("LocationCode", truck.Str("Branch"))) ? truck.Str("Branch") : store.Configuration("application").Str("StandardLocation");

		private static JObject _At(JObject item, string code) => item.Items("Locations").FirstOrDefault(l => code != null && l.Is("Location", code));

		/// <summary>The open orders routed to the truck that ship by the date (all when none), as TruckOrders with their lines' items.</summary>
		private static IEnumerable<JObject> _Orders(Store store, JObject truck, DateTime? through) => Orders.All(store)
			.Where(o => o.Id("TruckId") == truck.Id("TruckId") && Orders.IsOpen(o) && !(through != null && DateTime.TryParse(o.Str("ShipDate"), out var ship) && ship.Date > through))
			.Select(order =>
			{
				var customer = Accounts.Customer(store, order.Id("CustomerId"));
				return new JObject { ["OrderId"] = order["OrderId"], ["OrderNumber"] = order["OrderNumber"], ["SequenceNumber"] = order["SequenceNumber"], ["CustomerId"] = order["CustomerId"],
					["CustomerCode"] = customer?["CustomerCode"], ["CustomerName"] = customer?["LastName"], ["ShippingName"] = order["ShippingName"], ["HandheldOrderStatus"] = (int)order.Num("HandheldStatus"),
					["TruckOrderLines"] = new JArray(order.Items("OrderLines").Select(line =>
					{
						var item = Inventory.Find(store, line.Id("ItemId"), line.Str("Supplier"), line.Str("Part"));
						var location = item == null ? null : _At(item, line.Str("Location"));
						return new JObject { ["OrderLineId"] = line["OrderLineId"], ["LineNumber"] = line["LineNumber"], ["Supplier"] = line["Supplier"], ["Part"] = line["Part"],
							["Description"] = line["Description"], ["ItemType"] = (int)(item?.Num("ItemType") ?? line.Num("ItemType")), ["Quantity"] = line.Num("QuantityOrdered"),
							["CylindersShipped"] = (int)line.Num("CylindersShipped"), ["CylindersReturned"] = (int)line.Num("CylindersReturned"), ["UnitOfMeasure"] = line["UnitOfMeasure"],
							["Location"] = line["Location"], ["InventoryLocationId"] = location?["InventoryLocationId"], ["IsFeeItem"] = line.Flag("IsFeeLine"),
							["IsLotTracked"] = item?.Flag("IsLotTracked") ?? false, ["IsSerialNumberRequired"] = item?.Flag("IsSerialNumberRequired") ?? false,
							["IsTagIdRequired"] = location?.Flag("IsTagIdRequired") ?? false, ["UnitsOfMeasure"] = item?["UnitsOfMeasure"]?.DeepClone() ?? new JArray(),
							["GasSerialNumbers"] = line["GasSerialNumbers"]?.DeepClone() ?? new JArray() };
					})) };
			});

		/// <summary>Load (from the branch onto the truck) or unload (back): the quantities named by inventory location or order line (a full
		/// load or unload that names none: the base stock still missing, or all stock on the truck), and the cylinders named; refused
		/// while another user holds the truck or a location has too little.</summary>
		private static IResult _Move(Store store, JToken request, string user, bool load)
		{
			var truck = Find(store, request.Id("TruckId"));
			if (truck == null) return Api.Done("Truck not on file.");
			var holder = store.LockedBy(TruckLock, truck.Str("TruckId"));
			if (holder != null && holder != user) return Api.Done($"Truck {truck.Str("TruckNumber")} is locked by {holder}.");
			string home = _Home(store, truck), verb = load ? "load" : "unload";

			var moves = new List<(JObject Item, decimal Quantity)>();
			foreach (var entry in request.Items("Inventory"))
			{
				var locationId = entry.Id("InventoryLocationId");
				var line = Orders.All(store).SelectMany(o => o.Items("OrderLines")).FirstOrDefault(l => entry.Id("OrderLineId") != null && l.Id("OrderLineId") == entry.Id("OrderLineId"));
				var item = locationId != null ? Inventory.Items(store).FirstOrDefault(i => i.Items("Locations").Any(l => l.Id("InventoryLocationId") == locationId))
					: line == null ? null : Inventory.Find(store, line.Id("ItemId"), line.Str("Supplier"), line.Str("Part"));
				if (item == null) return Api.Done(locationId != null ? "Inventory location not on file." : "Order line not on file.");
				if (entry.Num("Quantity") != 0) moves.Add((item, entry.Num("Quantity")));
			}
			if (load && request.Flag("IsFullLoad") && !request.Items("Inventory").Any())
				foreach (var stock in truck.Items("BaseStock"))
				{
					var item = Inventory.Find(store, null, stock.Str("Supplier"), stock.Str("Part"));
					var missing = stock.Num("Quantity") - (_At(item, _Place(truck, item))?.Num("QuantityOnHand") ?? 0);
					if (item != null && missing > 0) moves.Add((item, missing));
				}
			if (!load && request.Flag("IsFullUnload") && !request.Items("Inventory").Any())
				moves = Inventory.Items(store).Select(item => (item, _At(item, _Place(truck, item))?.Num("QuantityOnHand") ?? 0)).Where(m => m.Item2 > 0).ToList();

			foreach (var item in moves.GroupBy(m => m.Item))
			{
				var from = load ? home : _Place(truck, item.Key);
				var onHand = _At(item.Key, from)?.Num("QuantityOnHand") ?? 0;
				if (item.Sum(m => m.Quantity) > onHand) return Api.Done($"Cannot {verb} {item.Sum(m => m.Quantity)} of {item.Key.Str("Supplier")} {item.Key.Str("Part")}: {onHand} at location {from}.");
			}
			var cylinders = request.Ids("CylinderIds").Select(id => store["cylinders"].OfType<JObject>().FirstOrDefault(c => c.Id("CylinderId") == id)).ToList();
			if (cylinders.Contains(null)) return Api.Done("Cylinder not on file.");

			foreach (var (item, quantity) in moves)
			{
				string from = load ? home : _Place(truck, item), to = load ? _Place(truck, item) : home;
				_At(item, from)["QuantityOnHand"] = _At(item, from).Num("QuantityOnHand") - quantity;
				var target = _At(item, to) ?? Inventory.AddLocation(store, item, to);
				target["QuantityOnHand"] = target.Num("QuantityOnHand") + quantity;
			}
			var place = store["locations"].OfType<JObject>().FirstOrDefault(l => l.Is("LocationCode", load ? truck.Str("GasLocation") : home));
			foreach (var cylinder in cylinders)
			{
				cylinder["Location"] = load ? truck.Str("GasLocation") : home;
				cylinder["LocationId"] = place?["LocationId"]?.DeepClone() ?? Guid.Empty;
				cylinder["TruckNumber"] = load ? truck["TruckNumber"].DeepClone() : 0;
				cylinder["LastTransactionDate"] = J.Now;
			}
			if (request.Str("Latitude") != null && request.Str("Longitude") != null)
			{
				truck["Latitude"] = request.Num("Latitude");
				truck["Longitude"] = request.Num("Longitude");
				truck["LocationDateTime"] = J.Now;
			}
			return Api.Done();
		}

		#endregion
	}
}
