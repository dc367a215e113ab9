// Stand-in for the device registration (licence) service behind 015 IDeviceRegistrationService. It holds no licence,
// so it refuses every registration with a RegistrationErrorCode the app turns into a message; nothing makes it accept.
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Registration.Contracts;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;

namespace Server
{
	public static class Registration
	{
		public static void Map(IEndpointRouteBuilder routes)
		{
			routes.MapPost("/registration/registerdevice", async (HttpRequest request) =>
			{
				var registration = _Read<RegistrationRequest>(await Api.Text(request));
				var code = string.IsNullOrWhiteSpace(registration?.OrganizationRegistrationCode)
					? RegistrationErrorCode.OrganizationRegistrationCodeNotSet
					: RegistrationErrorCode.InvalidOrganizationRegistrationCode;
				return Api.Json(new RegistrationResult<RegistrationResponse> { success = false, errorCode = code, message = code.ToDescription() }, StatusCodes.Status403Forbidden);
			});

			// DeviceRegistrar reads success (and wipes the app) from a confirmed wipe.
			routes.MapPost("/wipe/confirmwipe", async (HttpRequest request) =>
			{
				var wipe = _Read<ConfirmWipeRequest>(await Api.Text(request));
				return string.IsNullOrWhiteSpace(wipe?.deviceUniqueIdentifier)
					? Api.Json(new RegistrationResult { success = false, errorCode = RegistrationErrorCode.DeviceUniqueIdNotSet, message = RegistrationErrorCode.DeviceUniqueIdNotSet.ToDescription() }, StatusCodes.Status400BadRequest)
					: Api.Json(new RegistrationResult { success = true, message = "Wipe confirmed." });
			});
		}

		private static T _Read<T>(string text) where T : class
		{
			try { return JsonConvert.DeserializeObject<T>(text); }
			catch (JsonException) { return null; }
		}
	}
}
