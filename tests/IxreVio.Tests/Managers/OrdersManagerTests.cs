/*
 * Checks OrdersManager against the running server and local SQLite: creating and pricing an order,
 * retrieving it, converting a quote to an invoice, order history, and the inventory location page
 * that reprices an order line. _Acme downloads the locations and salesperson 101's customers
 * first, because the customer and its stored orders are read from SQLite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Interfaces.ThreadCoordinator;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.IocService.SimpleIoc;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xunit;

namespace IxreVio.Tests.Managers
{
	/// <summary>Orders, quotes and order history (jobs 8 and 9) through OrdersManager, the server stand-in and SQLite.</summary>
	public class OrdersManagerTests : SignedInTests
	{
		/// <summary>
		/// Ids of customer C1001 and of quote 500151 on the server.
		/// </summary>
		private static readonly Guid mC1001 = new Guid("10000000-0000-0000-0000-000000000001"), mQuote500151 = new Guid("90000000-0000-0000-0000-000000000004");

		public OrdersManagerTests(ServerFixture server) : base(server) { }

		private IOrdersManager Orders => Get<IOrdersManager>();

		/// <summary>The user's customers and the locations, as the start leaves them.</summary>
		private async Task<Customer> _Acme()
		{
			Assert.True((await Configuration.RetrieveLocations()).Success);
			Assert.True((await Get<IAccountsManager>().DownloadCustomersForSalespersons(new List<string> { "101" })).Success);
			return Get<ICustomerDataAccess>().Select(mC1001);
		}

		[Fact]
		public async Task ANewOrderIsPricedForTheCustomer_AndRetrievingItStoresItForThatCustomer()
		{
			var customer = await _Acme();
			var order = new Order { CustomerId = mC1001, MobileOrderMode = MobileOrderMode.Delivery };
			// OrderHeaderFill sets the ship via and the entered-by initials before any line is
			// added.
			Orders.OrderHeaderFill(order, customer);
			Assert.Equal(("OT", "JS"), (order.ShipVia.ShipViaCode, order.OrderEnteredByInitials));
			order.OrderLines.Add(new OrderLine { OrderLineId = Guid.NewGuid(), Supplier = "AIR", Part = "OX300", QuantityOrdered = 2, UnitOfMeasure = "EA", Location = "01" });

			// Creating the order prices each line for the customer, and the new order number is
			// above the existing quote's 500151.
			var created = await Orders.CreateOrder(order, true);
			Assert.True(created.Success, created.Message);
			Assert.True(created.Value.OrderNumber > 500151);
			Assert.Equal(39m, created.Value.OrderLines.Single().Price); // C1001's contract price

			// Retrieving the order stores it under the customer id, with each line's item
			// locations carrying their descriptions.
			var retrieved = await Orders.RetrieveOrder(created.Value.OrderId, mC1001);
			Assert.True(retrieved.Success, retrieved.Message);
			var stored = Get<IOrderDataAccess>().SelectByIndex(mC1001).Single(candidate => candidate.OrderId == created.Value.OrderId);
			Assert.Equal("Main plant", stored.OrderLines.Single().Item.Locations[0].Description);

			order.OrderLines[0].Part = "XX999";
			order.OrderId = Guid.Empty;
			// The same order with an unknown part is refused with a message naming the supplier
			// and part.
			var refused = await Orders.CreateOrder(order, true);
			Assert.Equal((false, "Item AIR XX999 not on file."), (refused.Success, refused.Message));
		}

		[Fact]
		public async Task AQuoteBecomesAStoredInvoiceOnlyOnce_AndHistoryIsKeptForStoredCustomers()
		{
			var customer = await _Acme();
			// Conversion returns an invoice and stores it under the customer; a second conversion
			// of the same quote is refused as completed.
			var invoice = await Orders.ConvertQuoteToInvoice(mQuote500151, customer);
			Assert.True(invoice.Success, invoice.Message);
			Assert.False(invoice.Value.IsQuote);
			Assert.Contains(Get<IOrderDataAccess>().SelectByIndex(mC1001), stored => stored.OrderId == invoice.Value.OrderId);
			var again = await Orders.ConvertQuoteToInvoice(mQuote500151, customer);
			Assert.Equal((false, "Order 500151 is completed."), (again.Success, again.Message));

			// History lines are stored under the customer, and the stored customer's order-history
			// refresh date is set; IsRefreshRequired reads that date.
			var history = await Orders.RetrieveOrderHistory(mC1001);
			Assert.True(history.Success, history.Message);
			Assert.Equal(new[] { "GLV-L", "OX300" }, Get<IOrderHistoryDataAccess>().SelectByIndex(mC1001).Select(line => line.Part).OrderBy(part => part));
			Assert.NotEqual(DateTime.MinValue, Get<ICustomerDataAccess>().Select(mC1001).LastRefreshDates[RefreshType.RefreshTypeOrderHistory]);

			// A customer id that is not in the local store still succeeds, with an empty list.
			var notStored = await Orders.RetrieveOrderHistory(Guid.NewGuid());
			Assert.True(notStored.Success);
			Assert.Empty(notStored.Value);
		}

		/// <summary>The order line's Select Location page (as ChangeLocationCommand opens it): Save prices the other location and goes back with the line.</summary>
		[Fact]
		public async Task SavingAnotherLocationPricesItThere_AndGoesBackWithTheLineAtIt()
		{
			// Registers ViewModelHelper and swaps in the Inline thread coordinator before the page
			// is built.
			var ioc = (MobileCoreSimpleIoc)IocServiceProvider.Current;
			ioc.Register<ViewModelHelper>();
			ioc.Unregister<IThreadCoordinator>();
			ioc.Register<IThreadCoordinator>(() => new Jobs.CylinderScanPageRulesTests.Inline());
			CurrentCustomer.Instance = await _Acme();
			InventoryLocation At(string location, decimal onHand) => new InventoryLocation { Supplier = "LIN", Part = "GLV-L", Location = location, QuantityOnHand = onHand, IsQuantityControlled = true };
			var line = new OrderLine { Supplier = "LIN", Part = "GLV-L", UnitOfMeasure = "EA", QuantityOrdered = 3, Location = "01", ItemPrice = 10.5m,
				Item = new Inventory { Supplier = "LIN", Part = "GLV-L", Locations = new List<InventoryLocation> { At("01", 48), At("02", 10) } } };
			var page = new InventoryLocationListPageViewModel();
			page.Initialize(new InventoryLocationListPageData { OrderLine = line, IsFromOrderLinePage = true });
			// Navigation requests go to the TaskCompletionSource, and Save completes it later, so
			// the test waits on its task for at most 20 seconds.
			var back = new TaskCompletionSource<NavigationRequest>();
			page.SetNavigationAction(back.SetResult);
			Assert.Equal(new[] { "01", "02" }, page.FinalizedItemList.Select(row => row.Location));

			// Tapping the second row selects location 02. Save then gives the line location 02,
			// its price there and 10 available, which is 02's quantity on hand.
			page.ListItemTappedCommand.Execute(page.FinalizedItemList[1]);
			page.SaveCommand.Execute(null);
			var request = await back.Task.WaitAsync(TimeSpan.FromSeconds(20));
			Assert.Equal(NavigationAction.Back, request.Action);
			Assert.Same(line, request.Data);
			Assert.Equal(("02", 12.75m, 10m), (line.Location, line.ItemPrice, line.QuantityAvailable)); // the list price: C1001's contract has expired
		}
	}
}
