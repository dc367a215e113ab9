using System;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Authentication;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.Registration.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using Xunit;
using CoreSettings = IxreVio.MobileCore.Settings.Settings;

namespace IxreVio.Tests.Online
{
	/// <summary>The app's own sign-in, proxies, adapter and registrar pointed at the server stand-in (stubs/Server).</summary>
	public class ServerStandInTests : IClassFixture<ServerFixture>, IDisposable
	{
		private readonly TestApp mApp;

		public ServerStandInTests(ServerFixture server)
		{
			// CoreSettings.Instance is shared by the whole process, so it is set before the app is
			// built and removed in Dispose.
			CoreSettings.Instance.AddOrUpdateValue("RegistrationApiEndpoint", server.Url);
			mApp = new TestApp();
			var settings = mApp.LocalSettings;
			// The hard reset clears values left by other tests before the endpoints are written.
			settings.HardReset();
			settings.MobileEndpoint = server.Url;
			settings.AuthenticationEndpoint = server.Url + "/auth";
			settings.TimsMobileServiceVersion = TimsMobileServiceVersion.Version1_0_0_0;
		}

		public void Dispose() => CoreSettings.Instance.Remove("RegistrationApiEndpoint");

		private async Task _SignIn()
		{
			var signedIn = await mApp.Get<IAuthenticator>().AuthenticateUser("jsmith", "Welcome1", "JS");
			Assert.True(signedIn.Success, signedIn.Message);
		}

		[Fact]
		public async Task TheServiceWantsASignIn_WhichGivesATokenItTakes()
		{
			var accounts = mApp.Get<IAccountsServiceProxy>();
			var unsigned = await accounts.SearchCustomers(new Customer { CustomerCode = "C1001" });
			// Before signing in, the search fails with AuthorizationFailure, and exactly one
			// AuthorizationMessage is broadcast.
			Assert.Equal((false, ErrorCode.AuthorizationFailure), (unsigned.Success, unsigned.ErrorCode));
			Assert.Single(mApp.Messages.Of<AuthorizationMessage>());

			await _SignIn();
			// Splitting the token on '.' gives three parts, the header.payload.signature shape of
			// the token that is stored.
			Assert.Equal(("jsmith", "JS", 3), (mApp.LocalSettings.UserName, mApp.LocalSettings.Initials, mApp.LocalSettings.AuthorizationToken.Split('.').Length));
			Assert.True((await accounts.SearchCustomers(new Customer { CustomerCode = "C1001" })).Success);
		}

		[Fact]
		public async Task CustomerSearchesAnswerWhatWasAskedFor()
		{
			await _SignIn();
			var accounts = mApp.Get<IAccountsServiceProxy>();
			var byCode = await accounts.SearchCustomers(new Customer { CustomerCode = "C1002" });
			// A free-text search for "Bloomington" matches one customer and one prospect. The
			// codes are sorted because the answer order is not asserted.
			var byText = await accounts.SearchCustomers(new Customer { SearchText = "Bloomington" });
			Assert.Equal("Bright Dental Clinic", Assert.Single(byCode.Value).LastName);
			Assert.Equal(new[] { "C1003", "P2001" }, byText.Value.Select(customer => customer.CustomerCode).OrderBy(code => code));
		}

		[Fact]
		public async Task ACylinderUpdateIsReadBackByTheNextSearch()
		{
			await _SignIn();
			var cylinders = mApp.Get<ICylindersServiceProxy>();
			var first = Assert.Single((await cylinders.SearchCylinders(new Cylinder { Barcode = "100002" })).Value);
			var second = Assert.Single((await cylinders.SearchCylinders(new Cylinder { Barcode = "100004" })).Value);
			Assert.Equal(("MS5002", "MS5004"), (first.ManufacturerSerialNumber, second.ManufacturerSerialNumber));

			var dotNumber = "3AL" + new Random().Next(1000, 9999);
			first.DotNumber = dotNumber;
			var updated = await cylinders.UpdateCylinder(first);
			Assert.True(updated.Success, updated.Message);
			Assert.Equal(dotNumber, Assert.Single((await cylinders.SearchCylinders(new Cylinder { Barcode = "100002" })).Value).DotNumber);

			var unknown = await cylinders.SearchCylinders(new Cylinder { Barcode = "999999" });
			// An unknown barcode is reported as ApiValidationFailure, not as a successful empty
			// list.
			Assert.Equal((false, ErrorCode.ApiValidationFailure), (unknown.Success, unknown.ErrorCode));
		}

		[Fact]
		public async Task TheLicenceServerRefusesTheDevice()
		{
			var result = await mApp.Get<IDeviceRegistrar>().RegisterDevice("ACME-LIVE", "Van 7", null);
			Assert.Equal((false, ErrorCode.RegistrationFailure, RegistrationErrorMessages.InvalidCode), (result.Success, result.ErrorCode, result.Message));
			Assert.False(mApp.LocalSettings.IsRegistered());
		}
	}
}
