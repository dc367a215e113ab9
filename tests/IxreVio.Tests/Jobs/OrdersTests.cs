using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Models;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using Xunit;

namespace IxreVio.Tests.Jobs
{
	/// <summary>Jobs 8 (orders) and 9 (quick order) from the start, as DESIGN.md's device stand-in runs them.</summary>
	public class OrdersTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture mServer;

		public OrdersTests(ServerFixture server) { mServer = server; }

		/// <summary>Accounts → Customers → all customers → Acme's detail page.</summary>
		private const string ToAcme = DeviceRun.LogIn + "\ntap 3\ntap 4\nwait\ntap 6\nwait\ntype 3 Acme\nwait\nitem 7 0\nwait";

		/// <summary>The screen after the command (the first screen printed after its "> command" line).</summary>
		private static string After(string run, string command)
		{
			var start = run.IndexOf("\n> " + command + "\n", System.StringComparison.Ordinal);
			Assert.True(start >= 0, "no command " + command);
			var end = run.IndexOf("\n> ", start + 3, System.StringComparison.Ordinal);
			return end < 0 ? run.Substring(start) : run.Substring(start, end - start);
		}

		[Fact]
		public void NewOrder_ALinePricedByTheAppAndACommentWantTheRequiredPo_ThenConfirmedWithASignature_AndTheCardIsDeclined()
		{
			var run = DeviceRun.Run(mServer.Url, ToAcme +
				// Create order (the customer's notes open first), a ticket comment, a line of 3 gloves searched by name.
				"\ntap 10\nwait\nback\nwait\ntap 5\nwait\ntap 5\nwait\npick 1 1\ntype 2 Leave at the rear dock\ntap 4\nwait\nback\nwait" +
				"\ntap 15\nwait\ntype 2 GLV\nwait\nitem 6 0\nwait\nanswer 1\ntype 4 3\ntap 6\nanswer 1\nwait" +
				// No P/O for a customer that needs one, then the P/O and the order submitted.
				"\ntype 7 \ntap 17\nanswer 1\nwait\nanswer 1\ntype 7 PO-4471\ntap 17\nanswer 1\nwait" +
				// The customer signs; the card is paid on the card page (signed there too).
				"\ntap 11\nwait\ntap 2\ntap 4\nwait\npick 3 3\nanswer 1\nwait\ntype 6 Pat Rivera\ntype 7 4111111111111111\npick 8 5\npick 9 2\ntype 10 -\ntype 10 123" +
				"\ntap 12\nwait\ntap 2\ntap 4\nwait\ntap 13\nwait");

			Assert.Contains("0: ORDER | Ticket | Leave at the rear dock", run);
			var line = After(run, "type 4 3");
			Assert.Contains("== OrderLinePage ==", line);
			Assert.Contains("$12.75", line); // the list price (the customer's contract has expired)
			Assert.Contains("$38.25", line); // 3 × 12.75
			Assert.Contains("tap: Total: $38.25", After(run, "type 7"));
			Assert.Contains("Verification Error: Order has the following errors /  / Purchase order required", run);
			var confirmation = After(run, "tap 11");
			Assert.Contains("signature pad: blank", confirmation);
			Assert.Contains("signature pad: signed", After(run, "tap 2"));
			Assert.Matches(@"== OrderConfirmationPage ==[\s\S]*\n     005\d{5}-00\n[\s\S]*Customer portion\n     \$38.25", run);
			Assert.Contains("make a payment of $38.25?", run);
			var last = DeviceRun.Last(run);
			Assert.Contains("== CreditCardPage ==", last);
			Assert.Contains("-- dialog: Credit Card PreAuthorization Error: Declined.", last);

			// A lot-tracked cylinder line gets its lot on the line's barcode page (typed, then scanned again); an unknown lot is refused.
			var lots = DeviceRun.Run(mServer.Url, ToAcme + "\ntap 10\nwait\nback\nwait\ntap 15\nwait\ntype 2 OX300\nwait\nitem 6 0\nwait\nanswer 1\nanswer 1\ntype 3 2\nwait" +
				"\ntap 5\nwait\ntype 1 OX2401\nwait\nscan BAD99\nwait\nscan OX2401\nwait\ntap 7\nwait\ntap 7\nanswer 1\nwait\ntap 17\nanswer 1\nwait");
			var scanned = After(lots, "scan OX2401");
			Assert.Contains("0: BAD99 | Not Found", scanned);
			Assert.Contains("1: Lot #: OX2401   Qty: 2", scanned);
			Assert.Contains("| 2 @ $39.00 | Lot #: OX2401 (2)", After(lots, "tap 17"));
			Assert.DoesNotContain("Missing required lot", lots);
			Assert.Contains("== OrderConfirmationPage ==", DeviceRun.Last(lots));

			// A lot quantity of 0 on a line that only ships is refused on the line's page.
			var zero = DeviceRun.Run(mServer.Url, ToAcme + "\ntap 10\nwait\nback\nwait\ntap 15\nwait\ntype 2 OX300\nwait\nitem 6 0\nwait\nanswer 1\nanswer 1\ntype 3 2\nwait" +
				"\ntap 5\nwait\ntype 1 OX2401\nwait\nscan OX2401\nwait\ntap 7\nwait\ntype 5 0\nwait");
			Assert.Contains("-- dialog: Lot Number Validation: Lot quantity must be non-zero", DeviceRun.Last(zero));
			Assert.DoesNotContain("!! crash", zero);

			// Approved, a card saved with an order is on file for the next order, beside Acme's stored VISA.
			using (var approving = new ServerFixture("--payments", "approve"))
			{
				const string toCard = ToAcme + "\ntap 10\nwait\nback\nwait\ntap 15\nwait\ntype 2 GLV\nwait\nitem 6 0\nwait\nanswer 1\ntype 4 3\ntap 6\nanswer 1\nwait\ntap 17\nanswer 1\nwait\nanswer 1\npick 3 3\nanswer 1\nwait";
				DeviceRun.Run(approving.Url, toCard + "\ntype 6 Pat Rivera\ntype 7 5555555555554444\npick 8 5\npick 9 2\ntype 10 123\ntoggle 11\ntap 12\nwait\ntap 2\ntap 4\nwait\ntap 13\nwait");
				var cards = DeviceRun.Last(DeviceRun.Run(approving.Url, toCard + "\ntap 4\nwait"));
				Assert.Contains("MASTERCARD | ****4444 | Pat Rivera", cards);
				Assert.Contains("VISA | ****4242 | Pat Rivera", cards);
			}
		}

