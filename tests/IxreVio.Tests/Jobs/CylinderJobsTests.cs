/*
 * Tests the cylinder jobs at three levels. CylinderJobsTests starts the whole app through
 * DeviceRun against one shared server fixture, feeding it scripts of screen commands and checking
 * the printed screen text. CylinderRulesTests calls the scan, item, ownership and workflow
 * validators directly on hand-built cylinders and configurations. CylinderScanPageRulesTests
 * builds the fill and verify/change view models inside the signed-in test process, with Inline
 * replacing the main thread and the sound player, and polls until each scan settles. The workflow
 * test swaps the global StaticConfiguration.Cylinder and restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Sound;
using IxreVio.MobileCore.Interfaces.ThreadCoordinator;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.IocService.SimpleIoc;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Managers;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xunit;
using TimsCylinderRules = IxreVio.Tims.ViewModels.CylinderValidationEngine;

namespace IxreVio.Tests.Jobs
{
	/// <summary>Jobs 10 to 14 (cylinder inquiry and update, attach tags, verify/change tags, fill, transfer) from the start.</summary>
	public class CylinderJobsTests : IClassFixture<ServerFixture>
	{
		/// <summary>
		/// Every script in this class begins signed in with DeviceRun.LogIn and then taps 4, so
		/// each test's own commands start from the same screen.
		/// </summary>
		private const string Cylinders = DeviceRun.LogIn + "\ntap 4\n";
		/// <summary>
		/// xUnit creates one fixture for the whole class, so every test here sends its runs to the
		/// same server Url.
		/// </summary>
		private readonly ServerFixture mServer;

		public CylinderJobsTests(ServerFixture server) { mServer = server; }

		[Fact]
		public void Inquiry_ShowsTheCylinderAndTheUpdateVerifyChangeSaved_ATooLongTagGetsThePagesMessage()
		{
			// Taken a second before the run, so the history stamp still falls within the range
			// even though it drops fractions of a second.
			var start = DateTime.Now.AddSeconds(-1);
			// The script saves tag 100001 with 3AL2216 in field 20 on one page, then goes back to
			// the menu and looks the tag up on the inquiry page. It then goes back and types a
			// 25-character tag, which makes the final screen the rejected one.
			var run = DeviceRun.Run(mServer.Url, Cylinders + "tap 18\ntype 3 100001\ntype 20 3AL2216\ntap 28\nwait\ntap 1\ntap 10\ntype 3 100001\nwait\nback\ntype 3 1234567890123456789012345\nwait");
			Assert.Contains("Tag ID: 100001", run);
			Assert.Contains("[20] entry: 3AL2216", run);
			Assert.Contains("0: CURRENT | FULL - FULL | (0 days) | 100001", run);
			Assert.Contains("MFG Serial #: MS5001 | MFG Code: CHK | Item: AIR OX300  01 | User: JSMITH (JS) | Source: TIMS Plant - Verify/Change", run);
			// The history line shows the date and time of the save.
			var stamp = System.Text.RegularExpressions.Regex.Match(run, @"1: HISTORY .*? \| ([\d/]+ \| [\d:]+\s[AP]M) \|").Groups[1].Value.Replace(" |", "");
			// The captured "date | time AM" text loses its " |", so "M/d/yyyy | h:mm PM" becomes
			// "M/d/yyyy h:mm PM". It is parsed as en-US so that the month/day order does not
			// depend on the machine's culture.
			Assert.InRange(DateTime.Parse(stamp, System.Globalization.CultureInfo.GetCultureInfo("en-US")), start, DateTime.Now);
			// DeviceRun.Last keeps only the screen printed after the final command, so the dialog
			// must belong to the 25-character tag.
			Assert.Contains("-- dialog: Tag ID: Tag ID must be less than 24 characters long", DeviceRun.Last(run));
		}

		[Fact]
		public void AttachTags_ATagOnFileIsQuestioned_ANewTagIsAttachedToTheUntaggedCylinder()
		{
			// Answer 2 declines the offer to attach a new tag to 100004. Tag 300006 and serial
			// MS5006 are then typed into field 3 in turn, and answer 1 takes the item of the
			// serial's NEW record. Tap 22 saves, and the inquiry on 300006 makes the final screen
			// its history.
			var run = DeviceRun.Run(mServer.Url, Cylinders + "tap 2\ntype 3 100004\nwait\nanswer 2\ntype 3 300006\ntype 3 MS5006\nwait\nanswer 1\ntap 22\nwait\ntap 1\ntap 13\ntype 3 300006\nwait");
			Assert.Contains("-- dialog: Tag ID: Tag ID already on file with work flow state VENDOR.  Attach a new tag to this cylinder?", run);
			Assert.Contains("MFG serial number exists with work flow state NEW.  Select Yes to use item AIR OX300", run);
			Assert.Contains("0: CURRENT | NEW - NEW | (0 days) | 300006 | ", DeviceRun.Last(run));
			Assert.Contains("MFG Serial #: MS5006 | MFG Code: CHK | Item: AIR OX300  01 | User: JSMITH (JS) | Source: TIMS Plant - Attach Tags", DeviceRun.Last(run));

			// Yes to the question: the cylinder at the vendor has no location, so the page asks for one.
			var yes = DeviceRun.Last(DeviceRun.Run(mServer.Url, Cylinders + "tap 2\ntype 3 100004\nwait\nanswer 1\nwait\nanswer 1\nwait"));
			// Answering yes both times keeps tag 100004. The final screen is the page still asking
			// for the location this vendor cylinder lacks.
			Assert.Contains("Tag ID: 100004", yes);
			Assert.Contains("Non-blank location required", yes);
		}

		[Fact]
		public void VerifyChange_ATagOnAnotherCylinderIsRefused_ANewTagReplacesTheOld()
		{
			// Typing 100001 as the new tag for the cylinder of 100005 fails on save. Answer 1
			// closes the error, 200005 is typed and saved, and a lookup of 200005 follows.
			var run = DeviceRun.Run(mServer.Url, Cylinders + "tap 18\ntype 3 100005\ntype 3 100001\ntap 28\nwait\nanswer 1\ntype 3 200005\ntap 28\nwait\ntype 3 200005\nwait");
			Assert.Contains("-- dialog: Cylinder Save Error: Tag ID already on file", run);
			var found = DeviceRun.Last(run);
			Assert.Contains("== VerifyChangeCylindersPage ==", found);
			Assert.Contains("Tag ID: 200005", found);
			// Serial MS5005 on the found cylinder shows that the new tag replaced 100005 on the
			// same cylinder rather than creating another one.
			Assert.Contains("[4]  entry: MS5005", found);
		}

		[Fact]
		public void Fill_ACameraScanFillsTheEmptyCylinderOfTheItem_AnotherItemIsRefused()
		{
			// The camera scanner reads codes only with a picker key in the device's settings (none is built in).
			var data = Path.Combine(Path.GetTempPath(), "ixrevio-device-" + Guid.NewGuid().ToString("N"));
			// DeviceRun.Run writes settings.json only when the file is missing, so this prepared
			// folder keeps its ScanditKey entry.
			Directory.CreateDirectory(Path.Combine(data, "Documents"));
			File.WriteAllText(Path.Combine(data, "Documents", "settings.json"),
				$"{{\"MobileEndpoint\":\"{mServer.Url}\",\"AuthenticationEndpoint\":\"{mServer.Url}/auth\",\"RegistrationApiEndpoint\":\"{mServer.Url}\",\"OrganizationRegistrationCode\":\"ORG1\"," +
				"\"RegisteredOrganizationName\":\"Test Gas Co\",\"TimsMobileServiceVersion\":\"1\",\"ApplicationUniqueIdentifier\":\"dev-0001\",\"DeviceNickname\":\"Truck7\",\"ScanditKey\":\"TEST-KEY\"}");

			// Item AIR AR300 is chosen, then 100002 and 100001 are scanned one after the other.
			// The same data folder is passed so the prepared settings are used.
			var run = DeviceRun.Run(mServer.Url, Cylinders + "tap 6\ntype 3 AIR AR300\nwait\ntap 12\nwait\ntap 5\nscan 100002\nwait\ntap 5\nscan 100001\nwait", dataFolder: data);
			var scanned = DeviceRun.Last(run);
			Assert.Contains("Filled: 1", scanned);
			// Rows are numbered newest first, so the second scan (100001, an OX300) is row 0 and
			// the first scan is row 1.
			Assert.Contains("0: 100001 | Different item", scanned);
			Assert.Contains("1: 100002 | Cylinder filled", scanned);
		}

		[Fact]
		public void Transfer_MovesTheCylinderToTheChosenLocation_OneAtACustomerIsRefused()
		{
			// "item 4 1" picks the second entry of list 4 as the destination. Tags 100001 and
			// 100003 are then scanned, the transfer is submitted and confirmed, and 100001 is
			// looked up on the inquiry page.
			var run = DeviceRun.Run(mServer.Url, Cylinders + "tap 14\ntap 4\nitem 4 1\nwait\ntap 9\nwait\ntype 3 100001\nwait\ntype 3 100003\nwait\ntap 12\nanswer 1\nwait\ntap 1\ntap 11\ntype 3 100001\nwait");
			Assert.Contains("[3]  entry: 02 - North branch", run);
			Assert.Contains("0: 100003 | AIR OX300 | Cylinder status is customer site - transfer not allowed", run);
			Assert.Contains("1: 100001 | AIR OX300 | Cylinder transferred", run);
			Assert.Contains("0: CURRENT | FULL - FULL | (0 days) | 100001 | ", DeviceRun.Last(run));
			// The item's location column now reads 02 where the other tests see 01 for the same
			// cylinder, so the transfer moved it to the chosen branch.
			Assert.Contains("Item: AIR OX300  02 | User: JSMITH (JS) | Source: TIMS Plant - Transfer Cylinders", DeviceRun.Last(run));
		}
	}

	/// <summary>The cylinder rules these jobs rest on: the scan checks of 005 and the item, ownership and state checks of 038.</summary>
	public class CylinderRulesTests
	{
		/// <summary>
		/// The retest date is two years ahead, so the out-of-test rule stays silent unless a test
		/// moves the date. The status is set on both the cylinder and its workflow state so the two
		/// agree.
		/// </summary>
		private static Cylinder _Cylinder(CylinderStatusType status, string state) =>
			new Cylinder { Supplier = "AIR", Part = "OX300", CylinderStatus = status, RetestDate = DateTime.Today.AddYears(2), WorkflowState = new CylinderWorkflowState { State = state, StatusType = status } };

		/// <summary>
		/// Reduces the validator's result to its violation id. The null-conditional turns a passing
		/// scan (null result) into null.
		/// </summary>
		private static ValidationViolationIdCatalog? _Scan(CylinderStagingValidatorConfiguration configuration, bool isShip, Cylinder cylinder) =>
			CylinderStagingValidator.ValidateCylinderScan(configuration, isShip, cylinder)?.ViolationId;

		[Fact]
		public void AStagedScanIsCheckedForTheLineItem_ThenTheOwner_ThenAnOutOfServiceState()
		{
			var owned = _Cylinder(CylinderStatusType.FilledInventory, "FULL");
			owned.OwnershipType = CylinderOwnershipTypes.CustomerOwned;
			owned.OwningCustomerCode = "C1002";
			var line = new CylinderStagingValidatorConfiguration { DesiredSupplier = "AIR", DesiredPart = "AR300", CustomerCode = "C1001", OwnerShipOnlyMobile = true };
			// The cylinder is both the wrong part (OX300 against AR300) and owned by another
			// customer, yet only the line mismatch is reported, so the item check comes first.
			Assert.Equal(ValidationViolationIdCatalog.CylinderDoesNotMatchOrderLine, _Scan(line, true, owned));

			line.DesiredPart = "OX300";
			var refused = CylinderStagingValidator.ValidateCylinderScan(line, true, owned);
			// With the part matching, the ownership rule decides. OwnerShipOnlyMobile makes it a
			// hard refusal naming the owner.
			Assert.Equal((ValidationViolationIdCatalog.CylinderCustomerOwnedShipNotAllowed, "Cylinder is owned by customer C1002. Shipment not allowed!"), (refused.ViolationId, refused.ViolationMessage));
			line.OwnerShipOnlyMobile = false;
			Assert.Equal(ValidationViolationIdCatalog.CylinderCustomerOwnedShipNotAllowedWarning, _Scan(line, true, owned));
			// A return scan (isShip false) of the same customer-owned cylinder passes, and so does
			// a ship scan once the owner matches the order's customer.
			Assert.Null(_Scan(line, false, owned));
			owned.OwningCustomerCode = "C1001";
			Assert.Null(_Scan(line, true, owned));

			// Frozen and retired statuses are refused for return and ship scans alike, on
			// cylinders with no owner or item conflict.
			Assert.Equal(ValidationViolationIdCatalog.CylinderStatusFrozen, _Scan(line, false, _Cylinder(CylinderStatusType.Frozen, "FROZEN")));
			Assert.Equal(ValidationViolationIdCatalog.CylinderStatusRetired, _Scan(line, true, _Cylinder(CylinderStatusType.Retired, "RETIRED")));
		}

		[Fact]
		public void WithStatusWarnings_AScanOnTheWrongTabIsFlagged_ThenAnOutOfTestCylinder_ThenAShipWithoutItsLot()
		{
			var warn = new CylinderStagingValidatorConfiguration { CustomerCode = "C1001", IncorrectStatusWarning = true };
			// No desired item is set here, so the line check does not fire. IncorrectStatusWarning
			// flags an empty cylinder scanned to ship and a full one scanned as a return.
			Assert.Equal(ValidationViolationIdCatalog.CylinderStatusEmpty, _Scan(warn, true, _Cylinder(CylinderStatusType.EmptyInventory, "EMPTY")));
			Assert.Equal(ValidationViolationIdCatalog.CylinderFullMayBeShip, _Scan(warn, false, _Cylinder(CylinderStatusType.FilledInventory, "FULL")));
			var atCustomer = _Cylinder(CylinderStatusType.CustomerSite, "CUST");
			atCustomer.CustomerCode = "C1002";
			// A cylinder at another customer warns as a possible return when shipped. Scanned as a
			// return, it warns that the return may be for the wrong customer, naming C1002.
			Assert.Equal(ValidationViolationIdCatalog.CylinderMayBeReturn, _Scan(warn, true, atCustomer));
			var elsewhere = CylinderStagingValidator.ValidateCylinderScan(warn, false, atCustomer);
			Assert.Equal((ValidationViolationIdCatalog.CylinderMayBeReturnAnotherCustomer, "Warning – cylinder is at customer C1002. Please verify you are not staging return for the wrong customer."), (elsewhere.ViolationId, elsewhere.ViolationMessage));
			atCustomer.CustomerCode = "C1001";
			// At the order's own customer, a return scan passes.
			Assert.Null(_Scan(warn, false, atCustomer));

			var retest = new CylinderStagingValidatorConfiguration { RetestMobile = true };
			var due = _Cylinder(CylinderStatusType.EmptyInventory, "EMPTY");
			due.RetestDate = DateTime.Today;
			// A retest date of today already counts as out of test.
			Assert.Equal(ValidationViolationIdCatalog.CylinderOutOfTest, _Scan(retest, false, due));
			due.OwnershipType = CylinderOwnershipTypes.CustomerOwned;
			// Customer-owned cylinders are exempt from the retest rule.
			Assert.Null(_Scan(retest, false, due));

			var lotTracked = _Cylinder(CylinderStatusType.FilledInventory, "FULL");
			lotTracked.IsLotTracked = true;
			// A lot-tracked cylinder needs a gas lot number only when shipped. Once GasLotNumber
			// is set, the ship scan passes.
			Assert.Equal(ValidationViolationIdCatalog.InvalidLot, _Scan(new CylinderStagingValidatorConfiguration(), true, lotTracked));
			Assert.Null(_Scan(new CylinderStagingValidatorConfiguration(), false, lotTracked));
			lotTracked.GasLotNumber = "OX2401";
			Assert.Null(_Scan(new CylinderStagingValidatorConfiguration(), true, lotTracked));
		}

		[Fact]
		public void AScannedMfgSerialNumberMustBeGivenAndFitItsField()
		{
			// A value of only spaces counts as blank.
			Assert.Equal("Non-blank MFG serial number required", CylinderStagingValidator.IsMfgSerialNumberValidLength("  ").ViolationMessage);
			// One character over ManufacturersSerialNumberLength is reported under the tag-ID
			// length violation id.
			Assert.Equal(ValidationViolationIdCatalog.CylinderTagIdInvalidLength, CylinderStagingValidator.IsMfgSerialNumberValidLength(new string('7', CoreConstants.ManufacturersSerialNumberLength + 1)).ViolationId);
			// Surrounding spaces do not make a valid serial fail.
			Assert.Null(CylinderStagingValidator.IsMfgSerialNumberValidLength(" MS5001 "));
		}

		[Fact]
		public void ACylindersItemMustBeAGasOnFile_TagIdRequiredOrQuantityControlledWhereTheModeAsks()
		{
			// Builds an inventory with a single location carrying the two flags the rules read.
			Inventory Item(ItemType type, bool tagIdRequired, bool quantityControlled) => new Inventory
			{
				ItemType = type,
				Locations = new List<InventoryLocation> { new InventoryLocation { IsTagIdRequired = tagIdRequired, IsQuantityControlled = quantityControlled } }
			};

			// A default Inventory counts as not found. The two flags turn on the tag-ID-required
			// check and the quantity-controlled check.
			Assert.Equal(Tuple.Create(false, "Item not found"), TimsCylinderRules.ValidateInventorySearchResults(new List<Inventory> { new Inventory() }, false, false));
			Assert.Equal("Item is not a gas item", TimsCylinderRules.ValidateInventorySearchResults(new List<Inventory> { Item(ItemType.Hardgood, true, true) }, false, false).Item2);
			// The checks run in order: gas, then tag ID required, then quantity controlled. Each
			// message names the first one that fails.
			Assert.Equal("Item is not a tag ID required gas item", TimsCylinderRules.ValidateInventorySearchResults(new List<Inventory> { Item(ItemType.Gas, false, true) }, true, false).Item2);
			Assert.Equal("Item is not a quantity controlled item", TimsCylinderRules.ValidateInventorySearchResults(new List<Inventory> { Item(ItemType.Gas, true, false) }, true, true).Item2);
			Assert.Equal(Tuple.Create(true, string.Empty), TimsCylinderRules.ValidateInventorySearchResults(new List<Inventory> { Item(ItemType.Gas, true, true) }, true, true));
		}

		[Fact]
		public void CheckInOutAndStatusChangeTakeOnlyTheirOwnership_AndACylinderAtACustomerKeepsItsState()
		{
			// Check-in refuses customer-owned and takes vendor-owned cylinders. Check-out refuses
			// distributor-owned and status change refuses customer-owned, while attaching
			// distributor tags accepts customer-owned.
			Assert.Equal(Tuple.Create(false, "Cylinder with ownership other than check in not allowed"), TimsCylinderRules.ValidateTagId(ApplicationSubModeType.CheckIn, CylinderOwnershipTypes.CustomerOwned));
			Assert.True(TimsCylinderRules.ValidateTagId(ApplicationSubModeType.CheckIn, CylinderOwnershipTypes.VendorOwned).Item1);
			Assert.False(TimsCylinderRules.ValidateTagId(ApplicationSubModeType.CheckOut, CylinderOwnershipTypes.DistributorOwned).Item1);
			Assert.False(TimsCylinderRules.ValidateTagId(ApplicationSubModeType.ChangeStatus, CylinderOwnershipTypes.CustomerOwned).Item1);
			Assert.True(TimsCylinderRules.ValidateTagId(ApplicationSubModeType.AttachTagsDistributor, CylinderOwnershipTypes.CustomerOwned).Item1);

			// A cylinder at a customer site keeps its state; an empty cylinder's state may change.
			Assert.Equal(Tuple.Create(false, "Work flow state cannot be changed for cylinder with cylinder status customer site"), TimsCylinderRules.ValidateWorkFlowStateEnabled(CylinderStatusType.CustomerSite));
			Assert.True(TimsCylinderRules.ValidateWorkFlowStateEnabled(CylinderStatusType.EmptyInventory).Item1);
		}

		[Fact]
		public void TheStatesOfferedLeaveOutCustomerSiteQcAndUndefined_AndAStateOnFileLeadsOnlyToItsTransitions()
		{
			CylinderWorkflowState State(string name, CylinderStatusType status) => new CylinderWorkflowState { State = name, Description = name, StatusType = status };
			// StaticConfiguration.Cylinder is global, so the original is saved here and restored
			// in the finally block.
			var configured = StaticConfiguration.Cylinder;
			StaticConfiguration.Cylinder = new CylinderConfiguration
			{
				CylinderWorkflowStates = new[] { State("NEW", CylinderStatusType.NewCylinder), State("EMPTY", CylinderStatusType.EmptyInventory), State("CUST", CylinderStatusType.CustomerSite), State("FULL", CylinderStatusType.FilledInventory), State("QC", CylinderStatusType.Qc), State("ODD", CylinderStatusType.Bogus) },
				CylinderWorkflows = new[]
				{
					new CylinderWorkflow
					{
						Description = "STANDARD",
						Transitions = new Dictionary<string, List<CylinderWorkflowState>> { ["EMPTY"] = new List<CylinderWorkflowState> { State("FULL", CylinderStatusType.FilledInventory) }, ["CUST"] = new List<CylinderWorkflowState>(), ["FULL"] = new List<CylinderWorkflowState> { State("EMPTY", CylinderStatusType.EmptyInventory), State("CUST", CylinderStatusType.CustomerSite) }, ["QC"] = new List<CylinderWorkflowState>() }
					}
				}
			};
			try
			{
				var manager = new ConfigurationManager();
				// Default states drop CUST (customer site), QC and ODD (Bogus) and keep the
				// configured order.
				Assert.Equal(new[] { "NEW", "EMPTY", "FULL" }, manager.ResolveCylinderDefaultWorkflowStates().Select(state => state.State));
				// The workflow name matches after trimming and ignoring case. Its states are the
				// transition keys minus CUST and QC, and an unknown workflow gives an empty list.
				Assert.Equal(new[] { "EMPTY", "FULL" }, manager.ResolveCylinderWorkflowStates(" standard ").Select(state => state.State));
				Assert.Empty(manager.ResolveCylinderWorkflowStates("OTHER"));

				var fromFull = manager.ResolveCylinderWorkflowStates("STANDARD", State("FULL", CylinderStatusType.FilledInventory));
				// From a state on file, the list is that state followed by its transitions, CUST
				// included. The state name matches regardless of case, and a state with no
				// transition entry gives null.
				Assert.Equal(new[] { "FULL", "EMPTY", "CUST" }, fromFull.Item2.Select(state => state.State));
				Assert.Equal(new[] { "FULL", "EMPTY", "CUST" }, manager.ResolveCylinderWorkflowStates("STANDARD", State("full", CylinderStatusType.FilledInventory)).Item2.Select(state => state.State));
				Assert.Null(manager.ResolveCylinderWorkflowStates("STANDARD", State("GONE", CylinderStatusType.Lost)));

				Assert.True(TimsCylinderRules.ValidateWorkFlowState(State("full", CylinderStatusType.FilledInventory)).Item1);
				// ValidateWorkFlowState reads the swapped configuration, so "full" passes and GONE
				// is refused by name.
				Assert.Equal("Work flow state GONE is not on file", TimsCylinderRules.ValidateWorkFlowState(State("GONE", CylinderStatusType.Lost)).Item2);
			}
			finally
			{
				StaticConfiguration.Cylinder = configured;
			}
		}
	}

	/// <summary>The scan pages' rules (038's view models) on the cylinders of the server stand-in: what fill refuses, and how
	/// verify/change opens a cylinder.</summary>
	public class CylinderScanPageRulesTests : Managers.SignedInTests
	{
		/// <summary>
		/// Filled from messenger callbacks that may run on other threads, hence the lock around
		/// each add.
		/// </summary>
		private readonly List<ChangeModeMessage> mModes = new List<ChangeModeMessage>();

		public CylinderScanPageRulesTests(ServerFixture server) : base(server)
		{
			// The page's own helper as 028 registers it; the main thread and the speaker are the test's.
			var ioc = (MobileCoreSimpleIoc)IocServiceProvider.Current;
			ioc.Register<ViewModelHelper>();
			// IThreadCoordinator is unregistered before the Inline factory is registered in its
			// place.
			ioc.Unregister<IThreadCoordinator>();
			ioc.Register<IThreadCoordinator>(() => new Inline());
			ioc.Register<ISound>(() => new Inline());
			// Records every mode change the pages send, so the verify/change test can check which
			// page each tag opened.
			Get<IMessengerService>().Register<ChangeModeMessage>(this, message => { lock (mModes) mModes.Add(message); });
		}

		/// <summary>
		/// Runs main-thread actions at once on the calling thread, passes background tasks through
		/// unchanged, and plays no sound.
		/// </summary>
		internal sealed class Inline : IThreadCoordinator, ISound
		{
			public Task BeginInvokeOnBackgroundThread(Task task) => task;
			public void BeginInvokeOnMainThread(Action action) => action();
			public Task PlaySoundAsync(string filename, int? percentMaxVolumeLevel = null) => Task.CompletedTask;
		}

		private static void _Until(Func<bool> done)
		{
			// Polls every 50 ms and fails the test once 20 seconds pass without done becoming
			// true.
			for (var deadline = DateTime.UtcNow.AddSeconds(20); !done(); Thread.Sleep(50))
				Assert.True(DateTime.UtcNow < deadline, "the page did not finish the scan");
		}

		private static FillCylinderScanViewModel _Fill(FillCylindersScanTagIdPageViewModel page, string tag)
		{
			page.FilterText = tag;
			var count = page.ScanViewModels.Count;
			page.SearchCommand.Execute(null);
			// Waits for a new row and for the top row to leave MatchInProgress; row 0 is returned
			// because the newest scan is shown first.
			_Until(() => page.ScanViewModels.Count > count && page.ScanViewModels[0].State != FillCylinderScanState.MatchInProgress);
			return page.ScanViewModels[0];
		}

		[Fact]
		public void FillTakesOnlyCylindersOfItsItemThatCanBeFilledNow_EachOnce()
		{
			// Every page fills AR300 at location 01 from the default fill state.
			FillCylindersScanTagIdPageViewModel Page() => new FillCylindersScanTagIdPageViewModel(new Cylinder { Supplier = "AIR", Part = "AR300", Location = "01", WorkflowState = StaticConfiguration.Cylinder.DefaultRfFillState });
			var page = Page();
			// Select is lazy, so the six scans run only when Assert.Equal enumerates them, in
			// order, on the one shared page. That order makes the second 100002 a duplicate, and
			// FillCount can be read only afterwards.
			var scans = new[] { "100002", "100002", "100001", "100003", "100004", "888888" }.Select(tag => _Fill(page, tag)).Select(scan => (scan.Barcode, scan.State, scan.State == FillCylinderScanState.Error ? scan.ErrorType : (FillCylinderScanErrorType?)null));
			Assert.Equal(new (string, FillCylinderScanState, FillCylinderScanErrorType?)[]
			{
				("100002", FillCylinderScanState.Success, null),
				("100002", FillCylinderScanState.Error, FillCylinderScanErrorType.Duplicate),
				("100001", FillCylinderScanState.Error, FillCylinderScanErrorType.DifferentItem),
				("100003", FillCylinderScanState.Error, FillCylinderScanErrorType.AtCustomerSite),
				("100004", FillCylinderScanState.Error, FillCylinderScanErrorType.NeedsToBeRetested),
				("888888", FillCylinderScanState.Error, FillCylinderScanErrorType.FormatError),
			}, scans);
			Assert.Equal("Filled: 1", page.FillCount);

			// A new page has no duplicate list, yet 100002 is refused because the earlier fill is
			// kept.
			var again = _Fill(Page(), "100002");
			Assert.Equal((FillCylinderScanState.Error, "Cylinder has already been filled for this item"), (again.State, again.ErrorTypeToString));
		}

		[Fact]
		public void VerifyChangeOpensAPlantCylinderForChange_OneAtACustomerOrVendorOnlyForDisplay_AnUnknownTagNot()
		{
			var dialogs = App.Dialogs.Shown;
			string Scan(string tag)
			{
				var page = new ScanTagIdPageViewModelVerifyChange();
				page.FilterText = tag;
				var before = (dialogs.Count, mModes.Count);
				page.SearchCommand.Execute(null);
				// Stops waiting on either a new dialog or a new mode change, whichever the tag
				// produces.
				_Until(() => dialogs.Count > before.Item1 || mModes.Count > before.Item2);
				Thread.Sleep(600); // the search stays locked for a moment after it ends
				var message = dialogs.Count > before.Item1 ? (DialogMessage)dialogs.Last() : null;
				// Accepting the dialog closes it before the next scan starts.
				message?.AcceptAction?.Invoke();
				return message?.Message;
			}

			Assert.Null(Scan("100002"));
			Assert.Equal("Cylinder is at customer site – any changes must be done in Cylinders program", Scan("100003"));
			Assert.Equal("Cylinder is at vendor – any changes must be done in Cylinders program", Scan("100004"));
			Assert.Equal("Cylinder not on file", Scan("777777"));
			// No mode change is listed for 777777. Only the plant cylinder opens the detail page;
			// the customer-site and vendor cylinders open the display page.
			Assert.Equal(new[] { ("100002", ApplicationModeType.VerifyChangeDetailPage), ("100003", ApplicationModeType.VerifyChangeDisplayPage), ("100004", ApplicationModeType.VerifyChangeDisplayPage) },
				mModes.Select(mode => (mode.Cylinder.Barcode, mode.Mode)));
		}
	}
}
