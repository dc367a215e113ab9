// Stand-in for the mobile service's cylinder routes (IMobileServiceV1): search (locking a single result when asked),
// update, attach tag, fill, transfer, transition, requalify, receive from (tagged, or a quantity untagged) and ship to vendor, each changing the
// cylinder it names and adding to its history; replenish quantities changes the stock of inventory locations.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Server.Mobile
{
	public static class Cylinders
	{
		/// <summary>ResourceLockType.Cylinder.</summary>
		public const int CylinderLock = 1;

		/// <summary>The answers CylinderManager turns into "Cylinder not on file" and "No cylinders on file for manufacturer serial number".</summary>
		private const string NotOnFile = "DE45D70D-93EA-4D05-9FF8-9B2758C24FB5", SerialNotOnFile = "8E801A81-0458-48BE-9CBE-A9BDEB0C7D6F";

		/// <summary>Properties a posted cylinder doesn't overwrite.</summary>
		private static readonly string[] mKept = { "CylinderId", "CylinderHistory", "LockId", "NewTagId", "AgingTimeSpan" };

		public static void Map(IEndpointRouteBuilder routes, Store store)
		{
			routes.Post(store, "/cylinder/v1/search", (criteria, user) => _Search(store, criteria, user));
			routes.Post(store, "/cylinder/v1/update", (cylinder, user) => _Save(store, cylinder, user, false));
			routes.Post(store, "/cylinder/v1/tag/attach", (cylinder, user) => _Save(store, cylinder, user, true));
			routes.Post(store, "/cylinder/v1/fill", (cylinder, user) => _Change(store, cylinder, user, "DefaultRfFillState", "FillDate"));
			routes.Post(store, "/cylinder/v1/transfer", (cylinder, user) => _Change(store, cylinder, user, null, null));
			routes.Post(store, "/cylinder/v1/transition", (cylinder, user) => _Change(store, cylinder, user, null, null));
			routes.Post(store, "/cylinder/v1/requalify", (cylinder, user) => _Change(store, cylinder, user, "DefaultRequalifyState", null));
			// A receipt naming no cylinder is an untagged one: a quantity of the item at its inventory location (the app replenishes its stock after).
			routes.Post(store, "/cylinder/v1/vendor/receivefrom", (cylinder, user) => cylinder.Id("CylinderId") == null && cylinder.Str("Barcode") == null
				? (Inventory.Locations(store).Any(l => l.Id("InventoryLocationId") == cylinder.Id("InventoryLocationId")) && cylinder.Num("Quantity") > 0 ? Api.Ok(Guid.NewGuid()) : Api.Refuse("Item not on file at the location."))
				: _Change(store, cylinder, user, "DefaultRecieveFromVendorState", "LastReceivedFromVendorDate"));
			routes.Post(store, "/cylinder/v1/vendor/shipto", (cylinder, user) => _Change(store, cylinder, user, "DefaultShipToVendorState", "LastSentToVendorDate"));

			routes.Post(store, "/cylinder/v1/quantities/replenish", (request, user) => Api.Ok(request.Items("Values").Select(quantity =>
			{
				var location = Inventory.Locations(store).FirstOrDefault(l => l.Id("InventoryLocationId") == quantity.Id("InventoryLocationId"));
				if (location != null)
					location["QuantityOnHand"] = location.Num("QuantityOnHand") + quantity.Num("Quantity") * Math.Max(1, quantity.Num("UnitOfMeasureCount"));
				quantity["IsSuccessful"] = location != null;
				return quantity;
			}).ToList()));
		}

		private static IEnumerable<JObject> _All(Store store) => store["cylinders"].OfType<JObject>();

		private static string _Resource(JObject cylinder) => cylinder.Str("Barcode") ?? cylinder.Str("CylinderId");

		private static IResult _Search(Store store, JToken criteria, string user)
		{
			string tag = criteria.Str("Barcode"), serial = criteria.Str("ManufacturerSerialNumber"), maker = criteria.Str("ManufacturerCode"), customer = criteria.Str("CustomerCode");
			var id = criteria.Id("CylinderId");
			var found = _All(store).Where(c => (tag == null || c.Is("Barcode", tag)) && (serial == null || c.Is("ManufacturerSerialNumber", serial)) &&
				(maker == null || c.Is("ManufacturerCode", maker)) && (customer == null || c.Is("CustomerCode", customer)) && (id == null || c.Id("CylinderId") == id)).ToList();
			if (found.Count == 0) return Api.Refuse(tag == null && serial != null ? SerialNotOnFile : NotOnFile);

			var answer = found.Select(c => criteria.Flag("DoIncludeHistory") ? c.Clone() : c.Clone("CylinderHistory")).ToList();
			// Whether the cylinder's item is tag ID required comes from the item's location record (its own location first).
			foreach (var c in answer)
				c["IsTagIdRequired"] = Inventory.Locations(store).Where(l => l.Is("Supplier", c.Str("Supplier")) && l.Is("Part", c.Str("Part")))
					.OrderBy(l => l.Is("Location", c.Str("Location")) ? 0 : 1).FirstOrDefault()?.Flag("IsTagIdRequired") == true;
			if (criteria.Flag("DoLockSingleCylinderResult") && found.Count == 1)
			{
				var lockId = store.Lock(CylinderLock, _Resource(found[0]), user);
				if (lockId == null) return Api.Refuse($"Could not lock the cylinder: {store.LockedBy(CylinderLock, _Resource(found[0]))} is working on it.");
				answer[0]["LockId"] = lockId;
			}
			return Api.Ok(answer);
		}

		/// <summary>Update (by id) or attach tag (a new cylinder when it has no id): every posted property is kept; a tag may name one cylinder only.</summary>
		private static IResult _Save(Store store, JToken posted, string user, bool attach)
		{
			var id = posted.Id("CylinderId");
			var cylinder = id == null ? null : _All(store).FirstOrDefault(c => c.Id("CylinderId") == id);
			if (cylinder == null && !(attach && id == null)) return Api.Refuse(NotOnFile);
			var tag = posted.Str("NewTagId") ?? posted.Str("Barcode");
			if (attach && tag == null) return Api.Refuse("A tag ID is required.");
			if (tag != null && _All(store).Any(c => c != cylinder && c.Is("Barcode", tag))) return Api.Refuse($"Tag ID {tag} already on file.");
			var refusal = _Held(store, cylinder, user);
			if (refusal != null) return refusal;

			if (cylinder == null) store["cylinders"].Add(cylinder = new JObject { ["CylinderId"] = Guid.NewGuid() });
			cylinder.CopyFrom(posted, true, mKept);
			cylinder["Barcode"] = tag;
			cylinder["CylinderState"] = 1; // CylinderState.BarcodeOnFile
			_SetState(store, cylinder, posted["WorkflowState"] as JObject);
			if (!(cylinder["WorkflowState"] is JObject))
			{
				// A cylinder without a state gets the configured one of its status (CylinderStatusType.NewCylinder when none).
				var status = cylinder.Num("CylinderStatus") != 0 ? cylinder.Num("CylinderStatus") : 1;
				_SetState(store, cylinder, store.Configuration("cylinder").Items("CylinderWorkflowStates").FirstOrDefault(s => s.Num("StatusType") == status));
			}
			_Stamp(cylinder, posted, user);
			return Api.Ok(cylinder.Clone("CylinderHistory"));
		}

		/// <summary>An operation on a cylinder on file: the properties posted set, its location from LocationId or TruckNumber,
		/// its state the posted workflow state or the configured default, the date named set to now unless posted.</summary>
		private static IResult _Change(Store store, JToken posted, string user, string defaultState, string dateSet)
		{
			var id = posted.Id("CylinderId");
			var tag = posted.Str("Barcode");
			var cylinder = _All(store).FirstOrDefault(c => id != null ? c.Id("CylinderId") == id : tag != null && c.Is("Barcode", tag));
			if (cylinder == null) return Api.Refuse(NotOnFile);
			var refusal = _Held(store, cylinder, user);
			if (refusal != null) return refusal;

			JObject location = null;
			var truckNumber = posted.Num("TruckNumber");
			var locations = store["locations"].OfType<JObject>();
			if (truckNumber != 0)
			{
				var truck = store["trucks"].OfType<JObject>().FirstOrDefault(t => t.Num("TruckNumber") == truckNumber);
				if (truck == null) return Api.Refuse($"Truck {truckNumber} not on file.");
				location = locations.FirstOrDefault(l => l.Is("LocationCode", truck.Str("GasLocation"))) ?? new JObject { ["LocationCode"] = truck.Str("GasLocation") };
			}
			else if (posted.Id("LocationId") is Guid locationId)
			{
				location = locations.FirstOrDefault(l => l.Id("LocationId") == locationId);
				if (location == null) return Api.Refuse("Location not on file.");
			}

			cylinder.CopyFrom(posted, false, mKept);
			if (location != null)
			{
				cylinder["Location"] = location.Str("LocationCode");
				cylinder["LocationId"] = location["LocationId"]?.DeepClone() ?? Guid.Empty;
			}
			if (dateSet != null && posted.Str(dateSet) == null) cylinder[dateSet] = J.Now;
			_SetState(store, cylinder, posted["WorkflowState"] as JObject ?? (defaultState == null ? null : store.Configuration("cylinder")[defaultState] as JObject));
			_Stamp(cylinder, posted, user);
			return Api.Ok(cylinder["CylinderId"]);
		}

		/// <summary>A refusal while another user holds the cylinder's lock.</summary>
		private static IResult _Held(Store store, JObject cylinder, string user)
		{
			var holder = cylinder == null ? null : store.LockedBy(CylinderLock, _Resource(cylinder));
			return holder != null && holder != user ? Api.Refuse($"Cylinder has been updated by another user ({holder}).") : null;
		}

		/// <summary>Sets the workflow state (the configured one of that name where there is one) and the status it stands for.</summary>
		private static void _SetState(Store store, JObject cylinder, JObject state)
		{
			if (state?.Str("State") == null) return;
			var known = store.Configuration("cylinder").Items("CylinderWorkflowStates").FirstOrDefault(s => s.Is("State", state.Str("State"))) ?? state;
			cylinder["WorkflowState"] = known.DeepClone();
			var status = known.Num("StatusType") != 0 ? known.Num("StatusType") : known.Num("Status");
			if (status != 0) cylinder["CylinderStatus"] = (int)status;
		}

		private static void _Stamp(JObject cylinder, JToken posted, string user)
		{
			var now = J.Now;
			cylinder["LastTransactionDate"] = now;
			cylinder["ModifiedDate"] = now;
			cylinder["ModifiedTime"] = int.Parse(now.Substring(11).Replace(":", "")); // HHmmss, as CylinderInquiryViewModel reads it
			cylinder["LastModifiedDate"] = now;
			cylinder["ModifiedByUsername"] = user;
			cylinder["ChangeSource"] = posted["CylinderSourceType"]?.DeepClone() ?? 0;
			var entry = cylinder.Clone("CylinderHistory", "LockId");
			entry["CylinderHistoryId"] = Guid.NewGuid();
			cylinder.List("CylinderHistory").Insert(0, entry);
		}
	}
}