		[Fact]
		public void OpenOrdersAndHistory_TheCustomersOpenOrderWithItsTotal_AndAnItemsInvoices()
		{
			var run = DeviceRun.Run(mServer.Url, ToAcme + "\ntap 4\nwait\ntype 2 500123\nitem 6 0\nwait\nback\nback\nwait\ntap 5\nwait\nitem 4 1\nwait");

			Assert.Contains("0: 00500123-00 | Order: | 5/29/2025 | Ship: | 5/29/2025 | P/O: | PO-7781", run);
			var details = After(run, "item 6 0");
			Assert.Contains("== OpenOrderDetailsPage ==\n     Order 00500123-00 Details", details);
			Assert.Contains("Total: $285.99", details); // 4 × 39.00 + 129.99
			Assert.Contains("0: AIR OX300 | Oxygen 300 cf | Ordered: 4 | $156.00", details);
			Assert.Contains("1: LIN GLV-L | 01 | Welding gloves, large | Orders: 1 | Total sales: $126.00", run);
			Assert.Contains("0: INV-499870 | 4/12/2025 | Qty: 12 @ $10.50 | $126.00 | Purchase order PO-7702", DeviceRun.Last(run));

			// A quote the server keeps with no expiration date is listed among the customer's quotes, with no date.
			var data = TestSupport.EditedServerData(json => json.Replace("\"QuoteExpirationDate\":\"2027-06-19T00:00:00\",", ""));
			using (var noExpiry = new ServerFixture("--data", data))
				Assert.Contains("0: 00500151-00 | Created: | 5/20/2025 | Expires: | LIN ROD-7018  (01) | Qty: 2", DeviceRun.Last(DeviceRun.Run(noExpiry.Url, ToAcme + "\ntap 4\nwait\ntap 5\nwait")));
		}

