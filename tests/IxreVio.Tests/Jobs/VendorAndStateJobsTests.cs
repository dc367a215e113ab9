using Xunit;

namespace IxreVio.Tests.Jobs
{
	/// <summary>
	/// Jobs 15 to 18 (transition, requalify, receive from vendor, ship to vendor) from the start on the device stand-in: the
	/// home menu's Cylinders mode, the fields the job asks for, tags typed into the scan page's search bar as the keyboard
	/// scanner types them, one mistake the app refuses, and the cylinder's new state read back in Cylinder Inquiry. Each job
	/// changes its own cylinder, so the jobs run in any order against the class's server.
	/// </summary>
	public class VendorAndStateJobsTests : IClassFixture<ServerFixture>
	{
		/// <summary>From the scan page's DONE (confirmed) through the side menu's Home to Cylinder Inquiry for the tag.</summary>
		private static string _DoneThenInquiry(int done, string tag) => $"tap {done}\nanswer 1\ntap 2\ntap 3\ntap 4\ntap 4\ntype 3 {tag}\nwait 1";

		private readonly ServerFixture mServer;

		public VendorAndStateJobsTests(ServerFixture server) { mServer = server; }

		private string _Run(string commands) => DeviceRun.Run(mServer.Url, DeviceRun.LogIn + "\ntap 4\n" + commands);

		[Fact]
		public void Transition_ACylinderAtACustomerIsRefused_AFullOneBecomesEmpty()
		{
			// Transition; location 01; state EMPTY; scan.
			var run = _Run("tap 16\ntap 4\nitem 4 0\ntap 6\nitem 4 1\ntap 7\ntap 3\nscan 100003\nscan 100001\nwait 2\n" + _DoneThenInquiry(12, "100001"));
			Assert.Contains("100003 | AIR OX300 | Cylinder status is customer site - transition not allowed", run);
			Assert.Contains("100001 | AIR OX300 | Cylinder transitioned", run);
			Assert.Contains("Transitioned: 1", run);
			var inquiry = DeviceRun.Last(run);
			Assert.Contains("CURRENT | EMPTY - EMPTY", inquiry);
			Assert.Contains("Source: TIMS Plant - Transition Cylinders", inquiry);
		}

		[Fact]
		public void Requalify_ACylinderElsewhereIsAtADifferentLocation_OneAtTheLocationGetsItsRetestDate()
		{
			// Requalify; location T05; retest date 0431 (checked on leaving the field); the default state EMPTY; scan.
			var run = _Run("tap 10\ntap 4\nitem 4 2\ntype 5 0431\ntap 3\ntap 9\ntap 3\nscan 100001\nscan 100005\nwait 2\n" + _DoneThenInquiry(12, "100005"));
			Assert.Contains("[5]  entry: 4/30/2031", run);
			Assert.Contains("100001 | AIR OX300 | Different location", run);
			Assert.Contains("100005 | AIR OX300 | Cylinder requalified", run);
			var inquiry = DeviceRun.Last(run);
			Assert.Contains("CURRENT | EMPTY - EMPTY", inquiry);
			Assert.Contains("Source: TIMS Plant - Requalify Cylinders", inquiry);
		}

		[Fact]
		public void ReceiveFromVendor_AnUnknownVendorIsNotFound_ACylinderAtTheVendorComesBackEmpty()
		{
			// From Vendor (tagged); vendor; item; scan; the cylinder had no location: move it to the item's (YES).
			var run = _Run("tap 8\ntype 3 V999\nanswer 1\ntype 3 V100\ntype 5 AR300\ntap 14\ntap 3\nscan 100004\nwait 2\nitem 10 0\nanswer 1\nwait 1\n" + _DoneThenInquiry(11, "100004"));
			Assert.Contains("-- dialog: Vendor Search: Vendor not found", run);
			Assert.Contains("Summit Cylinder Testing", run);
			Assert.Contains("Change item location from  to 01?", run);
			Assert.Contains("100004 | Cylinder received from vendor", run);
			var inquiry = DeviceRun.Last(run);
			Assert.Contains("CURRENT | EMPTY - EMPTY", inquiry);
			Assert.Contains("Source: TIMS Plant - Receive from Vendor", inquiry);
		}

		/// <summary>From Vendor switched to Untagged in the side menu.</summary>
		private const string Untagged = "tap 8\nwait 1\ntap 1\ntap 7\nwait 1\n";

