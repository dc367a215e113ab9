// Stand-in for the mobile service's resource locks (IMobileServiceV1 LockResource/UnlockResource): a truck, cylinder
// or count file is held by one user at a time until unlocked; a locked truck names its user (CurrentUsername).
using System;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace Server.Mobile
{
	public static class Utilities
	{
		public static void Map(IEndpointRouteBuilder routes, Store store)
		{
			routes.Post(store, "/utilities/v1/resource/lock", (resourceLock, user) =>
			{
				var type = (int)resourceLock.Num("ResourceType");
				var resource = resourceLock.Str("Resource");
				if (resource == null) return Api.Refuse("The resource to lock is required.");
				var id = store.Lock(type, resource, user);
				if (id == null) return Api.Refuse($"{resource} is locked by {store.LockedBy(type, resource)}.");
				resourceLock["LockId"] = id;
				if (_Truck(store, type, resource) is JObject truck) truck["CurrentUsername"] = user;
				return Api.Ok(resourceLock);
			});

			routes.Post(store, "/utilities/v1/resource/unlock", (resourceLock, user) =>
			{
				var type = (int)resourceLock.Num("ResourceType");
				var resource = resourceLock.Str("Resource");
				var id = resourceLock.Id("LockId");
				var holder = store.LockedBy(type, resource);
				if (id == null && holder != null && holder != user) return Api.Refuse($"{resource} is locked by {holder}.");
				store.Unlock(type, resource, id, user);
				if (_Truck(store, type, resource) is JObject truck && store.LockedBy(type, resource) == null) truck["CurrentUsername"] = "";
				resourceLock["LockId"] = null;
				return Api.Ok(resourceLock);
			});
		}

		private static JObject _Truck(Store store, int type, string resource) =>
			type == Trucks.TruckLock && Guid.TryParse(resource, out var truckId) ? Trucks.Find(store, truckId) : null;
	}
}