		[Fact]
		public void Delivery_ConfirmedWithASignature_PrintsItsReceipt_WhichTheServerKeeps_AndIsHeldAsDelivered()
		{
			// Create delivery, 2 large gloves, submitted; signed by Sam Ortiz, print receipt on (the default); saved, OK to print; then its open order.
			var run = DeviceRun.Run(mServer.Url, ToAcme +
				"\ntap 11\nwait\nback\nwait\ntap 15\nwait\ntype 2 GLV\nwait\nitem 6 0\nwait\nanswer 1\ntype 4 2\ntap 6\nanswer 1\nwait\ntap 17\nanswer 1\nwait\nanswer 1\nwait" +
				"\ntap 7\nwait\ntap 2\ntap 4\nwait\ntype 8 Sam Ortiz\ntap 10\nwait\nanswer 1\nwait\nitem 7 0\nwait\ntap 4\nwait\nitem 6 0\nwait");

			Assert.Contains("-- dialog: Print Receipt: Delivery is confirmed.", run);
			// The printed receipt, then the menu: the page leaves only once the server has kept the receipt.
			var receipt = System.Text.RegularExpressions.Regex.Match(run, @"\n\[print\] Delivery (005\d{5}-00)\n\[print\] C1001 - Acme Welding Supply\n\[print\] LIN GLV-L Welding gloves, large 2\n(\[print\] .*\n)*\[print\] Total \$25\.50\n\[print\] Signed by Sam Ortiz\n== CustomersPage ==");
			Assert.True(receipt.Success, "no printed receipt followed by the menu");
			Assert.Matches($@"Delivery {receipt.Groups[1].Value} Details\n[\s\S]*\n     C1001 - ACME WELDING SUPPLY\n     Delivered\n", DeviceRun.Last(run));
		}

		[Fact]
		public void QuickOrder_AnUnknownSearchIsTold_ACustomersNewOrderTakesScannedLines_AndIsConfirmed()
		{
			var run = DeviceRun.Run(mServer.Url, DeviceRun.LogIn +
				"\ntap 3\ntap 8\nwait\ntype 3 ZZZ9\nwait\nanswer 1\ntype 3 C1001\nwait\nitem 5 0\nwait\nback\nwait" +
				"\ntap 15\nwait\ntap 7\nwait\ntap 1\nscan 012345000035\nwait\nscan 012345000035\nwait\ntap 8\nanswer 1\nwait" +
				"\ntap 17\nanswer 1\nwait\npick 3 1\ntoggle 9\ntap 13\nwait");

			Assert.Contains("-- dialog: Search: No customers or orders found", run);
			Assert.Contains("0: CUSTOMER: C1001 | ACME WELDING SUPPLY | CREATE NEW ORDER", run);
			var order = After(run, "tap 17");
			Assert.Contains("0: HARDGOODS (1) | LIN GLV-L  (01) | EA (1) | Welding gloves, large | Order qty | 2 @ $12.75", order);
			Assert.Contains("tap: Total: $25.50", order);
			var last = DeviceRun.Last(run);
			Assert.Contains("picker: Payment type: Cash", last);
			Assert.Contains("-- dialog: Order confirmed: Order is confirmed", last);

			// Found again by its number, the order is submitted as an update (not created twice).
			var number = System.Text.RegularExpressions.Regex.Match(last, @"\n     00(\d+)-00\n").Groups[1].Value;
			var again = DeviceRun.Last(DeviceRun.Run(mServer.Url, DeviceRun.LogIn + $"\ntap 3\ntap 8\nwait\ntype 3 {number}\nwait\nitem 5 0\nwait\nback\nwait\ntap 17\nanswer 1\nwait"));
			Assert.Contains($"== OrderConfirmationPage ==\n     Order Confirmation\n     C1001 - ACME WELDING SUPPLY\n     00{number}-00", again);
		}

