using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tests.Managers;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IxreVio.Tests.Jobs
{
	/// <summary>Jobs 3 (home menu), 4 (customers) and 5 (prospects) from the start, as DESIGN.md's device stand-in runs them.</summary>
	public class AccountsTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture mServer;

		public AccountsTests(ServerFixture server) { mServer = server; }

		/// <summary>The screen printed after the given command (its nth occurrence in the run).</summary>
		private static string _After(string run, string command, int nth = 1) =>
			run.Split("\n> ").Where(screen => screen.StartsWith(command + "\n", StringComparison.Ordinal)).ElementAt(nth - 1);

		[Fact]
		public void HomeMenu_ShowsOnlyTheGroupsAndModesTheUserHolds_AndAFilterFindsNoOtherFunction()
		{
			// The script signs in, opens the home menu, taps 3 for Accounts, then types two
			// filters, each followed by a wait; the first wait's screen is the home menu.
			var run = DeviceRun.Run(mServer.Url, "type 1 mlee\ntype 2 Welcome2\ntype 4 ML\ntap 5\nwait\ntap 3\ntype 4 customer\nwait\ntype 4 order\nwait");
			var menu = _After(run, "wait");
			Assert.Contains("tap: Accounts", menu);
			Assert.Contains("tap: Cylinders", menu);
			Assert.DoesNotContain("tap: Inventory", menu);
			Assert.DoesNotContain("tap: Tasks", menu);
			var accounts = _After(run, "tap 3");
			Assert.Contains("tap: Quick Order", accounts);
			Assert.DoesNotContain("tap: Customers", accounts);
			Assert.DoesNotContain("tap: Prospects", accounts);
			// The second wait follows the "customer" filter; the Accounts screen offers Quick
			// Order but neither Customers nor Prospects, so nothing matches.
			Assert.Contains("list: 0 rows", _After(run, "wait", 2));
			Assert.Contains("0: Quick Order", DeviceRun.Last(run));
		}

		[Fact]
		public void Customers_TheDownloadHoldsTheUsersOwn_ASearchFindingNothingIsTold_ACitySearchListsWhatItFound_AndFoundCustomersShowContractsAndReceivables()
		{
			// _After counts every wait in the whole run, so adding or removing a step with a wait
			// before these asserts shifts each index below.
			var run = DeviceRun.Run(mServer.Url, DeviceRun.LogIn + "\ntap 3\ntap 4\nwait\ntap 6\ntype 3 Zzzz\nwait\nanswer 1\ntype 3 Spring\nwait\nitem 7 0\nwait\ntap 7\nwait\nback\nback\n" +
				"type 3 Riverside\nwait\nitem 7 0\nwait\ntap 3\nwait");
			// The second wait's screen lists the downloaded customers: C1001 and C1002, not C1003.
			var mine = _After(run, "wait", 2);
			Assert.Contains("ACME WELDING SUPPLY | C1001", mine);
			Assert.Contains("BRIGHT DENTAL CLINIC | C1002", mine);
			Assert.DoesNotContain("C1003", mine);
			// The no-match dialog for the Zzzz search is searched for anywhere in the run; answer
			// 1 then dismisses it.
			Assert.Contains("Customer Search: No customers found", run);
			// The fourth wait follows the Spring search, whose three rows include the prospect
			// P2002 with its address.
			Assert.Contains("list: 3 rows", _After(run, "wait", 4));
			Assert.Contains("2: LAKEVIEW HOSPITAL | P2002 | 900 Lakeview Blvd / Springfield", _After(run, "wait", 4));
			// The sixth wait follows tap 7 on the first found row and must hold a contract price
			// line.
			Assert.Contains("Item: LIN GLV-L / Location: 01 | Price: | 10.50 |", _After(run, "wait", 6));
			// C1003, absent from the download, is still found by the Riverside search, and tapping
			// 3 on its detail leads to the receivables page on the last screen.
			Assert.Contains("RIVERSIDE BREWING CO | C1003", _After(run, "wait", 7));
			Assert.Contains("Customer C1003 Detail", _After(run, "wait", 8));
			var receivables = DeviceRun.Last(run);
			Assert.Contains("== AccountsReceivablePage ==", receivables);
			Assert.Contains("Document INV-10088", receivables);
			Assert.Contains("| Invoice | 30 days past due", receivables);
		}

		[Fact]
		public void Prospects_AnEmptyProspectIsRefused_AFilledOneIsAdded_AndAnEditIsListed()
		{
			var run = DeviceRun.Run(mServer.Url, DeviceRun.LogIn + "\ntap 3\ntap 6\nwait\ntap 8\nwait\ntap 20\nanswer 1\n" +
				"type 1 Harbor Marine\ntype 5 Peoria\ntap 14\nwait\ntype 2 sales\nwait\nitem 4 0\nwait\ntap 15\nwait\nitem 4 1\nwait\ntap 20\nanswer 1\nwait\nanswer 1\nwait\n" +
				"item 7 1\nwait\ntap 6\nwait\ntype 1 Harbor Marine Services\ntype 9 Casey Park\ntype 10 3095550199\ntap 20\nanswer 1\nwait\nanswer 1\nwait\ntap 1\nwait");
			Assert.Contains("NORTHSIDE FABRICATION | P2001", _After(run, "wait", 2));
			Assert.Contains("Validation Errors: Missing Required Fields: / Name / Tax code / Workflow definition state", run);
			Assert.Contains("Added Prospect: Prospect was successfully added.", run);
			Assert.Contains("1: HARBOR MARINE | P2003 | Priority | Low | Qualified", _After(run, "wait", 10));
			Assert.Contains("Updated Prospect: Prospect was successfully updated.", run);
			Assert.Contains("1: HARBOR MARINE SERVICES | P2003 | Priority | Low | Qualified", DeviceRun.Last(run));
		}

		[Fact]
		public void QuickOrderCardPayment_AHostedCardSetupThatFailsShowsItsErrorAtOnce()
		{
			// The main plant's card merchant takes new cards on a hosted page (ElementPs).
			var file = TestSupport.EditedServerData(json =>
			{
				// Only the first branch's merchant type is changed, to 2; the edited text goes to
				// the file whose path is passed to the new server with --data.
				var data = JObject.Parse(json);
				data["branches"][0]["Merchant"]["MerchantType"] = 2;
				return data.ToString();
			});
			// A server of its own, disposed when the using block ends, keeps the edited merchant
			// away from the shared fixture the other tests use.
			using (var server = new ServerFixture("--data", file))
			{
				var run = DeviceRun.Run(server.Url, DeviceRun.LogIn + "\ntap 3\ntap 8\nwait\ntype 3 C1001\nwait\nitem 5 0\nwait\nback\nwait\ntap 15\nwait\ntap 7\nwait\ntap 1\n" +
					"scan 012345000035\nwait\ntap 8\nanswer 1\nwait\ntap 17\nanswer 1\nwait\npick 3 3\nanswer 1\nwait\ntap 7\nwait 5");
				// The error dialog must already be on the last screen, printed after the final tap
				// 7 and wait 5.
				Assert.Contains("-- dialog: Transaction Setup Error: ElementPs transaction setup ID was not retrieved due to exception:", DeviceRun.Last(run));
			}
		}
	}

	/// <summary>What the sign-in's configurations bring for the account jobs (ConfigurationManager and the server stand-in).</summary>
	public class AccountsStartTests : SignedInTests
	{
		public AccountsStartTests(ServerFixture server) : base(server) { }

		[Fact]
		public async Task TheFirstSignInBringsTheUsersOwnCustomersAndProspects_ALaterOneKeepsTheChosenSalespeople()
		{
			// The stored authorizations are emptied before the configurations are fetched, the
			// state this test treats as the first sign-in.
			App.LocalSettings.Authorizations = new List<Authorizations>();
			await Configuration.RetrieveConfigurations();
			var customers = Get<ICustomerDataAccess>();
			var salespeople = Get<ISalespersonDataAccess>();
			Assert.True(App.LocalSettings.AreCustomersLoaded);
			// Sorting the codes makes the check independent of the order the data access returns.
			Assert.Equal(new[] { "C1001", "C1002" }, customers.SelectMyCustomers().Select(customer => customer.CustomerCode).OrderBy(code => code));
			Assert.Equal("P2001", Assert.Single(customers.SelectMyProspects()).CustomerCode);
			// After the first fetch exactly one salesperson, number 101, is marked as the
			// application's own.
			Assert.Equal("101", Assert.Single(salespeople.SelectAll(), salesperson => salesperson.ApplicationSalesperson).Number);

			// The user adds Morgan Lee's accounts in the salesperson settings; the next sign-in leaves that choice.
			var chosen = salespeople.SelectAll();
			// The edited salespeople replace the stored ones through DeleteAll and Save; the
			// second fetch must keep both flags set.
			chosen.ForEach(salesperson => salesperson.ApplicationSalesperson = true);
			salespeople.DeleteAll();
			salespeople.Save(chosen);
			await Configuration.RetrieveConfigurations();
			Assert.Equal(2, salespeople.SelectAll().Count(salesperson => salesperson.ApplicationSalesperson));
		}
	}

	/// <summary>The customer's order history summary: each item's sales by year, for its own type and for All.</summary>
	public class OrderHistorySummaryTests
	{
		/// <summary>
		/// Each history has one line dated today, so every sale lands in the current year.
		/// </summary>
		private static OrderHistory _History(ItemType type, decimal sales) =>
			new OrderHistory { ItemType = type, OrderLineHistory = new List<OrderLineHistory> { new OrderLineHistory { InvoiceDate = DateTime.Today, ExtendedActualPrice = sales } } };

		[Fact]
		public void AnItemOfAnotherTypeCountsOnceInAll()
		{
			// A gas sale of 100 and a fee of 10 give 110 under Total for this year, each counted
			// once; TotalSaleYoY is also expected to read 110.
			var summary = new OrderHistorySummaryViewModel(new[] { _History(ItemType.Gas, 100m), _History(ItemType.Fee, 10m) });
			var all = summary.OrderHistoryYearlyDatas[OrderHistorySummaryType.Total][DateTime.Today.Year];
			Assert.Equal((110m, 110m), (all.TotalSale, all.TotalSaleYoY));
		}
	}

	/// <summary>Quick order's search results as the page lists them from the server's answer.</summary>
	public class QuickOrderSearchTests : SignedInTests
	{
		/// <summary>
		/// QuickOrderPageViewModel needs ViewModelHelper from the IoC container, so the constructor
		/// registers it before each test.
		/// </summary>
		public QuickOrderSearchTests(ServerFixture server) : base(server) { MobileCore.IocService.IocServiceProvider.Current.Register<ViewModelHelper>(); }

		[Fact]
		public void ALostCylinderWithNoCustomerFoundByItsTagIsNotListed_AndTheSearchTellsNothingWasFound()
		{
			// With ACM on, the answer matches tag 100007 to a lost cylinder along with one
			// customer and one order.
			StaticConfiguration.Application.IsAcmConfigured = true;
			var customer = new Customer { CustomerId = Guid.NewGuid(), CustomerCode = "C1001", LastName = "Acme Welding Supply" };
			var page = new QuickOrderPageViewModel();
			page.Initialize();
			page.Refresh(new Result<FrontCounterResponse>
			{
				Success = true,
				Value = new FrontCounterResponse
				{
					SearchText = "100007",
					MatchType = FrontCounterMatchType.TagId,
					Cylinder = new Cylinder { Barcode = "100007", Supplier = "AIR", Part = "OX300", CylinderStatus = CylinderStatusType.Lost },
					Customers = new List<Customer> { customer },
					Orders = new List<Order> { new Order { OrderId = Guid.NewGuid(), OrderNumber = 500123, CustomerId = customer.CustomerId, CustomerCode = "C1001", OrderLines = new List<OrderLine>() } }
				}
			});
			// The lost cylinder is not listed, and Refresh shows exactly one DialogMessage with
			// the no-results text.
			Assert.Empty(page.FinalizedItemList);
			Assert.Equal("No customers, orders or cylinders found", Assert.Single(App.Dialogs.Shown.OfType<DialogMessage>()).Message);
		}
	}
}
