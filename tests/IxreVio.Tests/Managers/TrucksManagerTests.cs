/*
 * Tests the location and truck downloads and the truck inventory, base-stock and position
 * refreshes against the server that the fixture starts. Each result is read back through the data
 * access or the current truck, not from the returned object alone. Two tests point the mobile
 * endpoint at an HttpStub and destroy the factory's adapter before downloading again, so those
 * calls go to the stub instead of the server.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.Models;
using Newtonsoft.Json;
using Xunit;
using AcknowledgeType = IxreVio.MobileCore.Core.AcknowledgeType;

namespace IxreVio.Tests.Managers
{
	/// <summary>The start's location and truck downloads (ConfigurationManager) and the truck screens (job 22, TrucksManager) against the server stand-in.</summary>
	public class TrucksManagerTests : SignedInTests
	{
		/// <summary>
		/// Id of a truck in the server's data. It must be among the trucks RetrieveTrucks stores,
		/// or CurrentTruck.Instance is null and the later asserts fail.
		/// </summary>
		private static readonly Guid mTruck5 = new Guid("50000000-0000-0000-0000-000000000005");

		public TrucksManagerTests(ServerFixture server) : base(server) { }

		[Fact]
		public async Task LocationsAndTrucksAreDownloaded_ThenTheCurrentTrucksStockOrdersBaseStockAndPositionAreRefreshed()
		{
			// The sign-in's downloads for jsmith (every authorization) are done when RetrieveConfigurations returns.
			App.LocalSettings.Authorizations = Enum.GetValues<Authorizations>().ToList();
			App.LocalSettings.AreCustomersLoaded = true;
			await Configuration.RetrieveConfigurations();
			// After the full configuration download the tables hold 4 locations and 2 trucks. The
			// steps below check that repeating each download leaves the same counts.
			Assert.Equal((4, 2), (Get<ILocationDataAccess>().SelectAll().Count, Get<ITruckDataAccess>().SelectAll().Count));
			Assert.True((await Configuration.RetrieveLocations()).Success);
			// Still 4 after a second download, so a repeat replaces the stored locations rather
			// than adding to them.
			Assert.Equal(4, Get<ILocationDataAccess>().SelectAll().Count);
			// The download's outcome is stored as a configuration state under the
			// LocationsConfiguration key of the application data.
			var locations = Get<IApplicationDataAccess>().Select<LocationsConfiguration>(ApplicationDataAccessKeyType.LocationsConfiguration);
			Assert.Equal(ConfigurationState.SuccessfullyDownloaded, locations.ConfigurationState);
			Assert.True((await Configuration.RetrieveTrucks()).Success);
			// The truck numbers are sorted so the comparison does not depend on the order the
			// table returns rows in.
			Assert.Equal(new[] { 5, 6 }, Get<ITruckDataAccess>().SelectAll().Select(truck => truck.TruckNumber).OrderBy(number => number));

			var synchronization = Get<IDataSynchronizationManager>();
			CurrentTruck.Instance = Get<ITruckDataAccess>().Select(mTruck5);
			// Before the inventory download a refresh is required. The assert after it shows that
			// RetrieveTruckInventory records the refresh on the current truck.
			Assert.True(synchronization.IsRefreshRequired(CurrentTruck.Instance, RefreshType.RefreshInventory));

			var trucks = Get<ITrucksManager>();
			var stock = await trucks.RetrieveTruckInventory(mTruck5);
			Assert.True(stock.Success);
			// The inventory and orders are checked on CurrentTruck.Instance, so the download must
			// update the current truck as well as the store.
			Assert.Equal(new[] { "OX300", "REG-100" }, CurrentTruck.Instance.Inventory.Select(item => item.Part).OrderBy(part => part));
			Assert.Equal(3m, CurrentTruck.Instance.Inventory.Single(item => item.Part == "OX300").QuantityOnTruck);
			Assert.Contains(CurrentTruck.Instance.Orders, order => order.OrderNumber == 500123);
			Assert.False(synchronization.IsRefreshRequired(CurrentTruck.Instance, RefreshType.RefreshInventory));

			var baseStock = await trucks.RetrieveTruckBaseStock(mTruck5);
			Assert.Equal(2, baseStock.Value.TruckBaseStockItems.Length);
			// Base stock fills QuantityStock of the stored inventory rows. Calling it a second
			// time still gives 6, so repeats overwrite rather than add up.
			Assert.Equal(6m, Get<ITruckDataAccess>().Select(mTruck5).Inventory.Single(item => item.Part == "OX300").QuantityStock);
			await trucks.RetrieveTruckBaseStock(mTruck5);
			Assert.Equal(6m, Get<ITruckDataAccess>().Select(mTruck5).Inventory.Single(item => item.Part == "OX300").QuantityStock);

			var position = await trucks.RetrieveTruckLocation(mTruck5);
			// The result's message becomes the failure text if the call fails.
			Assert.True(position.Success, position.Message);
			// The position lands on the current truck as decimal latitude and longitude.
			Assert.Equal((39.79m, -89.64m), (CurrentTruck.Instance.Latitude, CurrentTruck.Instance.Longitude));
		}

		[Fact]
		public async Task ALocationsOrTrucksDownloadThatFailsOrBringsNoList_KeepsTheStoredOnes()
		{
			Assert.True((await Configuration.RetrieveLocations()).Success);
			Assert.True((await Configuration.RetrieveTrucks()).Success);

			// Two bad answers in turn: HTTP 500 with an empty object, and a success
			// acknowledgement whose Value is null. Neither may clear the 4 stored locations or the
			// 2 stored trucks.
			foreach (var answer in new[] { (500, "{}"), (200, JsonConvert.SerializeObject(new { AcknowledgeType = AcknowledgeType.Success, Value = (object)null })) })
			{
				using (var server = new HttpStub { Answer = (path, body) => answer })
				{
					App.LocalSettings.MobileEndpoint = server.Url;
					// The adapter is destroyed after the endpoint changes, so the next download is
					// made against the stub's URL.
					Get<IMobileServiceFactory>().DestroyAdapter();
					await Configuration.RetrieveLocations();
					await Configuration.RetrieveTrucks();
				}
				// Checked after the stub is disposed, once the downloads against each answer have
				// finished.
				Assert.Equal((4, 2), (Get<ILocationDataAccess>().SelectAll().Count, Get<ITruckDataAccess>().SelectAll().Count));
			}
		}

		[Fact]
		public async Task AnApplicationConfigurationAnsweredWithoutAValue_IsNotTakenForTheLoadedOne()
		{
			// Assert.Same compares references, so even an equal copy put in place of this object
			// would fail the test.
			var loaded = StaticConfiguration.Application;
			using (var server = new HttpStub { Answer = (path, body) => (200, JsonConvert.SerializeObject(new { AcknowledgeType = AcknowledgeType.Success, Value = (object)null })) })
			{
				App.LocalSettings.MobileEndpoint = server.Url;
				Get<IMobileServiceFactory>().DestroyAdapter();
				await Configuration.RetrieveApplicationConfiguration();
			}
			Assert.Same(loaded, StaticConfiguration.Application);
			var stored = Get<IApplicationDataAccess>().Select<ApplicationConfiguration>(ApplicationDataAccessKeyType.ApplicationConfiguration);
			// A success acknowledgement with no value is recorded as a failed download.
			Assert.Equal(ConfigurationState.FailedDownloading, stored.ConfigurationState);
		}
	}
}
