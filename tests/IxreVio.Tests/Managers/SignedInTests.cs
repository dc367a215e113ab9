using System;
using IxreVio.Tims.Managers;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using Xunit;

namespace IxreVio.Tests.Managers
{
	/// <summary>
	/// The app signed in as jsmith to the server stand-in, on fresh SQLite tables, with the configurations the start
	/// downloads (application, cylinder, order) loaded through the app's ConfigurationManager.
	/// </summary>
	public abstract class SignedInTests : IClassFixture<ServerFixture>, IDisposable
	{
		protected readonly TestApp App = new TestApp();
		protected readonly ServerFixture Server;

		/// <summary>The class itself: the start's order configuration and salespeople downloads are members 048's interface leaves out.</summary>
		protected readonly ConfigurationManager Configuration;

		protected SignedInTests(ServerFixture server)
		{
			Server = server;
			App.LocalSettings.HardReset();
			App.Data.Initialize();
			App.SignIn(server.Url).GetAwaiter().GetResult();
			Configuration = (ConfigurationManager)App.Get<IConfigurationManager>();
			var configuration = Configuration;
			Assert.True(configuration.RetrieveApplicationConfiguration().GetAwaiter().GetResult().Success);
			Assert.True(configuration.RetrieveCylinderConfiguration().GetAwaiter().GetResult().Success);
			Assert.True(configuration.RetrieveOrderConfiguration().GetAwaiter().GetResult().Success);
			CurrentCustomer.Instance = null;
			CurrentTruck.Instance = null;
		}

		public void Dispose() => App.Data.Destroy();

		protected T Get<T>() => App.Get<T>();
	}
}
