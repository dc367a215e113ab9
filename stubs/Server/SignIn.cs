// Stand-in for the sign-in service the AuthenticationAdapter posts a LoginRequest to (005 Models/Authentication):
// users of data.json; a right password gets a LoginResponse with a token, a wrong one a 403 (a 401 would read as an expired session).
using IxreVio.MobileCore.Models.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
	public static class SignIn
	{
		/// <summary>Answers at the root and at /auth, whichever the app's authentication endpoint names.</summary>
		public static void Map(IEndpointRouteBuilder routes, Store store, Tokens tokens)
		{
			foreach (var route in new[] { "/", "/auth" })
				routes.MapPost(route, async (HttpRequest request) =>
				{
					LoginRequest login;
					try { login = JsonConvert.DeserializeObject<LoginRequest>(await Api.Text(request)); }
					catch (JsonException exception) { return Api.Bad(exception.Message); }
					JObject user;
					lock (store.Gate) user = store.User(login?.UserName);
					if (user == null || login.Password != (string)user["Password"])
						return Api.Json(new JObject { ["Token"] = null, ["Message"] = "Invalid user name or password." }, StatusCodes.Status403Forbidden);
					return Api.Json(new LoginResponse { Token = tokens.Issue(user, login) });
				});
		}
	}
}
