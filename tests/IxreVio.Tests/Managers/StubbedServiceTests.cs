/*
 * Runs the managers against an HttpStub whose Answer delegate each test sets, so a test can script
 * replies a normal server rarely gives: blank names, coded refusals, repeated stock lines, 500s
 * and HTML error pages. The constructor points the app's mobile endpoint at the stub, fixes the
 * service version and token, creates fresh tables and sets a process-wide application
 * configuration before any test runs; Dispose destroys the tables and closes the stub. Each test
 * then reads the stored rows to see what a success, refusal or failure left behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using Newtonsoft.Json;
using Xunit;
using AcknowledgeType = IxreVio.MobileCore.Core.AcknowledgeType;
using ApplicationDataAccessKeyType = IxreVio.MobileCore.Models.Sqlite.ApplicationDataAccessKeyType;

namespace IxreVio.Tests.Managers
{
	/// <summary>
	/// The managers' rules for answers the server stand-in doesn't give (names missing, coded refusals, split stock lines,
	/// failures), the mobile service answered by a test handler; SQLite on fresh tables.
	/// </summary>
	public class StubbedServiceTests : IDisposable
	{
		private readonly HttpStub mService = new HttpStub();
		private readonly TestApp mApp = new TestApp();

		public StubbedServiceTests()
		{
			mApp.LocalSettings.HardReset();
			mApp.LocalSettings.MobileEndpoint = mService.Url;
			mApp.LocalSettings.TimsMobileServiceVersion = TimsMobileServiceVersion.Version1_0_0_0;
			mApp.LocalSettings.AuthorizationToken = "header.payload.signature";
			mApp.Data.Initialize();
			// StaticConfiguration is process-wide, so each test sets it afresh rather than relying
			// on whatever an earlier test left.
			StaticConfiguration.Application = new ApplicationConfiguration { IsSalesPipelineSystemEnabled = true };
			CurrentTruck.Instance = null;
		}

		public void Dispose()
		{
			mApp.Data.Destroy();
			mService.Dispose();
		}

		private T Get<T>() => mApp.Get<T>();

		/// <summary>
		/// A 200 reply in the service's envelope: AcknowledgeType Success with the payload under
		/// Value.
		/// </summary>
		private static (int, string) _Ok(object value) => (200, JsonConvert.SerializeObject(new { AcknowledgeType = AcknowledgeType.Success, Value = value }));

		/// <summary>
		/// A 200 reply that is still a refusal: the acknowledge type marks a validation failure and
		/// Message carries the text or code the manager reads.
		/// </summary>
		private static (int, string) _Refused(string message) => (200, JsonConvert.SerializeObject(new { AcknowledgeType = AcknowledgeType.ValidateionFailure, Message = message }));

		[Fact]
		public async Task ADownloadDropsNamelessCustomers_AndAFailedOneLeavesTheTableAsItWas()
		{
			{
				Get<ICustomerDataAccess>().Save(new Customer { CustomerId = Guid.NewGuid(), CustomerCode = "C1001", LastName = "Acme Welding Supply", IsMyCustomer = true });
				var named = new Customer { CustomerId = Guid.NewGuid(), CustomerCode = "C5001", LastName = "Named" };
				var nameless = new Customer { CustomerId = Guid.NewGuid(), CustomerCode = "C5002", FirstName = "", LastName = " " };
				// Prospect calls get an empty list; every other path gets the two customers, one
				// of which has only blank names.
				mService.Answer = (path, body) => path.EndsWith("/prospect/retrieve") ? _Ok(new { Prospects = new object[0] }) : _Ok(new[] { named, nameless });

				await Get<IAccountsManager>().DownloadCustomersForSalespersons(new List<string> { "101" });
				// The nameless customer is dropped, and the stored C1001 row is replaced by the
				// downloaded set.
				Assert.Equal(new[] { "C5001" }, Get<ICustomerDataAccess>().SelectAll().Select(customer => customer.CustomerCode));
				Assert.True(Get<ICustomerDataAccess>().SelectAll().Single().IsMyCustomer);

				// Every call now fails with a 500; the assert below shows the failed download
				// leaves C5001 in place rather than emptying the table.
				mService.Answer = (path, body) => (500, "{}");
				var failed = await Get<IAccountsManager>().DownloadCustomersForSalespersons(new List<string> { "101" });
				Assert.False(failed.Success);
				Assert.Equal(new[] { "C5001" }, Get<ICustomerDataAccess>().SelectAll().Select(customer => customer.CustomerCode));
			}
		}


		[Fact]
		public async Task CountLinesRefusedWithACodeSayWhy()
		{
			var inventory = Get<IInventoryManager>();
			// A new line object per call, so each request sends the same count-file line.
			PhysicalInventoryHardgoodDetail Line() => new PhysicalInventoryHardgoodDetail { CountId = "PI-0001", Supplier = "LIN", Part = "GLV-L", CountedQuantity = 4 };

			// Each refusal message here is a code the manager maps to a ValidationFailureType; the
			// request body also shows the hardgood line sent with ItemType 2.
			mService.Answer = (path, body) => _Refused("06613a65-c7d3-4485-a5ff-1a90f0785a27");
			var added = await inventory.AddPhysicalInventoryHardgoodDetail(Line());
			Assert.Equal((false, ValidationFailureType.AlreadyOnFile), (added.Success, added.ValidationFailureType));
			Assert.Contains("\"ItemType\":2", mService.Requests.Last().Body);

			mService.Answer = (path, body) => _Refused("B4E2778D-1720-4084-B278-2BE6753E93A3");
			Assert.Equal(ValidationFailureType.RecordUpdatedByAnotherSource, (await inventory.UpdatePhysicalInventoryHardgoodDetail(Line())).ValidationFailureType);
			mService.Answer = (path, body) => _Refused("5b304691-d189-4f6c-99ff-c076f3ad659c");
			Assert.Equal(ValidationFailureType.NotOnFile, (await inventory.UpdatePhysicalInventoryHardgoodDetail(Line())).ValidationFailureType);
			// A message that is not one of the codes leaves ValidationFailureType at None and
			// becomes the result's message.
			mService.Answer = (path, body) => _Refused("Count file PI-0001 is locked by mlee.");
			var locked = await inventory.UpdatePhysicalInventoryHardgoodDetail(Line());
			Assert.Equal((false, ValidationFailureType.None, "Count file PI-0001 is locked by mlee."), (locked.Success, locked.ValidationFailureType, locked.Message));
		}

		[Fact]
		public async Task ATrucksStockLinesOfOneItemAreMerged_WithBaseStockAdded_AndAFailedRefreshOnlyClearsItsFlag()
		{
			var truckId = Guid.NewGuid();
			Get<ITruckDataAccess>().Save(new Truck { TruckId = truckId, TruckNumber = 5, Description = "Delivery truck 5" });
			Inventory Line(string supplier, string part, decimal onTruck, string tag) => new Inventory { Supplier = supplier, Part = part, QuantityOnTruck = onTruck,
				Locations = new List<InventoryLocation> { new InventoryLocation { Location = "T05", Cylinders = new List<Cylinder> { new Cylinder { Barcode = tag } } } } };
			// OX300 comes twice with different cylinders; the manager merges them into one line,
			// summing 2 and 3 to 5 on the truck, keeping both tags in order and taking 6 from base
			// stock, while GLV-L, absent from base stock, gets 0.
			mService.Answer = (path, body) =>
				path.EndsWith("/inventory/retrieve") ? _Ok(new { TruckInventoryItems = new[] { Line("AIR", "OX300", 2, "100005"), Line("LIN", "GLV-L", 4, null), Line("AIR", "OX300", 3, "100006") } })
				: path.EndsWith("/basestock/retrieve") ? _Ok(new { TruckBaseStockItems = new[] { new TruckBaseStockInventoryItem { Supplier = "AIR", Part = "OX300", Quantity = 6 } } })
				: _Ok(new { TruckOrders = new[] { new TruckOrder { OrderId = Guid.NewGuid(), OrderNumber = 500123 } } });

			var trucks = Get<ITrucksManager>();
			var refreshed = await trucks.RetrieveTruckData(truckId, true, true, true);
			Assert.True(refreshed.IsSuccess, refreshed.Message);
			var truck = Get<ITruckDataAccess>().Select(truckId);
			var oxygen = truck.Inventory.Single(item => item.Part == "OX300");
			Assert.Equal(2, truck.Inventory.Count);
			Assert.Equal((5m, 6m), (oxygen.QuantityOnTruck, oxygen.QuantityStock));
			Assert.Equal(new[] { "100005", "100006" }, oxygen.Locations[0].Cylinders.Select(cylinder => cylinder.Barcode));
			Assert.Equal(0m, truck.Inventory.Single(item => item.Part == "GLV-L").QuantityStock);
			Assert.Equal(500123, Assert.Single(truck.Orders).OrderNumber);
			// Kept so the failed refresh below can be shown to leave the last orders refresh date
			// unchanged.
			var ordersRefreshed = truck.LastRefreshDates[RefreshType.RefreshTypeOrders];

			// Flagged and saved so the failure's effect shows: the failed call clears the flag yet
			// keeps the date and the stored order.
			truck.RefreshTypes[RefreshType.RefreshTypeOrders] = true;
			Get<ITruckDataAccess>().Save(truck);
			mService.Answer = (path, body) => (500, "{}");
			var failed = await trucks.RetrieveTruckData(truckId, true, false, false);
			Assert.False(failed.IsSuccess);
			truck = Get<ITruckDataAccess>().Select(truckId);
			Assert.False(truck.RefreshTypes[RefreshType.RefreshTypeOrders]);
			Assert.Equal(ordersRefreshed, truck.LastRefreshDates[RefreshType.RefreshTypeOrders]);
			Assert.Single(truck.Orders);
		}

		[Fact]
		public async Task AnErrorPageInsteadOfAnErrorBodyFailsTheRefresh_ItDoesNotThrow()
		{
			var truckId = Guid.NewGuid();
			Get<ITruckDataAccess>().Save(new Truck { TruckId = truckId, TruckNumber = 5, Description = "Delivery truck 5" });
			// A 502 whose body is HTML, not the JSON envelope; the refresh reports failure instead
			// of throwing on the parse.
			mService.Answer = (path, body) => (502, "<html><body>Bad Gateway</body></html>");
			var failed = await Get<ITrucksManager>().RetrieveTruckData(truckId, true, false, false);
			Assert.False(failed.IsSuccess);
		}

		[Fact]
		public async Task ARefusedLocationDownloadKeepsTheStoredLocationsAndAFailedRecordWithTheReason()
		{
			Get<ILocationDataAccess>().Save(new List<Location> { new Location { LocationId = Guid.NewGuid(), LocationCode = "01", Description = "Main plant" } });
			// A refusal rather than a transport failure: the stored locations stay, and the
			// LocationsConfiguration record saves FailedDownloading, an unsuccessful last
			// retrieval and the server's message.
			mService.Answer = (path, body) => _Refused("Locations are being rebuilt.");

			var result = await Get<IConfigurationManager>().RetrieveLocations();
			Assert.False(result.Success);
			Assert.Equal("01", Assert.Single(Get<ILocationDataAccess>().SelectAll()).LocationCode);
			var record = Get<IApplicationDataAccess>().Select<LocationsConfiguration>(ApplicationDataAccessKeyType.LocationsConfiguration);
			Assert.Equal((ConfigurationState.FailedDownloading, false), (record.ConfigurationState, record.WasLastRetrievalSuccess));
			Assert.Equal("Locations are being rebuilt.", record.LastRetrievalErrorMessage);
		}
	}
}
