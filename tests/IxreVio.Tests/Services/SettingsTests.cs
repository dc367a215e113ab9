/*
 * Tests that LocalSettings persists to settings.json in the test data folder and survives into a
 * new instance. It also checks that IsRegistered needs every registration value, and what a soft
 * and a hard reset each drop. GlobalSettings falls back to the built-in registration endpoint
 * unless CoreSettings holds an override. The phone dialer offers the numbers in an action sheet
 * and dials the chosen one, or shows a message when there are none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxreVio.MobileCore.Interfaces.PhoneDialer;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings;
using Xunit;
using CoreSettings = IxreVio.MobileCore.Settings.Settings;

namespace IxreVio.Tests.Services
{
	public class LocalSettingsTests
	{
		[Fact]
		public void AStoredValueIsReadBackByAFreshInstanceFromSettingsJson()
		{
			// A random nickname ensures the read-back can only match what this run wrote.
			var nickname = "Van " + Guid.NewGuid().ToString("N").Substring(0, 6);
			var settings = new LocalSettings();
			settings.DeviceNickname = nickname;
			settings.Authorizations = new List<Authorizations> { Authorizations.QuickOrder, Authorizations.Trucks };

			// A new instance has nothing in memory, so the values it returns were read from
			// settings.json.
			var fresh = new LocalSettings();
			Assert.Equal(nickname, fresh.DeviceNickname);
			Assert.Equal(new[] { Authorizations.QuickOrder, Authorizations.Trucks }, fresh.Authorizations);
			Assert.Contains(nickname, File.ReadAllText(Path.Combine(TestSupport.DataFolder, "settings.json")));
		}

		[Fact]
		public void RegisteredNeedsEveryValue_ASoftResetKeepsIt_AHardResetDropsIt()
		{
			var settings = new LocalSettings();
			// The hard reset first clears values from earlier tests that could make IsRegistered
			// true too soon.
			settings.HardReset();
			settings.OrganizationRegistrationCode = "ACME-LIVE";
			settings.RegisteredOrganizationName = "Acme Gases";
			settings.MobileEndpoint = "http://127.0.0.1:5080";
			settings.AuthenticationEndpoint = "http://127.0.0.1:5080/auth";
			// With the organization code, name and both endpoints set but no service version, the
			// device still does not count as registered.
			Assert.False(settings.IsRegistered());
			settings.TimsMobileServiceVersion = TimsMobileServiceVersion.Version1_0_0_0;
			Assert.True(settings.IsRegistered());

			settings.AuthorizationToken = "a.b.c";
			settings.Authorizations = new List<Authorizations> { Authorizations.QuickOrder };
			settings.DeviceNickname = "Van 7";
			var deviceId = settings.ApplicationUniqueIdentifier;
			// A soft reset clears the token and authorizations but keeps the registration values.
			settings.SoftReset();
			var afterSoftReset = new LocalSettings();
			Assert.True(afterSoftReset.IsRegistered());
			Assert.Equal(string.Empty, afterSoftReset.AuthorizationToken);
			Assert.Null(afterSoftReset.Authorizations);

			// A hard reset drops the registration and endpoints but keeps the device nickname and
			// the unique identifier.
			settings.HardReset();
			var afterHardReset = new LocalSettings();
			Assert.False(afterHardReset.IsRegistered());
			Assert.Equal(string.Empty, afterHardReset.MobileEndpoint);
			Assert.Equal("Van 7", afterHardReset.DeviceNickname);
			Assert.Equal(deviceId, afterHardReset.ApplicationUniqueIdentifier);
		}

		[Fact]
		public void TheRegistrationEndpointIsTheConstantUntilASettingPointsItElsewhere()
		{
			var globalSettings = new GlobalSettings();
			// Removing the override makes the getter fall back to the REGISTRATION_API_ENDPOINT
			// constant.
			CoreSettings.Instance.Remove(nameof(globalSettings.RegistrationApiEndpoint));
			Assert.Equal(CoreSettings.REGISTRATION_API_ENDPOINT, globalSettings.RegistrationApiEndpoint);

			CoreSettings.Instance.AddOrUpdateValue(nameof(globalSettings.RegistrationApiEndpoint), "http://127.0.0.1:5080");
			try
			{
				Assert.Equal("http://127.0.0.1:5080", globalSettings.RegistrationApiEndpoint);
			}
			finally
			{
				// CoreSettings is process-wide, so the override is removed even when the assertion
				// fails.
				CoreSettings.Instance.Remove(nameof(globalSettings.RegistrationApiEndpoint));
			}
		}
	}

	public class PhoneDialerTests
	{
		[Fact]
		public void ThePickedNumberIsDialled_NoNumberSaysSo()
		{
			var app = new TestApp();
			var dialer = app.Get<IPhoneDialer>();
			var console = new StringWriter();
			var standardOutput = Console.Out;
			// In the test app, dialling writes "[dial] " and the number to the console, so
			// standard output is captured around the call.
			Console.SetOut(console);
			try
			{
				dialer.SelectAndMakePhoneCall(new List<KeyValuePair<string, string>>
				{
					new KeyValuePair<string, string>("Office", "555-1000"),
					new KeyValuePair<string, string>("Mobile", "555-2000")
				});
				var sheet = Assert.IsType<DialogActionSheet>(Assert.Single(app.Dialogs.Shown));
				Assert.Equal(new[] { "Office", "Mobile" }, sheet.Prompts);
				// Choosing index 1 picks "Mobile", so 555-2000 is dialled.
				sheet.SelectedAction(1);
			}
			finally
			{
				// Standard output is restored in finally, so other tests' output is unaffected
				// even when an assertion throws.
				Console.SetOut(standardOutput);
			}
			Assert.Equal("[dial] 555-2000", console.ToString().Trim());

			// An empty list shows a message dialog instead of an action sheet.
			dialer.SelectAndMakePhoneCall(new List<KeyValuePair<string, string>>());
			Assert.Equal("Phone number not available", Assert.IsType<DialogMessage>(app.Dialogs.Shown.Last()).Message);
		}
	}
}
