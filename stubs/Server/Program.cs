// Stand-in for the servers the app talks to, on one host: the device registration (licence) service, sign-in and
// the mobile service (IMobileServiceV1), on the data of data.json (or --data FILE); the card processor approves only when
// started with --payments approve; --acm on turns on advanced cylinder tracking (IsAcmConfigured).
// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			var builder = WebApplication.CreateBuilder(args);
			var app = builder.Build();
			var store = new Store(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
			store.ApprovesPayments = builder.Configuration["payments"] == "approve";
			if (builder.Configuration["acm"] == "on") store.Configuration("application")["IsAcmConfigured"] = true;
			var tokens = new Tokens();

			Registration.Map(app);
			SignIn.Map(app, store, tokens);

			// The mobile service answers at the root and under /v1, whichever base address the app's client is
			// given; every route wants the bearer token sign-in gave.
			foreach (var prefix in new[] { "", "/v1" })
			{
				var mobile = app.MapGroup(prefix).AddEndpointFilter(async (context, next) =>
				{
					var payload = tokens.Validate(context.HttpContext.Request);
					if (payload == null) return Api.Unauthorized();
					context.HttpContext.Items["user"] = payload.Str("sub");
					return await next(context);
				});
				Mobile.Configuration.Map(mobile, store);
				Mobile.Accounts.Map(mobile, store);
				Mobile.Cylinders.Map(mobile, store);
				Mobile.Inventory.Map(mobile, store);
				Mobile.PhysicalInventory.Map(mobile, store);
				Mobile.Payables.Map(mobile, store);
				Mobile.Utilities.Map(mobile, store);
				Mobile.Orders.Map(mobile, store);
				Mobile.Trucks.Map(mobile, store);
			}

			app.Run();
		}
	}
}