		[Fact]
		public void ReceiveFromVendorUntagged_CancelKeepsEachSavedReceiptOnceInTheHistory()
		{
			// Vendor, item, quantity, SAVE; CANCEL; HISTORY.
			var run = _Run(Untagged + "type 6 V100\ntype 8 AR300\ntype 15 2\ntap 19\nwait 2\ntap 18\ntap 5\nwait 1");
			Assert.Contains("list: 1 rows", DeviceRun.Last(run));
		}

		[Fact]
		public void ReceiveFromVendorUntagged_AfterCancelASaveStillNeedsAVendor()
		{
			// CANCEL; item and quantity but no vendor; SAVE; HISTORY.
			var run = _Run(Untagged + "tap 18\ntype 8 AR300\ntype 15 1\ntap 19\nwait 2\ntap 5\nwait 1");
			Assert.Contains("list: 0 rows", DeviceRun.Last(run));
		}

		[Fact]
		public void ReceiveFromVendorUntagged_ALotTypedBeforeTheItemWaitsForTheItem()
		{
			// Lot number, then the lot-tracked item it belongs to.
			var run = _Run(Untagged + "type 16 OX2401\ntype 8 OX300\nwait 2");
			Assert.DoesNotContain("!! crash", run);
			Assert.Contains("Oxygen 300 cf", DeviceRun.Last(run));
		}

		[Fact]
		public void ShipToVendor_ACylinderAtACustomerCannotGoToTheVendor_AnEmptyOneGoes()
		{
			// To Vendor; vendor; today's date and the default state VENDOR; scan.
			var run = _Run("tap 12\ntype 3 V100\ntap 11\ntap 3\nscan 100003\nscan 100002\nwait 2\n" + _DoneThenInquiry(11, "100002"));
			Assert.Contains("100003 | AIR OX300 | Invalid work flow state transition", run);
			Assert.Contains("100002 | AIR AR300 | Cylinder shipped to vendor", run);
			Assert.Contains("Shipped: 1", run);
			var inquiry = DeviceRun.Last(run);
			Assert.Contains("CURRENT | VENDOR - AT VENDOR", inquiry);
			Assert.Contains("Source: TIMS Plant - Ship to Vendor", inquiry);
		}
	}
}

namespace IxreVio.Tests.Jobs
{
	using System;
	using System.Linq;
	using IxreVio.MobileCore.Core;
	using IxreVio.MobileCore.Models;
	using IxreVio.Tests.Managers;
	using IxreVio.Tests.Ui;
	using IxreVio.Tims.Models;
	using IxreVio.Tims.ViewModels;

	/// <summary>The rules jobs 15 to 18 rest on, through the app's own classes with the configuration the server stand-in gives.</summary>
	[Collection(HeadlessFormsCollection.Name)]
	public class VendorAndStateRulesTests : SignedInTests
	{
		/// <summary>The page view models' helper, registered by type as 028's DependencyInitializer does.</summary>
		public VendorAndStateRulesTests(ServerFixture server) : base(server) { MobileCore.IocService.IocServiceProvider.Current.Register<ViewModelHelper>(); }

		private static CylinderWorkflowState _State(string state) => new CylinderWorkflowState { State = state };

		/// <summary>What every scan page checks a cylinder's current state against (ValidTransition).</summary>
		[Fact]
		public void ACylinderMayStayInItsStateOrTakeOnlyTheStepsItsWorkflowAllows()
		{
			var empty = Configuration.ResolveCylinderWorkflowStates("STANDARD", _State("EMPTY"));
			Assert.Equal(new[] { "EMPTY", "FULL", "TEST", "VENDOR" }, empty.Item2.Select(state => state.State));
			Assert.Equal(new[] { "FULL", "EMPTY", "CUST" }, Configuration.ResolveCylinderWorkflowStates(" standard ", _State("FULL")).Item2.Select(state => state.State));
			Assert.Null(Configuration.ResolveCylinderWorkflowStates("STANDARD", _State("LOST")));
			Assert.Null(Configuration.ResolveCylinderWorkflowStates("SPECIAL", _State("EMPTY")));
		}