		[Fact]
		public async Task StagedCylinders_BecomeTheDeliverysLineWithTheirTagIds_WhichTheServerKeeps_AndAQuickOrderByTagGetsTheCylindersLine_WhileANonAcmCustomersDeliveredOrderKeepsItsPlainLine()
		{
			using (var acm = new ServerFixture("--acm", "on"))
			{
				// Quick order by the tag of C1002's cylinder 100003: the new order (notes first) gets the cylinder's item, the tag returned.
				var quick = DeviceRun.Run(acm.Url, DeviceRun.LogIn + "\ntap 3\ntap 8\nwait\ntype 3 100003\nwait\nitem 5 0\nwait\nback\nwait");
				Assert.Contains("0: CYLINDERS (1) | AIR OX300  (01) | EA (1) | Oxygen 300 cf | Order qty | 0 @ $0.00 | Ships: 0 | Returns: 1 | Tag ID: | 100003", DeviceRun.Last(quick));

				// C1002 (ACM) > Create delivery (notes first) > stage: ships 100005 and 100001, returns 100003, SAVE; submitted, confirmed without a receipt.
				var run = DeviceRun.Run(acm.Url, DeviceRun.LogIn + "\ntap 3\ntap 4\nwait\ntap 6\nwait\ntype 3 C1002\nwait\nitem 7 0\nwait\ntap 11\nwait\nback\nwait" +
					"\ntap 16\nwait\ntype 3 100005\nwait\ntype 3 100001\nwait\ntap 6\ntype 3 100003\nwait\ntap 13\nanswer 1\nwait" +
					"\ntap 18\nanswer 1\nwait\ntoggle 5\ntype 8 Sam Ortiz\ntap 9\nwait");
				Assert.Matches(@"0: CYLINDERS \(1\) \| AIR OX300  \(01\) \| .* \| Ships: 2 \| Tag IDs: \| 100001 \| 100005 \| Returns: 1 \| Tag ID: \| 100003\n", After(run, "answer 1"));
				Assert.Contains("-- dialog: Delivery confirmed: Delivery is confirmed", DeviceRun.Last(run));

				// Read back from the server: C1002's open delivery holds the OX300 line with those tag IDs.
				var number = long.Parse(System.Text.RegularExpressions.Regex.Match(DeviceRun.Last(run), @"\n     00(\d+)-00\n").Groups[1].Value);
				var app = new TestApp();
				await app.SignIn(acm.Url);
				var open = await app.Get<IOrderServiceProxy>().RetrieveOpenOrders(new OpenOrdersRequest(new Guid("10000000-0000-0000-0000-000000000002")));
				var line = Assert.Single(open.Value.Orders.Single(order => order.OrderNumber == number).OrderLines);
				Assert.Equal(("AIR", "OX300"), (line.Supplier, line.Part));
				Assert.Equal(new[] { "100005 Ship", "100001 Ship", "100003 Return" }, line.GasSerialNumbers.Select(serial => serial.GasSerialNumber + " " + serial.ShipOrReturnItem));

				// C1001 tracks cylinders by serial number, not ACM: its new order (AR300 × 2, P/O PO-4411), delivered from its open orders, keeps the plain line.
				var delivered = DeviceRun.Last(DeviceRun.Run(acm.Url, ToAcme + "\ntap 10\nwait\nback\nwait" +
					"\ntap 15\nwait\ntype 2 AR300\nwait\nitem 6 0\nwait\nanswer 1\nanswer 1\ntype 3 2\ntap 5\nanswer 1\nwait\ntype 7 PO-4411\ntap 17\nanswer 1\nwait\ntoggle 9\ntap 13\nwait\nanswer 1\nwait" +
					"\nitem 7 0\nwait\ntap 4\nwait\nitem 6 0\nwait\ntap 4\nwait\nback\nwait"));
				Assert.Matches(@"Delivery 005\d{5}-00\n[\s\S]*\n       0: CYLINDERS \(1\) \| AIR AR300  \(01\) \| EA \(1\) \| Argon 300 cf \| Order qty \| 2 @ \$62\.50\n", delivered);
			}
		}

