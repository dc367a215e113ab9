/*
 * End-to-end tests of the Inventory screens, each of which scripts a device run of tap, type, scan
 * and wait commands against a server shared by the class, then checks the printed screen text. The
 * first three tests follow inventory inquiry, transfers and physical counts from log-in onwards.
 * The nested class calls the inventory manager and its SQLite data access directly. It checks how
 * count lists and their lines are stored, replaced and paged as the server answers or fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Interfaces.RefreshData;
using IxreVio.Tests.Managers;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.Models;
using Xunit;

namespace IxreVio.Tests.Jobs
{
	/// <summary>Jobs 19-21 from the start (log in, menu, Inventory, the mode) as the device stand-in runs them.</summary>
	public class InventoryJobsTests : IClassFixture<ServerFixture>
	{
		/// <summary>
		/// xUnit hands every test in this class the same fixture, so whatever one test submits
		/// stays on that server for the tests after it.
		/// </summary>
		private readonly ServerFixture mServer;

		public InventoryJobsTests(ServerFixture server) { mServer = server; }

		/// <summary>
		/// Each script starts with the log-in and "tap 5", so the commands it is given run from the
		/// screen that tap opens.
		/// </summary>
		private string _Run(string commands) => DeviceRun.Run(mServer.Url, DeviceRun.LogIn + "\ntap 5\n" + commands);

		[Fact]
		public void InventoryInquiry_ForACustomer_ASearchAndAScanFindItems_ALocationIsPricedOnlyOnceChosen()
		{
			// Accounts, Customers, C1001, "Inventory price and availability".
			var run = DeviceRun.Run(mServer.Url, DeviceRun.LogIn + "\ntap 3\ntap 4\nwait\nitem 7 0\nwait\ntap 9\nwait\ntype 2 OX\nwait\n" +
				"tap 5\nwait\ntype 1 012345000011\nwait\ntype 1 NOPE123\nwait\ntap 7\nwait\nitem 4 0\nwait\ntap 6\nanswer 1\nitem 5 0\nwait\ntap 6\nwait\ntap 4");
			Assert.Contains("1: LIN REG-100 | EA | Oxygen regulator | Mfg: VR-100 | List price: $129.99", run);
			Assert.Contains("0: NOPE123 | Item not found", run);
			Assert.Contains("Select Location: Please select at least one location to price.", run);
			// The priced checks look only at the last screen, so they hold only once a location
			// has been chosen, after the earlier "Select Location" refusal.
			var priced = DeviceRun.Last(run);
			Assert.Contains("C1001 - ACME WELDING SUPPLY", priced);
			Assert.Contains("AIR OX300 Oxygen 300 cf Type Gas UOMs EA - 1 List price $45.00", priced);
			Assert.Contains("0: 01 - Main plant | Default | On hand | Committed | On order | 12 | 2 | Customer price: $39", priced);
			Assert.Contains("2: T05 - Truck 5 | On hand | Committed | On order | 3 | 0", priced);
		}

		[Fact]
		public void Transfers_ATransferToALocationIsSubmittedWithItsPrinter_AndListedAmongItsOpenTransfers()
		{
			var run = _Run("tap 6\nwait\nitem 5 0\nwait\ntap 4\nwait\ntap 7\nwait\ntype 2 OX300\nwait\nitem 6 0\nwait\ntype 3 0\ntap 5\nanswer 1\ntype 3 2\ntap 5\nwait\nanswer 1\nwait\n" +
				"tap 9\nanswer 1\nwait\ntap 10\nwait\nitem 4 1\nwait\ntoggle 9\ntap 13\nwait\nanswer 1\nwait\nitem 5 0\nwait\ntap 3\nwait");
			Assert.Contains("0: 02 | North branch", run);
			Assert.Contains("Transfer Line Error: Order quantity cannot be 0.", run);
			var confirmation = run.Substring(run.IndexOf("== OrderConfirmationPage ==", StringComparison.Ordinal));
			var number = confirmation.Split('\n')[3].Trim();
			Assert.Matches(@"^\d{8}-00$", number);
			Assert.Contains("[10] tap: 2 - North branch office", run); // the picking ticket's printer, chosen from the list
			Assert.Contains("Transfer confirmed: Transfer is confirmed", run);
			var last = DeviceRun.Last(run);
			Assert.Contains("== OpenOrdersPage ==", last);
			Assert.Contains(number + " | Order: |", last);
			Assert.Contains("AIR OX300  (01) | Qty: 2", last);
		}

		[Fact]
		public void PhysicalInventory_ACountIsSavedOnTheDeviceAndOnTheServer_AnUnknownItemIsNotFound()
		{
			// The same opening steps are replayed by the second run, so both runs reach the same
			// count file's page.
			const string begin = "tap 4\nwait\nanswer 1\nitem 3 0\nwait\nitem 11 0\nwait\n";
			var run = _Run(begin + "tap 7\nanswer 1\nwait\ntype 7 ZZZ999\nwait\nanswer 1\ntype 7 REG-100\nwait\ntype 10 3\ntap 12\nwait\nback\nwait\ntap 5\nwait");
			Assert.Contains("Physical Inventory Location: Choose your default physical inventory location", run);
			Assert.Contains("0: PI-0001 | 5/28/2025 | Main plant hardgoods", run);
			Assert.Contains("Inventory Search: No items found", run);
			Assert.Contains("Items counted: 1 of 3", run);
			Assert.Contains("Counted: 1", run); // the count file's page, back from the entry
			Assert.Contains("LIN REG-100 | COUNTED | Oxygen regulator | BIN: A1-03 | ACTUAL QUANTITY: 3", DeviceRun.Last(run));

			// Another device downloads the count file: the count came from the server.
			var other = _Run(begin);
			// This is a separate run that never saw the first run's entry, so "Counted: 1" can
			// only have come from the server.
			Assert.Contains("Counted: 1", DeviceRun.Last(other));
		}

		/// <summary>Count files as the app keeps them in step with the server (InventoryManager, SQLite, the refresh messages).</summary>
		public class CountFileSynchronisation : SignedInTests
		{
			public CountFileSynchronisation(ServerFixture server) : base(server) { }

			private IInventoryManager Inventory => Get<IInventoryManager>();
			private IPhysicalInventoryHardgoodDataAccess Counts => Get<IPhysicalInventoryHardgoodDataAccess>();
			private IPhysicalInventoryHardgoodDetailDataAccess Lines => Get<IPhysicalInventoryHardgoodDetailDataAccess>();

			/// <summary>
			/// A list request for a single location with posted counts excluded; the tests vary
			/// only the location.
			/// </summary>
			private static PhysicalInventoryHardgood _At(string location) => new PhysicalInventoryHardgood { ExcludePostedCounts = true, Locations = new[] { location } };

			[Fact]
			public async Task AListRefreshReplacesTheStoredCountsAndTheirLines_AFailedOneLeavesOnlyTheHeader()
			{
				await Inventory.RetrievePhysicalInventoryHardgoodList(_At("01"));
				await Inventory.RetrievePhysicalInventoryHardgoodDetails(Counts.Select("PI-0001"));
				Assert.Equal(3, Lines.SelectByIndex("PI-0001").Count);

				// Refreshing for location 02 leaves PI-0002 and the COUNT_HEADER record but no
				// PI-0001, and every stored line is gone with it.
				await Inventory.RetrievePhysicalInventoryHardgoodList(_At("02"));
				Assert.Equal(new[] { "COUNT_HEADER", "PI-0002" }, Counts.SelectAll().Select(count => count.CountId).OrderBy(id => id));
				Assert.Empty(Lines.SelectAll());

				var messages = new List<PhysicalInventoryHardgoodListRefreshMessage>();
				// Records every refresh message the manager sends and reports it as loaded, so the
				// failed refresh below can be inspected.
				Get<IRefreshDataServiceProxy>().SetLoadDataFunction(message => { messages.Add((PhysicalInventoryHardgoodListRefreshMessage)message); return true; });
				// The stub answers 500 to every request; after the endpoint changes, the adapter
				// is destroyed before the refresh is tried again.
				using (var down = new HttpStub { Answer = (path, body) => (500, "{}") })
				{
					App.LocalSettings.MobileEndpoint = down.Url;
					Get<IMobileServiceFactory>().DestroyAdapter();
					Assert.False((await Inventory.RetrievePhysicalInventoryHardgoodList(_At("02"))).Success);
				}
				// After the failed refresh only a header record is stored, and the single message
				// is a failure whose value is just that header.
				Assert.True(Counts.SelectAll().Single().IsHeaderRecord);
				Assert.False(messages.Single().IsSuccess);
				Assert.True(messages.Single().Value.Single().IsHeaderRecord);
			}

			[Fact]
			public async Task ACountsLinesAreDownloadedAfresh_PageByPageUntilTheCountIsTakenOffTheDownloads()
			{
				await Inventory.RetrievePhysicalInventoryHardgoodList(_At("01"));
				Lines.Save(new PhysicalInventoryHardgoodDetail { PhysicalInventoryDetailId = Guid.NewGuid(), CountId = "PI-0001", Supplier = "LIN", Part = "OLD-1" });
				// With a page size of 1, each page carries one line, so two lines need two pages.
				App.LocalSettings.PhysicalInventoryPageSize = 1;
				var pages = 0;
				Get<IRefreshDataServiceProxy>().SetLoadDataFunction(message =>
				{
					// On the second page's message the count is removed from the downloading set,
					// which is what ends the paging.
					if (++pages == 2) Inventory.CountIdsDownloading.Remove("PI-0001");
					return true;
				});

				var count = Counts.Select("PI-0001");
				Assert.True((await Inventory.RetrievePhysicalInventoryHardgoodDetails(count)).Success);
				// Two pages ran, two lines were counted as downloaded, and PagesLeftToDownload
				// still reads 1.
				Assert.Equal((2, 2, 1m), (pages, count.CountOfDetailsDownloaded, count.PagesLeftToDownload.Value));
				Assert.Equal(new[] { "GLV-L", "REG-100" }, Lines.SelectByIndex("PI-0001").Select(line => line.Part).OrderBy(part => part));
				Assert.Equal(2, Counts.Select("PI-0001").CountOfDetailsDownloaded);
			}
		}
	}
}
