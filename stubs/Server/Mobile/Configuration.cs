// Stand-in for the mobile service's configuration reads (IMobileServiceV1 Retrieve…Configuration, branches, locations,
// salespeople, territories, trucks): each answers what data.json holds.
using Microsoft.AspNetCore.Routing;

namespace Server.Mobile
{
	public static class Configuration
	{
		public static void Map(IEndpointRouteBuilder routes, Store store)
		{
			foreach (var name in new[] { "application", "cylinder", "notes", "order", "prospects" })
				routes.Get(store, "/configuration/v1/" + name, user => Api.Ok(store.Configuration(name)));
			foreach (var (route, list) in new[] { ("branch", "branches"), ("location", "locations"), ("salesperson", "salespeople"), ("territory", "territories"), ("truck", "trucks") })
				routes.Get(store, "/configuration/v1/" + route, user => Api.Ok(store[list]));
		}
	}
}
