// Stand-in for the mobile service's configuration reads (IMobileServiceV1 Retrieve…Configuration, branches, locations,
// salespeople, territories, trucks, RetrieveTaxCodes): each answers what data.json holds (trucks with their stock and orders).
using System;
using System.Linq;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Server.Mobile
{
	public static class Configuration
	{
		public static void Map(IEndpointRouteBuilder routes, Store store)
		{
			foreach (var name in new[] { "application", "cylinder", "notes", "order", "prospects" })
				routes.Get(store, "/configuration/v1/" + name, user => Api.Ok(store.Configuration(name)));
			foreach (var (route, list) in new[] { ("branch", "branches"), ("location", "locations"), ("salesperson", "salespeople"), ("territory", "territories") })
				routes.Get(store, "/configuration/v1/" + route, user => Api.Ok(store[list]));
			routes.Get(store, "/configuration/v1/truck", user => Api.Ok(store["trucks"].OfType<JObject>().Select(truck => Trucks.Full(store, truck)).ToList()));

			// The tax codes whose ids are named (all when none is) and whose code or description holds the search text.
			routes.Post(store, "/configuration/v1/taxcode/retrieve", (request, user) =>
			{
				var ids = request.Ids("TaxCodeIds");
				var text = request.Str("SearchText");
				return Api.Ok(new JObject { ["TaxCodes"] = new JArray(store["taxCodes"].OfType<JObject>()
					.Where(code => (ids.Count == 0 || ids.Contains(code.Id("TaxCodeId") ?? Guid.Empty)) && (text == null || code.Has(text, "Code", "Description")))) });
			});
		}
	}
}
