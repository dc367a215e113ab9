// Stand-in for the mobile service's payables route (IMobileServiceV1 SearchVendors): the vendors of data.json.
using System.Linq;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Server.Mobile
{
	public static class Payables
	{
		public static void Map(IEndpointRouteBuilder routes, Store store)
		{
			routes.Post(store, "/payables/v1/vendor/search", (criteria, user) =>
			{
				string text = criteria.Str("SearchText"), number = criteria.Str("VendorNumber");
				var id = criteria.Id("VendorId");
				return Api.Ok(store["vendors"].OfType<JObject>().Where(vendor =>
					(text == null || vendor.Has(text, "VendorName", "VendorNumber")) && (number == null || vendor.Is("VendorNumber", number)) &&
					(id == null || vendor.Id("VendorId") == id)).ToList());
			});
		}
	}
}