		[Fact]
		public void ALotTrackedCylinderLine_ItsLotQuantityCleared_TakesANewOrderQuantity_AndTwoRowsOfOneLotSaveBothQuantities()
		{
			// With a second OX300 lot in stock, the line's lots OX2401 (2) and OX2402 (1): the first one's quantity is cleared,
			// the second one's entered again, then the order quantity changed.
			const string firstLot = "{\"InventoryLotId\":\"32000000-0000-0000-0000-000000000001\"";
			var data = TestSupport.EditedServerData(json => json.Replace(firstLot,
				"{\"InventoryLotId\":\"32000000-0000-0000-0000-000000000009\",\"Supplier\":\"AIR\",\"Part\":\"OX300\",\"Location\":\"01\",\"LotNumber\":\"OX2402\",\"QuantityReceived\":20}," + firstLot));
			using (var twoLots = new ServerFixture("--data", data))
			{
				var run = DeviceRun.Run(twoLots.Url, ToAcme + "\ntap 10\nwait\nback\nwait\ntap 15\nwait\ntype 2 OX300\nwait\nitem 6 0\nwait\nanswer 1\nanswer 1\ntype 3 3\nwait" +
					"\ntap 5\nwait\ntype 1 OX2401\nwait\nscan OX2401\nwait\ntype 1 OX2402\nwait\ntap 7\nwait\ntype 5 \nwait\ntype 7 1\nwait\ntype 3 4\nwait");
				Assert.Contains("[5]  entry: 2\n[6]  entry: OX2402\n[7]  entry: 1", After(run, "tap 7"));
				Assert.DoesNotContain("!! crash", run);
				Assert.Contains("$156.00", DeviceRun.Last(run));
			}

			// A saved line holding lot OX2401 twice (by manufacturer lot) keeps both quantities when saved again.
			new TestApp();
			StaticConfiguration.Order = new OrderConfiguration { IsExpandedLotTrackingEnabled = true };
			CurrentOrder.Instance = new Order();
			OrderLot Lot(string manufacturerLot, decimal quantity) => new OrderLot { LotNumber = "OX2401", ManufacturerLotNumber = manufacturerLot, Quantity = quantity, ShipOrReturn = MobileCore.Models.Enums.ShipOrReturn.Ship };
			var line = new Tims.ViewModels.OrderLineViewModelCylinderLotTracked(new OrderLine { Supplier = "AIR", Part = "OX300", Location = "01", ItemType = MobileCore.Models.Enums.ItemType.Gas, IsLotTracked = true, QuantityOrdered = 5, UnitOfMeasureCount = 1, Lots = new List<OrderLot> { Lot("MOX2401", 2), Lot("MOX2402", 3) } });
			line.Save();
			Assert.Equal(5m, Assert.Single(line.OrderLine.Lots).Quantity);
		}
	}

	/// <summary>The rules an order line's price and quantities rest on: a location keeps the customer's price per unit of measure and gives it, with what it has available, to the line.</summary>
	public class OrderLinePricingTests
	{
		private static Price _Price(string unit, decimal price) => new Price { Supplier = "LIN", Part = "GLV-L", UnitOfMeasure = new UnitOfMeasure { Name = unit }, UnitPrice = price, UnitCost = price / 2 };

		[Fact]
		public void ALocationKeepsOnePricePerUnit_AndALineTakesItWithTheQuantityItCanShip()
		{
			var location = new InventoryLocation { Location = "01", IsQuantityControlled = true, QuantityOnHand = 6, QuantityCommitted = 2 };
			Assert.Null(location.TryGetPrice(1, "EA"));
			location.SavePrice(new CustomerPrice { Prices = new[] { _Price("EA", 12.75m), _Price("BX", 153m) } });
			location.SavePrice(new CustomerPrice { Prices = new[] { _Price("ea", 11m) } });
			location.SavePrice(null);
			Assert.Equal(new[] { 153m, 11m }, location.Prices.Select(price => price.UnitPrice));
			Assert.Equal(11m, location.TryGetPrice(40, "EA").Prices.Single().UnitPrice);
			Assert.Null(location.TryGetPrice(1, "CS"));

			var line = new OrderLine { UnitOfMeasure = "BX", Item = new Inventory { Locations = new List<InventoryLocation>() } };
			location.TranslateInventoryLocationToOrderLine(line, 10);
			Assert.Equal((153m, 76.5m, 4m), (line.ItemPrice, line.Cost.Value, line.QuantityAvailable));
			Assert.Equal((10m, 4m, 6m), (line.QuantityOrdered, line.QuantityShipped, line.QuantityBackordered));

			var unpriced = new OrderLine { UnitOfMeasure = "CS", ItemPrice = 5m, Item = new Inventory() };
			location.TranslateInventoryLocationToOrderLine(unpriced, 1);
			Assert.Equal(5m, unpriced.ItemPrice);
		}

		/// <summary>An app signed in to the given service, with expanded lot tracking on and a new current order.</summary>
		private static TestApp _App(HttpStub service)
		{
			var app = new TestApp();
			app.LocalSettings.HardReset();
			app.LocalSettings.MobileEndpoint = service.Url;
			app.LocalSettings.TimsMobileServiceVersion = MobileCore.Models.Enums.TimsMobileServiceVersion.Version1_0_0_0;
			app.LocalSettings.AuthorizationToken = "header.payload.signature";
			StaticConfiguration.Order = new OrderConfiguration { IsExpandedLotTrackingEnabled = true };
			CurrentOrder.Instance = new Order();
			return app;
		}

		[Fact]
		public async Task ALotSearchFindingSeveralLotsOffersThemToChooseFrom_AndTheChosenOneIsVerified()
		{
			using (var service = new HttpStub())
			{
				var app = _App(service);
				// A lot-tracked OX300 line; the lot search at its location finds two items, each holding a lot.
				Inventory Found(string lot) => new Inventory { Supplier = "AIR", Part = "OX300", ItemType = MobileCore.Models.Enums.ItemType.Gas, Locations = new List<InventoryLocation> { new InventoryLocation { Location = "01", Lots = new List<Lot> { new Lot { LotNumber = lot, QuantityReceived = 10 } } } } };
				service.Answer = (path, body) => (200, Newtonsoft.Json.JsonConvert.SerializeObject(new { AcknowledgeType = MobileCore.Core.AcknowledgeType.Success, Value = new[] { Found("OX2401"), Found("OX2402") } }));
				var line = new Tims.ViewModels.OrderLineViewModelCylinderLotTracked(new OrderLine { Supplier = "AIR", Part = "OX300", Location = "01", ItemType = MobileCore.Models.Enums.ItemType.Gas, IsLotTracked = true, QuantityOrdered = 2, UnitOfMeasureCount = 1 }) { TrackingInfoUpdatedAction = (info, update) => { } };
				var lot = Tims.ViewModels.OrderLineViewModelFactory.CreateTrackingInformationViewModel(line.OrderLine, new TrackingInformation { PrimaryIdentifier = "OX240", ShipOrReturn = MobileCore.Models.Enums.ShipOrReturn.Ship });
				line.AddTrackingInfoViewModel(lot);
				lot.VerifyAction(lot);
				for (var deadline = DateTime.UtcNow.AddSeconds(20); !app.Dialogs.Shown.OfType<DialogActionSheet>().Any(); await Task.Delay(50)) Assert.True(DateTime.UtcNow < deadline);
				var sheet = app.Dialogs.Shown.OfType<DialogActionSheet>().Single();
				Assert.Equal(new[] { "OX2401", "OX2402" }, sheet.Prompts);
				sheet.SelectedAction(1);
				Assert.Equal(("OX2402", MobileCore.Models.Enums.TrackingInfoValidityState.IsValid), (lot.PrimaryIdentifier, lot.ValidityState));
			}
		}

		[Fact]
		public void AKitShipsAsManyKitsAsItsComponentsMake_AComponentWithNoPerAssemblyQuantityCountingOnePerKit()
		{
			var kit = new OrderLine { LineNumber = "1", AssemblyType = MobileCore.Models.Enums.AssemblyType.Kit, QuantityOrdered = 3 };
			var component = new OrderLine { LineNumber = "2", ComponentTieLine = "1", AssemblyType = MobileCore.Models.Enums.AssemblyType.Component, QuantityShipped = 3 };
			var order = new Order { OrderLines = new List<OrderLine> { kit, component } };
			order.AdjustAssemblyShipQuantity("1");
			Assert.Equal((3m, 0m), (kit.QuantityShipped, kit.QuantityBackordered));
		}

		/// <summary>A line's scanning page, with the view model helper 028 registers and the main thread the test's own.</summary>
		private static Tims.ViewModels.OrderLineScanningPageViewModel _ScanningPage()
		{
			var ioc = (MobileCore.IocService.SimpleIoc.MobileCoreSimpleIoc)MobileCore.IocService.IocServiceProvider.Current;
			ioc.Register<Tims.ViewModels.ViewModelHelper>();
			ioc.Unregister<MobileCore.Interfaces.ThreadCoordinator.IThreadCoordinator>();
			ioc.Register<MobileCore.Interfaces.ThreadCoordinator.IThreadCoordinator>(() => new CylinderScanPageRulesTests.Inline());
			return new Tims.ViewModels.OrderLineScanningPageViewModel();
		}

		/// <summary>A lot-tracked hardgood line of welding rod, ordered 5, with the given lots on it.</summary>
		private static Tims.ViewModels.OrderLineViewModelHardgoodLotTracked _RodLine(params OrderLot[] lots) =>
			new Tims.ViewModels.OrderLineViewModelHardgoodLotTracked(new OrderLine { Supplier = "LIN", Part = "ROD-7018", Location = "01", ItemType = MobileCore.Models.Enums.ItemType.Hardgood, IsLotTracked = true, QuantityOrdered = 5, UnitOfMeasureCount = 1, Lots = lots.ToList() }) { TrackingInfoUpdatedAction = (info, update) => { } };

		[Fact]
		public async Task AScannedLotWithSeveralMatchesTakesTheChosenLot_WithItsManufacturerLot()
		{
			using (var service = new HttpStub())
			{
				var app = _App(service);
				// The scanned lot finds two rod items, each holding a lot with its manufacturer's lot number.
				Inventory Found(string lot) => new Inventory { Supplier = "LIN", Part = "ROD-7018", ItemType = MobileCore.Models.Enums.ItemType.Hardgood, Locations = new List<InventoryLocation> { new InventoryLocation { Location = "01", Lots = new List<Lot> { new Lot { LotNumber = lot, ManufacturersLotNumber = "M" + lot, QuantityReceived = 10 } } } } };
				service.Answer = (path, body) => (200, Newtonsoft.Json.JsonConvert.SerializeObject(new { AcknowledgeType = MobileCore.Core.AcknowledgeType.Success, Value = new[] { Found("R7018A"), Found("R7018B") } }));
				var page = _ScanningPage();
				page.Initialize(Tuple.Create<Tims.ViewModels.IOrderLineViewModel, MobileCore.Models.Enums.ShipOrReturn>(_RodLine(), MobileCore.Models.Enums.ShipOrReturn.Ship));
				page.SearchCommand.Execute(new MobileCore.Models.BarcodeScanner.Barcode("R7018"));
				for (var deadline = DateTime.UtcNow.AddSeconds(20); page.ScanViewModels.Single().State != Tims.ViewModels.OrderLineScanState.Error; await Task.Delay(50)) Assert.True(DateTime.UtcNow < deadline);
				var row = page.ScanViewModels.Single();
				page.ListItemTappedCommand.Execute(row);
				var sheet = app.Dialogs.Shown.OfType<DialogActionSheet>().Single();
				Assert.Equal(new[] { "R7018A", "R7018B", "Discard Scan" }, sheet.Prompts);
				sheet.SelectedAction(1);
				Assert.Equal(("R7018B", "MR7018B"), (row.TrackingInfoViewModel.PrimaryIdentifier, row.TrackingInfoViewModel.SecondaryIdentifier));
			}
		}

		[Fact]
		public void AScanningPageOpensOnALotWhoseQuantityWasCleared_CountingItAsNone()
		{
			new TestApp();
			StaticConfiguration.Order = new OrderConfiguration { IsExpandedLotTrackingEnabled = true };
			var line = new Tims.ViewModels.OrderLineViewModelCylinderLotTracked(new OrderLine { Supplier = "AIR", Part = "OX300", Location = "01", ItemType = MobileCore.Models.Enums.ItemType.Gas, IsLotTracked = true, QuantityOrdered = 3, UnitOfMeasureCount = 1, Lots = new List<OrderLot> { new OrderLot { LotNumber = "OX2401", Quantity = 1, ShipOrReturn = MobileCore.Models.Enums.ShipOrReturn.Ship } } });
			line.TrackingInformationViewModels.Single().Quantity = "";
			var page = _ScanningPage();
			page.Initialize(Tuple.Create<Tims.ViewModels.IOrderLineViewModel, MobileCore.Models.Enums.ShipOrReturn>(line, MobileCore.Models.Enums.ShipOrReturn.Ship));
			Assert.Equal(("Scanned: 0", "OX2401"), (page.ScannedCount, page.ScanViewModels.Single().ScannedBarcode));
		}

		/// <summary>With manufacturer lot tracking a lot number may come on two entries, one per manufacturer's lot.</summary>
		[Fact]
		public void TwoVerifiedEntriesOfOneLotAreSavedAsOneLotWithBothQuantities()
		{
			new TestApp();
			StaticConfiguration.Order = new OrderConfiguration { IsExpandedLotTrackingEnabled = true, UseMfgLotNumberTracking = true };
			var line = _RodLine(new OrderLot { LotNumber = "R7018A", ManufacturerLotNumber = "M1", Quantity = 2 }, new OrderLot { LotNumber = "R7018A", ManufacturerLotNumber = "M2", Quantity = 3 });
			line.Save();
			Assert.Equal(5m, line.OrderLine.Lots.Single().Quantity);
		}

		[Fact]
		public void ALotQuantityClearedAndVerifiedIsRefused_AndTheOrderQuantityCanStillChange()
		{
			var app = new TestApp();
			StaticConfiguration.Order = new OrderConfiguration { IsExpandedLotTrackingEnabled = true };
			var line = _RodLine(new OrderLot { LotNumber = "R7018A", Quantity = 2 });
			var lot = line.TrackingInformationViewModels.Single();
			lot.Quantity = "";
			lot.VerifyAction(lot);
			Assert.Contains(app.Dialogs.Shown.OfType<DialogMessage>(), message => message.Message == "Lot quantity must be non-zero");
			line.OrderLine.QuantityOrdered = 4;
			line.QuantityChanged(MobileCore.Models.Enums.ShipOrReturn.Ship, string.Empty);
			Assert.Equal(MobileCore.Models.Enums.TrackingInfoValidityState.InvalidQuantity, lot.ValidityState);
		}
	}
}
