using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims;
using IxreVio.Tims.Pages;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace IxreVio.Tests.Ui
{
	/// <summary>The app (028 App) starts on the headless platform and shows the first destination its StateManager picks.</summary>
	[Collection(HeadlessFormsCollection.Name)]
	public class AppStartTests
	{
		private readonly HeadlessForms mForms;

		public AppStartTests(HeadlessForms forms) { mForms = forms; }

		/// <summary>A registered device's settings in the data folder (README) and no session, its endpoints at a closed loopback port.</summary>
		internal static void Register()
		{
			new Tims.Settings.LocalSettings().HardReset();
			var closed = "http://127.0.0.1:" + TestSupport.FreePort();
			Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("RegistrationApiEndpoint", closed);
			new Tims.Settings.LocalSettings
			{
				MobileEndpoint = closed,
				AuthenticationEndpoint = closed + "/auth",
				OrganizationRegistrationCode = "ORG1",
				RegisteredOrganizationName = "Test Gas Co",
				TimsMobileServiceVersion = TimsMobileServiceVersion.Version1_0_0_0,
				DeviceNickname = "Truck7",
			};
		}

		[Fact]
		public void ANewDeviceOpensOnTheRegistrationPage_ARegisteredOneOnTheLoginPage()
		{
			new Tims.Settings.LocalSettings().HardReset();
			var app = new App();
			mForms.RunPending();
			var first = Assert.IsType<RegistrationPage>(Assert.IsType<NavigationPage>(app.MainPage).CurrentPage);
			Assert.IsType<RegistrationPageViewModel>(first.BindingContext);
			Assert.Same(app, Application.Current);

			Register();
			app = new App();
			mForms.RunPending();
			var login = Assert.IsType<LoginPage>(Assert.IsType<NavigationPage>(app.MainPage).CurrentPage);
			Assert.IsType<LoginPageViewModel>(login.BindingContext);
		}
	}
}
