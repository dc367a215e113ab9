/*
 * End-to-end tests drive a scripted device session against a shared test server and check the
 * printed screens for truck loading and unloading, EIS screens and settings. Separate view-model
 * tests cover truck load and unload listing rules and EIS field defaults and checks, in-process
 * with a synchronous thread coordinator. Each device script starts with the login commands. Its
 * later output is cut into per-command screens by splitting on the prompt. Tests in the second
 * class reset settings and data before each test and clear the static current truck afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xunit;

namespace IxreVio.Tests.Jobs
{
	/// <summary>Jobs 22 (trucks), 23 (EIS screens) and 24 (settings) from the start, as DESIGN.md's device stand-in runs them.</summary>
	public class TrucksSettingsJobsTests : IClassFixture<ServerFixture>
	{
		/// <summary>
		/// The fixture is shared by every fact in this class, so server state saved by one run is
		/// visible to later runs against the same URL.
		/// </summary>
		private readonly ServerFixture mServer;

		public TrucksSettingsJobsTests(ServerFixture server) { mServer = server; }

		/// <summary>
		/// Prepends the login script and a newline, so each script's first command runs on the
		/// screen that follows login.
		/// </summary>
		private string Run(string commands) => DeviceRun.Run(mServer.Url, DeviceRun.LogIn + "\n" + commands);

		/// <summary>The screen printed after the n-th command given after the login (1 = the first).</summary>
		private static string Screen(string run, int command) => run.Split("\n> ")[5 + command];

		/// <summary>
		/// Screen indices below count commands after the login, so Screen(run, 36) is the output
		/// printed after the 36th command.
		/// </summary>
		[Fact]
		public void Trucks_TheMapPinsTheTrucks_TheDetailShowsStockBaseStockAndOrders_AnUnknownItemIsNotFound_LoadAndUnloadMoveTheQuantitiesEntered()
		{
			// The script is split into two concatenated literals; the newline at the start of the
			// second keeps "wait" and "tap 7" as separate commands.
			var run = Run("tap 5\ntap 8\nwait\ntap 5\nwait\nback\nitem 6 0\nwait\ntap 4\nback\ntap 5\nback\ntap 6\nback\ntap 7\nwait\ntap 7\ntype 2 ZZZ99\nwait\nanswer 1\ntype 2 AR300\nwait\nitem 4 0\ntype 1 2\ntap 3\ntap 7\ntype 2 GLV-L\nwait\nitem 4 0\ntype 1 12\ntap 5\ntap 10\nanswer 1\nwait\ntap 8\nwait\nitem 6 2\ntype 1 5\ntap 4\ntap 9\nanswer 1\nwait" +
				"\ntap 7\nwait\ntap 8\ntap 6\ntype 3 GLV-L\ntype 3 GLV-L\ntype 3 OX300\ntap 14\nanswer 1\nitem 12 0\nanswer 1\ntap 14\nanswer 1\ntap 10\nanswer 1\nwait");
			Assert.Contains("0: 5 | Delivery truck 5", Screen(run, 2));
			Assert.Contains("map: 2 pins | Delivery truck 5 (39.79, -89.64) | Service van 6 (40.4842, -88.9937)", Screen(run, 5));
			Assert.Contains("Truck 5 Detail", Screen(run, 7));
			Assert.Contains("0: AIR OX300 | Oxygen 300 cf | On Truck: | 3", Screen(run, 9));
			Assert.Contains("0: AIR OX300 | Oxygen 300 cf | Qty: | 6 | UOM: | EA", Screen(run, 11));
			Assert.Contains("0: Routed | 00500123-00 | C1001 - Acme Welding Supply | ITEMS | LIN REG-100  (T05) | Qty: 1 | AIR OX300  (T05) | Qty: 4", Screen(run, 13));
			Assert.Contains("0: AIR OX300 | Oxygen 300 cf | Stock: | 0 | On Orders: | 4 | Loaded: | 0 | (4 short)", Screen(run, 16));
			Assert.Contains("Inventory Search: No inventory results found for the search query ZZZ99", run);
			Assert.Contains("Save: Items exist without enough quantity loaded. Save truck load?", run);
			// The unload page shows Loaded and On Truck per item; here the two values match for
			// each item checked.
			var unload = Screen(run, 36);
			Assert.Contains("== TruckUnloadPage ==", unload);
			Assert.Contains("AIR AR300 | Argon 300 cf | Loaded: | 2 | On Truck: | 2", unload);
			Assert.Contains("AIR OX300 | Oxygen 300 cf | Loaded: | 3 | On Truck: | 3", unload);
			Assert.Contains("LIN GLV-L | Welding gloves, large | Loaded: | 12 | On Truck: | 12", unload);
			// A scan load: two GLV-L scans on the Hardgoods tab merge, OX300 is a wrong-tab error that blocks SAVE until discarded.
			var scans = Screen(run, 49);
			Assert.Contains("[6]  tap: 2 Hardgoods", scans);
			Assert.Contains("0: AIR OX300 | Oxygen 300 cf | Qty: 1 | Gas item not valid on Hardgoods tab", scans);
			Assert.Contains("1: LIN GLV-L | Welding gloves, large | Qty: 2", scans);
			Assert.Contains("Save: Scans with errors must be resolved before you can save", Screen(run, 50));
			// A regex is used because the stock figure is not fixed; only On Orders 0 and Loaded 2
			// are pinned.
			Assert.Matches(@"LIN GLV-L \| Welding gloves, large \| Stock: \| \d+ \| On Orders: \| 0 \| Loaded: \| 2 ", Screen(run, 55));
			// A new login against the same server reads the truck back, so these quantities come
			// from what the earlier run saved.
			var truck = DeviceRun.Last(Run("tap 5\ntap 8\nwait\nitem 6 0\nwait\ntap 4\nwait"));
			Assert.Contains("AIR AR300 | Argon 300 cf | On Truck: | 2", truck);
			Assert.Contains("LIN GLV-L | Welding gloves, large | On Truck: | 9", truck);
		}

		/// <summary>
		/// Typing "two" as a quantity must not add anything: entries 2, two and 3 end with the item
		/// at 3 on screen 14.
		/// </summary>
		[Fact]
		public void TruckLoadScans_ANonNumberQuantityCountsZero_PreloadedItemsKeepTheirQuantity_AScanOnTheOpeningTabMatches_AnUnknownBarcodeIsNotFound()
		{
			var run = Run("tap 5\ntap 8\nwait\nitem 6 0\nwait\ntap 7\nwait\nitem 6 0\ntype 1 2\ntype 1 two\ntype 1 3\ntap 3\ntap 8\nwait" +
				"\ntype 3 OX300\nwait\ntype 3 ZZZ99\nwait\nitem 12 0\nanswer 1\ntap 14\nanswer 1\nwait");
			// A regex with \s+ lets the Loaded value and the short text be matched whatever
			// spacing the screen prints between them.
			Assert.Matches(@"Loaded:\s+0\s+\(4 short\)", Screen(run, 10));
			Assert.Contains("0: AIR OX300 | Oxygen 300 cf | Qty: 3", Screen(run, 14));
			var scans = Screen(run, 18);
			Assert.Contains("0: Barcode not found", scans);
			// The unknown barcode and the matched scan appear as separate rows; the OX300 row
			// counts 4 after one scan on top of the 3 entered.
			Assert.Contains("1: AIR OX300 | Oxygen 300 cf | Qty: 4", scans);
			// DeviceRun.Last takes the final screen, here the one printed after the save is
			// confirmed.
			Assert.Contains("0: AIR OX300 | Oxygen 300 cf | Stock: | 0 | On Orders: | 4 | Loaded: | 4", DeviceRun.Last(run));
		}

		[Fact]
		public void EisScreens_ANonNumberGetsTheFieldsMessage_AValidScreenIsSaved_ARatingPickerShowsItsChoices()
		{
			// Entering "twelve" and tapping save leaves the EIS page up with the numeric message.
			// Entering 12 and tapping again returns to the list page.
			var run = Run("tap 3\ntap 4\nwait\nitem 7 0\nwait\ntap 17\nitem 4 0\ntype 5 twelve\ntap 12\ntype 5 12\ntap 12\nitem 4 1\npick 2 1");
			Assert.Contains("0: Equipment Settings | Equipment Settings, Goals and Services", Screen(run, 6));
			var invalid = Screen(run, 9);
			Assert.Contains("== EisPage ==", invalid);
			Assert.Contains("Must be a numeric input", invalid);
			Assert.Contains("== EisListPage ==", Screen(run, 11));
			// The picker row lists each choice as value, rank-like number and description; only
			// the start of the list is asserted.
			Assert.Contains("[2]  picker: WALKING BETWEEN ROOM: 1 Very Difficult  [0 0 Unable to Preform | 1 1 Very Difficult |", DeviceRun.Last(run));
		}

		[Fact]
		public void Settings_AFavouriteIsListed_DevelopmentModeLogsADataSetDownload_TheDownloadedSetIsSearchedOffline()
		{
			// One script marks a favourite, turns on development mode, downloads a data set and
			// then searches the downloaded set offline.
			var run = Run("tap 5\ntap 9\ntap 16\ntap 11\ntap 3\ntap 3\ntap 3\ntap 3\ntap 3\nanswer 1\ntap 12\ntoggle 4\nback\ntap 9\nwait\nitem 2 3 1\nwait\nitem 2 3\ntype 4 Truck\nback\nback\ntap 12");
			Assert.Contains("[2]  tap: Trucks", Screen(run, 3));
			Assert.Contains("Development Mode: Development mode has been activated", run);
			Assert.Contains("3: Locations / 4 locations downloaded succesfully", Screen(run, 17));
			var found = Screen(run, 19);
			Assert.Contains("list: 2 rows", found);
			Assert.Contains("Description : Truck 5", found);
			Assert.Contains("0: /configuration/v1/location | NO REQUEST | Response", DeviceRun.Last(run));
		}

		[Fact]
		public void Settings_TheMenuShowsTheUsersSalesperson_ChoosingAnotherDownloadsItsCustomersAndTheMenuShowsIt()
		{
			// Choosing another salesperson asks for confirmation first; only after "answer 1" is
			// the customer download run and the menu updated.
			var run = Run("tap 1\ntap 2\nitem 3 0\nitem 3 1\ntap 5\nanswer 1\nwait\ntap 1\ntap 6\nwait");
			Assert.Contains("[2]  tap: 101 | Jordan Smith", Screen(run, 1));
			Assert.Contains("1: 102 | MORGAN LEE", Screen(run, 2));
			Assert.Contains("Change Salespersons: Are you sure you want to change salespersons?", Screen(run, 5));
			Assert.Contains("[2]  tap: 102 | Morgan Lee", Screen(run, 8));
			var customers = DeviceRun.Last(run);
			Assert.Contains("list: 1 rows", customers);
			Assert.Contains("0: RIVERSIDE BREWING CO | C1003", customers);

			// With the mobile service unreachable (a dead port) the download fails, and the page says so.
			var data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ixrevio-device-" + Guid.NewGuid().ToString("N"));
			// A first run with only the login creates settings.json in that folder, which the next
			// lines then edit.
			DeviceRun.Run(mServer.Url, DeviceRun.LogIn, dataFolder: data);
			var settings = System.IO.Path.Combine(data, "Documents", "settings.json");
			var json = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(settings));
			// Only MobileEndpoint is redirected; the login in the next run still goes to the
			// fixture server.
			json["MobileEndpoint"] = "http://127.0.0.1:" + TestSupport.FreePort();
			System.IO.File.WriteAllText(settings, json.ToString());
			// Reusing the same data folder makes this run load the edited settings, so the
			// customer download hits the unreachable endpoint.
			var failed = DeviceRun.Last(DeviceRun.Run(mServer.Url, DeviceRun.LogIn + "\ntap 1\ntap 2\nitem 3 1\ntap 5\nanswer 1\nwait", dataFolder: data));
			Assert.Contains("-- dialog: Customer Download Failed: Customers failed to download", failed);
		}
	}

	/// <summary>The rules jobs 22 and 23 rest on, through the app's view models: what a truck load or unload lists, and how
	/// an EIS screen's fields start and show their checks.</summary>
	public class TruckAndEisRulesTests : IDisposable
	{
		/// <summary>The test app with the view model helper 028 registers, and the main thread the test's own.</summary>
		private class ViewModelApp : TestApp, MobileCore.Interfaces.ThreadCoordinator.IThreadCoordinator
		{
			/// <summary>
			/// The existing coordinator is unregistered before this instance is registered, so
			/// resolving IThreadCoordinator returns this app.
			/// </summary>
			public ViewModelApp()
			{
				IocService.Register<ViewModelHelper>();
				((MobileCore.IocService.SimpleIoc.MobileCoreSimpleIoc)IocService).Unregister<MobileCore.Interfaces.ThreadCoordinator.IThreadCoordinator>();
				IocService.Register<MobileCore.Interfaces.ThreadCoordinator.IThreadCoordinator>(() => this);
			}

			/// <summary>
			/// Runs the action at once on the calling thread, so view-model updates finish before
			/// the test's next assertion.
			/// </summary>
			public void BeginInvokeOnMainThread(Action action) => action();

			/// <summary>
			/// Returns the task unchanged, without starting or wrapping it.
			/// </summary>
			public System.Threading.Tasks.Task BeginInvokeOnBackgroundThread(System.Threading.Tasks.Task task) => task;
		}

		/// <summary>
		/// xUnit builds a new class instance per fact, so each test gets its own app.
		/// </summary>
		private readonly TestApp mApp = new ViewModelApp();

		/// <summary>
		/// Settings are reset before the user name is set, so the reset cannot clear it; data is
		/// initialized last.
		/// </summary>
		public TruckAndEisRulesTests()
		{
			mApp.LocalSettings.HardReset();
			mApp.LocalSettings.UserName = "jsmith";
			mApp.Data.Initialize();
		}

		/// <summary>
		/// CurrentTruck.Instance is static, so clearing it stops one test's truck from leaking into
		/// the next.
		/// </summary>
		public void Dispose()
		{
			CurrentTruck.Instance = null;
			mApp.Data.Destroy();
		}

		/// <summary>
		/// Builds a truck with stock OX300 3, REG-100 1 and deposit DEP 2. It has a routed order
		/// for OX300 4, GLV-L 12 and a fee line, plus a delivered order for AR300 2.
		/// </summary>
		private static Truck _Truck(TruckLoadUnloadType type)
		{
			// Stock items start with Loaded equal to On Truck.
			Inventory Item(string part, ItemType kind, decimal onTruck) => new Inventory { Supplier = "AIR", Part = part, ItemType = kind, QuantityOnTruck = onTruck, QuantityLoaded = onTruck, UnitsOfMeasure = new UnitOfMeasure[0], Locations = new List<InventoryLocation>() };
			TruckOrderLine Line(string part, ItemType kind, decimal quantity, bool fee = false) => new TruckOrderLine { Supplier = "AIR", Part = part, ItemType = kind, Quantity = quantity, IsFeeItem = fee, UnitsOfMeasure = new UnitOfMeasure[0] };
			return new Truck
			{
				TruckId = Guid.NewGuid(), TruckNumber = 5, Description = "Delivery truck 5", TruckLoadUnloadType = type, IsBeingLoaded = true,
				Inventory = new List<Inventory> { Item("OX300", ItemType.Gas, 3), Item("REG-100", ItemType.Hardgood, 1), Item("DEP", ItemType.Deposit, 2) },
				Orders = new List<TruckOrder>
				{
					new TruckOrder { OrderNumber = 1, HandheldOrderStatus = HandheldOrderStatus.Routed, TruckOrderLines = new[] { Line("OX300", ItemType.Gas, 4), Line("GLV-L", ItemType.Hardgood, 12), Line("FUEL", ItemType.Fee, 1, true) } },
					new TruckOrder { OrderNumber = 2, HandheldOrderStatus = HandheldOrderStatus.Delivered, TruckOrderLines = new[] { Line("AR300", ItemType.Gas, 2) } }
				}
			};
		}

		[Fact]
		public void ANewLoadStartsEmptyAndCountsTheOpenOrders_AnUpdateKeepsTheStock_AnUnloadListsStockAndDeliveries_FeesAndDepositsNever()
		{
			// A new load lists only parts on the routed order's non-fee lines, with nothing
			// loaded. OX300 shows 4 short and GLV-L 12 short, and REG-100 is left out.
			CurrentTruck.Instance = _Truck(TruckLoadUnloadType.New);
			var load = new TruckLoadPageViewModel();
			load.Initialize();
			// ToDictionary throws on a repeated part, so this also checks that each part has one
			// row.
			var rows = load.FinalizedItemList.ToDictionary(row => row.Part);
			Assert.Equal(new[] { "GLV-L", "OX300" }, rows.Keys.OrderBy(part => part));
			Assert.Equal(("0", "(4 short)"), (rows["OX300"].QuantityLoaded, rows["OX300"].LoadedOverOrShortText));
			Assert.Equal("(12 short)", rows["GLV-L"].LoadedOverOrShortText);
			Assert.Equal("Loaded: 0", load.TotalLoadedQuantity);

			// An update keeps the stock: REG-100 now appears, and OX300 is 1 short because 4 are
			// ordered and 3 are loaded.
			CurrentTruck.Instance = _Truck(TruckLoadUnloadType.Update);
			load = new TruckLoadPageViewModel();
			load.Initialize();
			Assert.Equal(new[] { "GLV-L", "OX300", "REG-100" }, load.FinalizedItemList.Select(row => row.Part).OrderBy(part => part));
			Assert.Equal("(1 short)", load.FinalizedItemList.Single(row => row.Part == "OX300").LoadedOverOrShortText);

			// An unload lists stock plus delivered-order parts, so AR300 shows 2 delivered; DEP,
			// FUEL and the routed-only GLV-L are absent.
			CurrentTruck.Instance.IsBeingLoaded = false;
			var unload = new TruckUnloadPageViewModel();
			unload.Initialize();
			Assert.Equal(new[] { "AR300", "OX300", "REG-100" }, unload.FinalizedItemList.Select(row => row.Part).OrderBy(part => part));
			Assert.Equal("2", unload.FinalizedItemList.Single(row => row.Part == "AR300").QuantityDelivered);

			// An empty truck's new load asks the server for a full load only, its unload for a full unload only.
			(bool, bool) FullFlags(TruckLoadUnloadBasePageViewModel page) => typeof(TruckLoadUnloadBasePageViewModel).GetMethod("BuildTruckLoadRequest", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(page, null) is TruckLoadUnloadRequest request ? (request.IsFullLoad, request.IsFullUnload) : default;
			// FullFlags calls the non-public BuildTruckLoadRequest by reflection; a result that is
			// not a TruckLoadUnloadRequest gives (false, false).
			CurrentTruck.Instance = new Truck { TruckId = Guid.NewGuid(), TruckLoadUnloadType = TruckLoadUnloadType.New, Inventory = new List<Inventory>(), Orders = new List<TruckOrder>() };
			Assert.Equal((true, false), FullFlags(new TruckLoadPageViewModel()));
			Assert.Equal((false, true), FullFlags(new TruckUnloadPageViewModel()));
		}

		[Fact]
		public void EisFieldsStartFromTheirDefaults_AndEachShowsItsOwnCheckUntilItsInputPasses()
		{
			// The items are given out of rank order, and one is hidden, so the list checks below
			// show sorting and hiding.
			var selection = new List<EisFieldConstraintValueListItem>
			{
				new EisFieldConstraintValueListItem { Description = "Daily", Rank = 2, Value = 10 },
				new EisFieldConstraintValueListItem { Description = "Retired", Rank = 0, Value = 11, IsHidden = true },
				new EisFieldConstraintValueListItem { Description = "Weekly", Rank = 1, Value = 12 }
			};
			var screen = new EiScreenViewModel(null, mApp.Get<IEisManager>());
			screen.ResetScreen(new EiScreenDefinition
			{
				ScreenTitle = "Equipment Settings",
				ScreenFieldDefinitions = new List<EisFieldDefinition>
				{
					new EisFieldDefinition { FieldType = EisFieldType.CheckBox, Label = "NEW BOX", TabIndex = 0 },
					new EisFieldDefinition { FieldType = EisFieldType.SingleSelectionBox, Label = "USE", FieldDefault = "0", SelectionItems = selection, TabIndex = 1 },
					new EisFieldDefinition { FieldType = EisFieldType.SingleSelectionBox, Label = "OLD USE", FieldDefault = "1", SelectionItems = selection, TabIndex = 2 },
					new EisFieldDefinition { FieldType = EisFieldType.Number, Label = "HOURS OF USE", DecimalDigits = 0, ValueMin = "1", ValueMax = "24", TabIndex = 3 }
				}
			});

			// The check box starts false. USE with default "0" selects Daily, and its list is
			// Weekly then Daily by rank without the hidden item. OLD USE with default "1" has no
			// data.
			var fields = screen.Fields;
			Assert.False(fields[0].FieldDataBoolean);
			Assert.Equal("Daily", fields[1].FieldDataListItem.Description);
			Assert.Equal(new[] { "Weekly", "Daily" }, fields[1].FieldValueList.Select(item => item.Description));
			Assert.Null(fields[2].FieldData);

			// HOURS OF USE allows 1 to 24 with no decimals, so 25 fails the maximum check and 8
			// passes and clears the message.
			var hours = fields[3];
			hours.FieldData = "25";
			Assert.False(hours.Validate());
			Assert.Equal(("Must be less than or equal to 24", true), (hours.ValidationLabel, hours.HasValidationMessage));
			hours.FieldData = "8";
			Assert.True(hours.Validate());
			Assert.False(hours.HasValidationMessage);
		}
	}
}
