/*
 * Tests the app's authenticator against an HttpStub as the sign-in service, and the device
 * registrar against an HttpStub as the licence server. A successful sign-in parses the token and
 * stores it with the user name, initials and time, while refusals and errors store nothing.
 * Registration refusals map each error code or bad response to a message and leave the device
 * unregistered. A wipe code triggers a confirmation request, followed by an app reset only when
 * the server confirms. Validating a registered device fails when the server refuses it but
 * succeeds when the server cannot be reached.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Authentication;
using IxreVio.MobileCore.Models.Authentication;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.Registration.Contracts;
using IxreVio.Tims.Settings;
using Newtonsoft.Json;
using Xunit;
using CoreSettings = IxreVio.MobileCore.Settings.Settings;

namespace IxreVio.Tests.Services
{
	public class AuthenticatorTests : IDisposable
	{
		private readonly HttpStub mSignIn = new HttpStub();
		private readonly TestApp mApp = new TestApp();
		/// <summary>
		/// Parsed stays null unless SaveAuthentication is reached, which lets a test prove that a
		/// failed sign-in never got to the save step.
		/// </summary>
		private readonly KeepingAuthenticator mAuthenticator = new KeepingAuthenticator();

		/// <summary>The app's authenticator, keeping the token it parsed for the test to read.</summary>
		private class KeepingAuthenticator : Authenticator
		{
			public JsonWebToken Parsed;

			protected override void SaveAuthentication(JsonWebToken token, string username, string initials)
			{
				Parsed = token;
				// Calls the base, so the token is still stored in settings as in the app.
				base.SaveAuthentication(token, username, initials);
			}
		}

		public AuthenticatorTests()
		{
			mApp.LocalSettings.SoftReset();
			mApp.LocalSettings.AuthenticationEndpoint = mSignIn.Url + "/auth";
			// "previous" is a marker: a failed sign-in must leave it in place.
			mApp.LocalSettings.UserName = "previous";
		}

		public void Dispose() => mSignIn.Dispose();

		[Fact]
		public async Task ASignInParsesTheTokenAndKeepsTokenUserInitialsAndTime()
		{
			// "???>>>" makes base64url's '_' and '-' appear in the unpadded payload.
			var token = TestSupport.Token("{\"sub\":\"jsmith\",\"devId\":\"TEST-DEVICE-1\",\"authIds\":[\"QuickOrder\",\"Trucks\"],\"exp\":\"1900000000\",\"note\":\"???>>>\"}");
			Assert.Matches("[-_]", token.Split('.')[1]);
			mSignIn.Answer = (path, body) => (200, JsonConvert.SerializeObject(new LoginResponse { Token = token }));
			// Taken one second early to give the login time check some margin.
			var before = DateTime.Now.AddSeconds(-1);

			var result = await mAuthenticator.AuthenticateUser("jsmith", "Welcome1", "JS");

			Assert.True(result.Success, result.Message);
			// AuthIds, DevId and Exp are read from the payload's "authIds", "devId" and "exp"
			// fields.
			Assert.Equal(new[] { "QuickOrder", "Trucks" }, mAuthenticator.Parsed.ParsedJwtPayload.AuthIds);
			Assert.Equal(("TEST-DEVICE-1", "1900000000"), (mAuthenticator.Parsed.ParsedJwtPayload.DevId, mAuthenticator.Parsed.ParsedJwtPayload.Exp));
			Assert.Contains("HS256", mAuthenticator.Parsed.Header);
			var stored = new LocalSettings();
			Assert.Equal((token, "jsmith", "JS"), (stored.AuthorizationToken, stored.UserName, stored.Initials));
			Assert.Equal(token, mAuthenticator.GetToken());
			Assert.InRange(stored.LastLoginDateTime, before, DateTime.Now);

			var (path, body, _) = mSignIn.Requests.Single();
			var login = JsonConvert.DeserializeObject<LoginRequest>(body);
			// The login sends the app's unique identifier as DeviceId and "TimsMobile" as the
			// application name.
			Assert.Equal(("/auth", "jsmith", "Welcome1", "TimsMobile", stored.ApplicationUniqueIdentifier),
				(path, login.UserName, login.Password, login.ApplicationName, login.DeviceId));
		}

		[Fact]
		public async Task ARefusalAServerErrorOrAnUnreadableTokenStoreNothing()
		{
			mSignIn.Answer = (path, body) => (403, "{\"Message\":\"Invalid user name or password.\"}");
			var refused = await mAuthenticator.AuthenticateUser("jsmith", "wrong", "JS");
			// A 403 gives LoginFailure with the app's own wording, not the server's message.
			Assert.Equal((false, ErrorCode.LoginFailure, "Invalid username or password."), (refused.Success, refused.ErrorCode, refused.Message));

			mSignIn.Answer = (path, body) => (500, "{}");
			var serverError = await mAuthenticator.AuthenticateUser("jsmith", "Welcome1", "JS");
			// A 500 gives ApiFailure.
			Assert.Equal((false, ErrorCode.ApiFailure), (serverError.Success, serverError.ErrorCode));

			// A token without the three dot-separated parts cannot be parsed, so the sign-in
			// fails.
			mSignIn.Answer = (path, body) => (200, "{\"Token\":\"not-a-token\"}");
			var unreadable = await mAuthenticator.AuthenticateUser("jsmith", "Welcome1", "JS");
			Assert.False(unreadable.Success);

			Assert.Null(mAuthenticator.Parsed);
			var stored = new LocalSettings();
			// None of the three failures stored anything: the token stays empty and the user name
			// stays "previous".
			Assert.Equal((string.Empty, "previous"), (stored.AuthorizationToken, stored.UserName));
		}
	}

	public class DeviceRegistrarTests : IDisposable
	{
		private readonly HttpStub mLicence = new HttpStub();
		private readonly TestApp mApp;

		public DeviceRegistrarTests()
		{
			// The shared registration endpoint points at the stub before the app is built. Dispose
			// removes it.
			CoreSettings.Instance.AddOrUpdateValue("RegistrationApiEndpoint", mLicence.Url);
			mApp = new TestApp();
			// The hard reset makes every test start from an unregistered device.
			mApp.LocalSettings.HardReset();
		}

		public void Dispose()
		{
			CoreSettings.Instance.Remove("RegistrationApiEndpoint");
			mLicence.Dispose();
		}

		private IDeviceRegistrar Registrar => mApp.Get<IDeviceRegistrar>();

		/// <summary>The licence server refuses registration with the status and body given, and confirms wipes as told.</summary>
		private void _Refuse(int status, string body, bool confirmWipe = true) =>
			mLicence.Answer = (path, request) => path == "/wipe/confirmwipe"
				? (200, JsonConvert.SerializeObject(new RegistrationResult { success = confirmWipe }))
				: (status, body);

		/// <summary>
		/// Serializes a RegistrationResult with success false and the given error code.
		/// </summary>
		private static string _Refusal(RegistrationErrorCode code) => JsonConvert.SerializeObject(new RegistrationResult { success = false, errorCode = code });

		[Fact]
		public async Task ARefusalGivesTheMessageOfItsErrorCode_AndTheDeviceStaysUnregistered()
		{
			_Refuse(403, _Refusal(RegistrationErrorCode.NoAvailableRegistrationSlotsForOrganization));
			var refused = await Registrar.RegisterDevice("ACME-LIVE", "Van 7", 5550100);
			// A 403 whose code is NoAvailableRegistrationSlotsForOrganization gives the
			// NoRemainingLicenses message.
			Assert.Equal((false, ErrorCode.RegistrationFailure, RegistrationErrorMessages.NoRemainingLicenses), (refused.Success, refused.ErrorCode, refused.Message));
			var (path, body, _) = mLicence.Requests.Single();
			var sent = JsonConvert.DeserializeObject<RegistrationRequest>(body);
			// The request carries the code, the test app's device identifier "TEST-DEVICE-1", the
			// product "TimsMobile" and the nickname.
			Assert.Equal(("/registration/registerdevice", "ACME-LIVE", "TEST-DEVICE-1", "TimsMobile", "Van 7"),
				(path, sent.OrganizationRegistrationCode, sent.DeviceUniqueIdentifier, sent.ProductName, sent.DeviceName));
			Assert.False(mApp.LocalSettings.IsRegistered());
			// The registration code is not stored when the registration is refused.
			Assert.Equal(string.Empty, new LocalSettings().OrganizationRegistrationCode);
			Assert.Empty(mApp.Messages.Of<ResetAppMessage>());

			_Refuse(403, _Refusal((RegistrationErrorCode)99));
			// An unknown code, 99, ends the message with that value.
			Assert.EndsWith("Unknown response error code value of: 99", (await Registrar.RegisterDevice("ACME-LIVE", "Van 7", null)).Message);
			_Refuse(403, "{}");
			// A body without an error code falls back to a message naming the Forbidden status.
			Assert.EndsWith("Registration response with HttpStatusCode of: Forbidden", (await Registrar.RegisterDevice("ACME-LIVE", "Van 7", null)).Message);
			_Refuse(502, "<html>Bad gateway</html>");
			// A body that is not JSON gives a deserialization message naming BadGateway.
			Assert.EndsWith("deserialization exception with HttpStatusCode of: BadGateway", (await Registrar.RegisterDevice("ACME-LIVE", "Van 7", null)).Message);
			Assert.False(mApp.LocalSettings.IsRegistered());
		}

		[Fact]
		public async Task AWipeIsConfirmedThenResetsTheApp_UnlessTheServerDeclinesTheConfirmation()
		{
			_Refuse(403, _Refusal(RegistrationErrorCode.Wipe));
			var wiped = await Registrar.RegisterDevice("ACME-LIVE", "Van 7", null);
			Assert.Equal((false, ErrorCode.RegistrationFailureCausingWipe, RegistrationErrorMessages.WipeRequested), (wiped.Success, wiped.ErrorCode, wiped.Message));
			// The wipe confirmation is sent after the registration request, so it is the last
			// request.
			var (path, body, _) = mLicence.Requests.Last();
			var confirmation = JsonConvert.DeserializeObject<ConfirmWipeRequest>(body);
			Assert.Equal(("/wipe/confirmwipe", "ACME-LIVE", "TEST-DEVICE-1", "TimsMobile", DevicePlatform.Android),
				(path, confirmation.organizationRegistrationCode, confirmation.deviceUniqueIdentifier, confirmation.productName, confirmation.DevicePlatform));
			var reset = Assert.Single(mApp.Messages.Of<ResetAppMessage>());
			// The reset does not preserve the registration.
			Assert.Equal((RegistrationErrorMessages.WipeRequested, false), (reset.Message, reset.PreserveRegistration));

			_Refuse(403, _Refusal(RegistrationErrorCode.Wipe), confirmWipe: false);
			await Registrar.RegisterDevice("ACME-LIVE", "Van 7", null);
			// When the server declines the confirmation, no second reset is broadcast.
			Assert.Single(mApp.Messages.Of<ResetAppMessage>());
			Assert.False(mApp.LocalSettings.IsRegistered());
		}

		[Fact]
		public async Task ARegisteredDeviceTheServerRefusesMayNotGoOn_OneThatCannotReachItGoesOnControlled()
		{
			var settings = mApp.LocalSettings;
			// All five values are set so the device counts as registered before validation asks
			// the server.
			settings.OrganizationRegistrationCode = "ACME-LIVE";
			settings.RegisteredOrganizationName = "Acme Gases";
			settings.MobileEndpoint = mLicence.Url;
			settings.AuthenticationEndpoint = mLicence.Url + "/auth";
			settings.TimsMobileServiceVersion = TimsMobileServiceVersion.Version1_0_0_0;

			_Refuse(403, _Refusal(RegistrationErrorCode.DeviceRegistrationInactive));
			var refused = await Registrar.ValidateDeviceRegistration();
			// A DeviceRegistrationInactive refusal gives the DeviceRegistrationProhibited message.
			Assert.Equal((false, RegistrationErrorMessages.DeviceRegistrationProhibited), (refused.Success, refused.Message));

			// Disposing the stub makes the licence server unreachable. Validation then succeeds
			// with Value true.
			mLicence.Dispose();
			var unreachable = await Registrar.ValidateDeviceRegistration();
			Assert.True(unreachable.Success && unreachable.Value, unreachable.Message);
		}
	}
}
