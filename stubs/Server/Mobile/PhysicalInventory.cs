// Stand-in for the mobile service's physical inventory routes (IMobileServiceV1 …PhysicalInventoryHardgood…): count
// files of data.json by location, their details page by page (locked to the user when asked), counts added and updated.
using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Server.Mobile
{
	public static class PhysicalInventory
	{
		/// <summary>ResourceLockType.PhysicalInventory.</summary>
		public const int CountLock = 2;

		private const string Details = "PhysicalInventoryHardgoodDetails";

		public static void Map(IEndpointRouteBuilder routes, Store store)
		{
			routes.Post(store, "/physicalinventory/v1/hardgood/list/retrieve", (criteria, user) =>
			{
				var codes = ((criteria["Locations"] as JArray)?.Select(code => code.ToString()) ?? Enumerable.Empty<string>())
					.Append(criteria.Str("Location")).Where(code => !string.IsNullOrWhiteSpace(code)).ToList();
				return Api.Ok(store["physicalInventory"].OfType<JObject>()
					.Where(count => (codes.Count == 0 || codes.Any(code => count.Is("Location", code))) && !(criteria.Flag("ExcludePostedCounts") && count.Str("PostDate") != null))
					.Select(count => { var header = count.Clone(Details); header["TotalCount"] = count.Items(Details).Count(); return header; }).ToList());
			});

			routes.Post(store, "/physicalinventory/v1/hardgood/details/retrieve", (criteria, user) =>
			{
				var refusal = _Open(store, criteria.Str("CountId"), user, out var count);
				if (refusal != null) return refusal;
				var answer = count.Clone(Details);
				if (criteria.Flag("DoObtainLock")) answer["LockId"] = store.Lock(CountLock, count.Str("CountId"), user);
				var details = count.Items(Details).OrderBy(detail => detail.Num("PresentationIndex")).ToList();
				int size = (int)criteria.Num("PageSize"), page = (int)criteria.Num("PageNumber");
				answer["TotalCount"] = details.Count;
				answer["PageNumber"] = page;
				answer["PageSize"] = size;
				answer[Details] = new JArray(size > 0 ? details.Skip(page * size).Take(size) : details);
				return Api.Ok(answer);
			});

			routes.Post(store, "/physicalinventory/v1/hardgood/add", (detail, user) =>
			{
				var refusal = _Open(store, detail.Str("CountId"), user, out var count);
				if (refusal != null) return refusal;
				var location = detail.Str("Location") ?? count.Str("Location");
				var added = new JObject();
				added.CopyFrom(detail, false);
				added["PhysicalInventoryDetailId"] = detail.Id("PhysicalInventoryDetailId") ?? Guid.NewGuid();
				added["Location"] = location;
				added["PresentationIndex"] = count.Items(Details).Select(d => d.Num("PresentationIndex")).DefaultIfEmpty(0).Max() + 1;
				added["QuantityOnHand"] = Inventory.Locations(store).Where(l => l.Is("Supplier", detail.Str("Supplier")) && l.Is("Part", detail.Str("Part")) && l.Is("Location", location)).Sum(l => l.Num("QuantityOnHand"));
				_Count(added, 0, detail);
				count.List(Details).Add(added);
				return Api.Ok(added);
			});

			routes.Post(store, "/physicalinventory/v1/hardgood/update", (detail, user) =>
			{
				var refusal = _Open(store, detail.Str("CountId"), user, out var count);
				if (refusal != null) return refusal;
				var stored = count.Items(Details).FirstOrDefault(d => d.Id("PhysicalInventoryDetailId") == detail.Id("PhysicalInventoryDetailId"));
				if (stored == null) return Api.Refuse("Count detail not on file.");
				var previous = stored.Num("CountedQuantity");
				stored.CopyFrom(detail, true, "PhysicalInventoryDetailId", "CountId", "QuantityOnHand", "PresentationIndex");
				_Count(stored, previous, detail);
				return Api.Ok(stored);
			});
		}

		/// <summary>The count file, or a refusal when it isn't on file or another user holds its lock.</summary>
		private static IResult _Open(Store store, string countId, string user, out JObject count)
		{
			count = store["physicalInventory"].OfType<JObject>().FirstOrDefault(c => countId != null && c.Is("CountId", countId));
			if (count == null) return Api.Refuse($"Count file {countId} not on file.");
			var holder = store.LockedBy(CountLock, countId);
			return holder != null && holder != user ? Api.Refuse($"Count file {countId} is locked by {holder}.") : null;
		}

		/// <summary>UpdateCountAction.AddCount (1) adds to the quantity counted before, NewCount replaces it.</summary>
		private static void _Count(JObject detail, decimal previous, JToken posted)
		{
			var counted = (posted.Num("CountAction") == 1 ? previous : 0) + posted.Num("CountedQuantity");
			detail["CountedQuantity"] = counted;
			detail["AdjustQuantity"] = counted - detail.Num("QuantityOnHand");
		}
	}
}
