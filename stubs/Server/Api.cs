// Stand-in for the mobile service's plumbing: the ApiResult envelope the adapter reads (005 Core/ApiResult), the
// ErrorResponse body BaseServiceProxy reads from a 400 (034 ErrorResponse), and routes whose body is read with Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
	public static class Api
	{
		public static IResult Json(object value, int status = StatusCodes.Status200OK) =>
			Results.Content(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8, status);

		public static IResult Ok(object value) => Json(new ApiResult<object> { AcknowledgeType = AcknowledgeType.Success, Value = value });

		/// <summary>A request the service turns down: AcknowledgeType ValidateionFailure with the reason (and a value where the caller reads one).</summary>
		public static IResult Refuse(string message, object value = null) => Json(new ApiResult<object> { AcknowledgeType = AcknowledgeType.ValidateionFailure, Message = message, Value = value });

		/// <summary>A BooleanResponse (034): IsSuccess, or the reason it failed.</summary>
		public static IResult Done(string refusal = null) =>
			refusal == null ? Ok(new JObject { ["IsSuccess"] = true }) : Refuse(refusal, new JObject { ["IsSuccess"] = false, ["Message"] = refusal });

		/// <summary>The request's page (PageNumber from 0; every record when it names no PageSize) in the response's list, with TotalCount.</summary>
		public static JObject Page(JToken request, IEnumerable<JObject> records, string list, JObject response)
		{
			var all = records.ToList();
			int size = (int)request.Num("PageSize"), page = (int)request.Num("PageNumber");
			response[list] = new JArray(size > 0 ? all.Skip(page * size).Take(size) : all);
			response["PageNumber"] = page;
			response["TotalCount"] = all.Count;
			return response;
		}

		public static IResult Bad(string message) => Json(new JObject { ["Message"] = message }, StatusCodes.Status400BadRequest);

		public static IResult Unauthorized() => Json(new JObject { ["Message"] = "Authorization has been denied for this request." }, StatusCodes.Status401Unauthorized);

		public static async Task<string> Text(HttpRequest request)
		{
			using (var reader = new StreamReader(request.Body)) return await reader.ReadToEndAsync();
		}

		/// <summary>The signed-in user name the token check left on the request.</summary>
		public static string User(HttpContext context) => context.Items["user"] as string;

		public static void Get(this IEndpointRouteBuilder routes, Store store, string route, Func<string, IResult> handler) =>
			routes.MapGet(route, (HttpContext context) => { lock (store.Gate) return handler(User(context)); });

		/// <summary>A POST route whose handler gets the JSON body and the user; a body that isn't JSON gets a 400.</summary>
		public static void Post(this IEndpointRouteBuilder routes, Store store, string route, Func<JToken, string, IResult> handler) =>
			routes.MapPost(route, async (HttpContext context) =>
			{
				JToken body;
				try { body = Store.Parse(await Text(context.Request)); }
				catch (JsonException exception) { return Bad(exception.Message); }
				if (!(body is JObject)) return Bad("The request body must be a JSON object.");
				lock (store.Gate) return handler(body, User(context));
			});
	}
}