		[Fact]
		public void RequalifyScansOnlyWithALocationAndAFutureRetestDate_AMonthAndYearMeanTheMonthsLastDay()
		{
			var requalify = new RequalifyCylindersPageViewModel();
			requalify.Initialize();
			Assert.Equal("EMPTY - EMPTY", requalify.WorkFlowState.Value);
			Assert.DoesNotContain(requalify.FilterValidWorkflowStates(StaticConfiguration.Cylinder.CylinderWorkflowStates.ToList()), state => state.State == "FROZEN" || state.State == "RETIRED");

			requalify.RetestDate.Value = "0431";
			requalify.ValidateAndFormatRetestDate();
			Assert.Equal(new DateTime(2031, 4, 30).ToString("d"), requalify.RetestDate.Value);
			Assert.False(requalify.CanExecuteScanning);
			requalify.LoadLocation(new Location { LocationCode = "T05", Description = "Truck 5" });
			Assert.True(requalify.CanExecuteScanning);

			requalify.RetestDate.Value = DateTime.Today.AddMonths(-1).ToString("MMyy");
			requalify.ValidateAndFormatRetestDate();
			Assert.Equal("Future date required", requalify.RetestDate.Errors.First());
			Assert.False(requalify.CanExecuteScanning);
		}

		[Fact]
		public void ShipToVendorTakesACylinderOnce_AlsoWhenOnlyErrorScansAreShown()
		{
			var ioc = (MobileCore.IocService.SimpleIoc.MobileCoreSimpleIoc)MobileCore.IocService.IocServiceProvider.Current;
			ioc.Unregister<MobileCore.Interfaces.ThreadCoordinator.IThreadCoordinator>();
			ioc.Register<MobileCore.Interfaces.ThreadCoordinator.IThreadCoordinator>(() => new CylinderScanPageRulesTests.Inline());
			ioc.Register<MobileCore.Interfaces.Sound.ISound>(() => new CylinderScanPageRulesTests.Inline());
			var page = new ShipToVendorScanTagIdPageViewModel();
			page.Initialize(new ShipToVendorModel { Vendor = new Vendor { VendorNumber = "V100", VendorName = "Summit Cylinder Testing" }, DateSentToVendor = DateTime.Today, CylinderWorkflowState = StaticConfiguration.Cylinder.DefaultShipToVendorState, Truck = new Truck() });
			void Until(System.Func<bool> done) { for (var deadline = DateTime.UtcNow.AddSeconds(20); !done(); System.Threading.Thread.Sleep(50)) Assert.True(DateTime.UtcNow < deadline); }
			page.FilterText = "100002";
			page.SearchCommand.Execute(null);
			Until(() => page.ShippedCount == "Shipped: 1");
			System.Threading.Thread.Sleep(600); // the search stays locked for a moment after it ends
			page.ShowAllScans = false;
			page.ShowErrorScans = true;
			page.FilterText = "100002";
			page.SearchCommand.Execute(null);
			Until(() => page.ScanViewModels.Any() || page.ShippedCount != "Shipped: 1");
			Assert.Equal(("Shipped: 1", FillCylinderScanErrorType.Duplicate), (page.ShippedCount, page.ScanViewModels.SingleOrDefault()?.ErrorType));
		}

		[Fact]
		public void ShipToVendorScansOnlyWithAVendorAndASendDate_AndOffersNoFullVendorOrRetiredState()
		{
			var ship = new ShipToVendorPageViewModel();
			ship.Initialize();
			Assert.Equal(("VENDOR - AT VENDOR", DateTime.Today.ToString("d")), (ship.WorkFlowState, ship.DateSentToVendor));
			Assert.Equal(new[] { "NEW", "EMPTY", "CUST", "FROZEN", "TEST" }, ship.ValidWorkflowStates.Select(state => state.State));
			Assert.False(ship.CanScanCylinders);

			ship.Refresh(new Vendor { VendorNumber = "V100", VendorName = "Summit Cylinder Testing" });
			Assert.Equal(("V100", "Summit Cylinder Testing"), (ship.VendorNumber, ship.VendorName));
			Assert.True(ship.CanScanCylinders);

			ship.DateSentToVendor = "00/00/0000";
			ship.VerifyCommand.Execute(CylinderFieldType.DateSentToVendor);
			Assert.False(ship.CanScanCylinders);
		}

		[Fact]
		public void ShipToVendorScansNoMoreOnceTheLoadedVendorsNumberIsChanged()
		{
			var ship = new ShipToVendorPageViewModel();
			ship.Initialize();
			ship.Refresh(new Vendor { VendorNumber = "V100", VendorName = "Summit Cylinder Testing" });
			ship.VendorNumber = "V200";
			Assert.False(ship.CanScanCylinders);
		}
	}
}
