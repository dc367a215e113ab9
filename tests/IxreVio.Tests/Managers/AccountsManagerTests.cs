/*
 * Drives AccountsManager against the test server that SignedInTests signs in to, checking both
 * what each call returns and what it leaves in the local SQLite tables. Each test seeds or
 * downloads customers through ICustomerDataAccess, calls one or more manager methods, then reads
 * the stored rows back, so the asserts cover RefreshTypes flags, IsMyCustomer marks and cached
 * contracts as well as results. The contract test points the mobile endpoint at an HttpStub
 * partway through and calls DestroyAdapter, so the calls after it reach the stub instead of the
 * signed-in server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.Models;
using Newtonsoft.Json;
using Xunit;
using AcknowledgeType = IxreVio.MobileCore.Core.AcknowledgeType;

namespace IxreVio.Tests.Managers
{
	/// <summary>Customers, prospects, contacts, notes and tasks (jobs 4 to 7 and 25) through AccountsManager and the server stand-in.</summary>
	public class AccountsManagerTests : SignedInTests
	{
		/// <summary>
		/// The ids C1002 and C1003 carry once downloaded; Customers.Select(mC1002) after a download
		/// finds the row only because these match the server's ids.
		/// </summary>
		private static readonly Guid mC1002 = new Guid("10000000-0000-0000-0000-000000000002"), mC1003 = new Guid("10000000-0000-0000-0000-000000000003");

		public AccountsManagerTests(ServerFixture server) : base(server) { }

		private IAccountsManager Accounts => Get<IAccountsManager>();

		private ICustomerDataAccess Customers => Get<ICustomerDataAccess>();

		/// <summary>
		/// A customer known only from a search: a fresh id and IsMyCustomer left at its default, so
		/// the download test can show such rows are kept even though no chosen salesperson owns
		/// them.
		/// </summary>
		private static Customer _Searched(string code) => new Customer { CustomerId = Guid.NewGuid(), CustomerCode = code, LastName = "Walk-in " + code };

		[Fact]
		public async Task TheCustomerDownloadForTheChosenSalespeopleMarksThemMine_KeepsSearchedOnes_AndDropsOnesNoLongerMine()
		{
			// The salespeople as the salesperson settings leave them: jsmith's number (101) chosen.
			Get<ISalespersonDataAccess>().Save(new List<Salesperson> { new Salesperson { Number = "101", Name = "Jordan Smith", Username = "jsmith", ApplicationSalesperson = true }, new Salesperson { Number = "102", Name = "Morgan Lee", Username = "mlee" } });
			// C7777 is a searched walk-in that must survive the download, while C1003 is stored as
			// mine but is not among salesperson 101's customers on the server.
			Customers.Save(new List<Customer> { _Searched("C7777"), new Customer { CustomerId = mC1003, CustomerCode = "C1003", LastName = "Riverside Brewing Co", IsMyCustomer = true } });
			// Cleared here, so the assert after the download shows that the download itself sets
			// it back to true.
			App.LocalSettings.AreCustomersLoaded = false;

			var download = await Accounts.DownloadCustomersForApplicationSalespersons();
			Assert.True(download.Success, download.Message);
			Assert.True(App.LocalSettings.AreCustomersLoaded);
			// Only the server's customers for salesperson 101 come back as mine; C1003, stored as
			// mine beforehand, is gone from the table entirely, while C7777 stays and prospect
			// P2001 is stored without the mine mark.
			Assert.Equal(new[] { "C1001", "C1002" }, Customers.SelectMyCustomers().Select(customer => customer.CustomerCode).OrderBy(code => code));
			Assert.Equal(new[] { "C1001", "C1002", "C7777", "P2001" }, Customers.SelectAll().Select(customer => customer.CustomerCode).OrderBy(code => code));
		}

		[Fact]
		public async Task ASearchFindsByCode_NoMatchIsNotOnFile_AndAFailureIsAnEmptyList()
		{
			// The code goes in as search text under the BillToName search type, and C1002 comes
			// back as the one match.
			var found = await Accounts.SearchCustomers("C1002", null, CustomerSearchType.BillToName);
			Assert.Equal("Bright Dental Clinic", Assert.Single(found.Value).LastName);

			// A search with no match is still a success; the empty result is marked NotOnFile
			// rather than failing.
			var none = await Accounts.SearchCustomers("C9999", null, CustomerSearchType.BillToName);
			Assert.Equal((true, ValidationFailureType.NotOnFile), (none.Success, none.ValidationFailureType));
			Assert.Empty(none.Value);

			// A token the server rejects makes the search fail with AuthorizationFailure, yet
			// Value is still an empty list, so callers can enumerate it without a null check.
			App.LocalSettings.AuthorizationToken = "expired.token.value";
			var refused = await Accounts.SearchCustomers("C1002", null, CustomerSearchType.BillToName);
			Assert.Equal((false, ErrorCode.AuthorizationFailure), (refused.Success, refused.ErrorCode));
			Assert.Empty(refused.Value);
		}

		[Fact]
		public async Task AnOpenedCustomerGetsItsTasksWithoutCompletedOnes_AndItsNotesShownAsTheirCategoriesSay()
		{
			// Salesperson 101's download puts C1002 on file so it can be selected and opened.
			await Accounts.DownloadCustomersForSalespersons(new List<string> { "101" });
			var customer = Customers.Select(mC1002);
			Accounts.HandleCustomerForNavigation(customer);

			// C1002's only task on file is complete.
			var tasks = await Accounts.RetrieveTasks(customer);
			Assert.True(tasks.Success, tasks.Message);
			// Completed tasks are filtered out, which leaves nothing here; an empty list still
			// counts as success.
			Assert.Empty(customer.Tasks);

			var created = await Accounts.CreateTask(new Note { CustomerId = mC1002, Title = "Check the bulk tank", Text = "Before Friday", DueDate = DateTime.Today.AddDays(3), Categories = new List<NoteCategory>() });
			Assert.True(created.Success, created.Message);
			await Accounts.RetrieveTasks(customer);
			// Read back through Customers, so this shows RetrieveTasks stored the new task on the
			// saved row and cleared that row's tasks refresh flag.
			Assert.Equal("Check the bulk tank", Assert.Single(Customers.Select(mC1002).Tasks).Title);
			Assert.False(Customers.Select(mC1002).RefreshTypes[RefreshType.RefreshTypeTasks]);

			// Only the DEL category is marked shown on mobile and neither asks for printing; the
			// returned note is shown on mobile but not printed on receipts.
			var note = await Accounts.CreateNote(new Note { CustomerId = mC1002, Title = "Gate code", Text = "4411",
				Categories = new List<NoteCategory> { new NoteCategory { Code = "DEL", IsShownOnMobileApplication = true }, new NoteCategory { Code = "SAL" } } });
			Assert.True(note.Success, note.Message);
			Assert.Equal((true, false), (note.Value[0].ShowOnMobileApplication, note.Value[0].PrintOnMobileReceipt));
			var notes = await Accounts.RetrieveNotes(customer);
			Assert.Contains(Customers.Select(mC1002).Notes, stored => stored.Title == "Gate code" && stored.ShowOnMobileApplication);
			// Stored notes equal the returned count, so the note created above is not stored a
			// second time by RetrieveNotes.
			Assert.Equal(notes.Value.Count, Customers.Select(mC1002).Notes.Count);
		}

		[Fact]
		public async Task AContactIsCreatedEditedAndDeleted_AndOneNotOnFileIsRefused()
		{
			// The server assigns DefaultCustContactId, which the later update and delete calls key
			// on.
			var created = await Accounts.CreateContact(new CustomerContact { CustomerId = mC1003, Contact = "Sam Ortiz", Title = "Buyer", IsNewContact = true });
			Assert.True(created.Success, created.Message);
			var contact = Assert.Single(created.Value);
			Assert.NotEqual(Guid.Empty, contact.DefaultCustContactId);

			contact.Title = "Head buyer";
			Assert.True((await Accounts.UpdateContact(contact)).Success);
			// The edit is checked through a fresh search, so it reflects the server's copy rather
			// than the local object.
			var onFile = Assert.Single((await Accounts.SearchCustomers("C1003", null, CustomerSearchType.BillToName)).Value).Contacts;
			Assert.Equal("Head buyer", onFile.Single(c => c.DefaultCustContactId == contact.DefaultCustContactId).Title);

			// Without a Contact name the server refuses, and the result carries
			// ApiValidationFailure with the server's message.
			var unnamed = await Accounts.CreateContact(new CustomerContact { CustomerId = mC1003, Title = "Driver" });
			Assert.Equal((false, ErrorCode.ApiValidationFailure, "A contact name is required."), (unnamed.Success, unnamed.ErrorCode, unnamed.Message));

			var deleted = await Accounts.DeleteContact(new IdentityRequest { Id = contact.DefaultCustContactId });
			Assert.True(deleted.Success && deleted.Value.IsSuccess, deleted.Message);
			// Once deleted, the same contact can no longer be updated; the server's not-on-file
			// message is passed through.
			var again = await Accounts.UpdateContact(contact);
			Assert.Equal((false, "Contact not on file."), (again.Success, again.Message));
		}

		[Fact]
		public async Task AContractPricedKeepsAndSendsTheReturnedListPrice_AndContractsReturnedEmptyEndTheRefresh()
		{
			var c1001 = new Guid("10000000-0000-0000-0000-000000000001");
			var customer = new Customer { CustomerId = c1001, CustomerCode = "C1001", LastName = "Acme Welding Supply" };
			Customers.Save(customer);
			await Accounts.RetrieveCustomerContracts(customer);
			var contracts = Get<ICustomerContractsDataAccess>();
			var stored = contracts.Select(c1001);
			var oxygen = stored.PriceContracts.Single(contract => contract.Part == "OX300");
			// With ListPrice cleared in storage, the 45 asserted later can only come from
			// PriceContract writing back the price the server returned.
			oxygen.ListPrice = null;
			contracts.Delete(c1001);
			contracts.Save(stored);
			var sent = new List<ContractPriceUpdatedMessage>();
			// Collects every ContractPriceUpdatedMessage sent while pricing; the assert expects
			// exactly one, carrying the same 45.
			Get<IMessengerService>().Register<ContractPriceUpdatedMessage>(this, sent.Add);

			var priced = await Accounts.PriceContract(new PriceRequest { CustomerId = c1001, Criterias = new List<PriceCriteria> { new PriceCriteria { Location = "01", Supplier = "AIR", Part = "OX300", Quantity = 1 } } }, oxygen.PriceContractId, c1001);
			Assert.True(priced.Success, priced.Message);
			Assert.Equal(45m, contracts.Select(c1001).PriceContracts.Single(contract => contract.Part == "OX300").ListPrice);
			Assert.Equal(45m, Assert.Single(sent).ListPrice);

			// A success acknowledgement with a null Value: the contracts refresh treats it as no
			// contracts, deleting the stored record and clearing the customer's refresh flag.
			using (var empty = new HttpStub { Answer = (path, body) => (200, JsonConvert.SerializeObject(new { AcknowledgeType = AcknowledgeType.Success, Value = (object)null })) })
			{
				App.LocalSettings.MobileEndpoint = empty.Url;
				// Drops the service client built for the old endpoint so the next call is sent to
				// the stub's address.
				Get<IMobileServiceFactory>().DestroyAdapter();
				// Set on the in-memory customer and read back from the stored row afterwards,
				// showing the refresh clears it in storage.
				customer.RefreshTypes[RefreshType.RetrieveCustomerContracts] = true;
				Assert.True((await Accounts.RetrieveCustomerContracts(customer)).Success);
			}
			Assert.Null(contracts.Select(c1001));
			Assert.False(Customers.Select(c1001).RefreshTypes[RefreshType.RetrieveCustomerContracts]);
		}

		[Fact]
		public async Task AFullProspectRefreshRefreshesTheNamedProspect_AndLeavesOtherStoredCustomersAlone()
		{
			var p2002 = new Guid("10000000-0000-0000-0000-000000000005");
			var customer = new Customer { CustomerId = mC1002, CustomerCode = "C1002", LastName = "Bright Dental Clinic" };
			var prospect = new Customer { CustomerId = p2002, CustomerCode = "P2002", LastName = "Lakeview Hospital", IsProspect = true };
			// Both rows start flagged; only the prospect named by id gets its flag cleared, so the
			// refresh must not reset flags on other stored customers.
			customer.RefreshTypes[RefreshType.Prospect] = prospect.RefreshTypes[RefreshType.Prospect] = true;
			Customers.Save(new List<Customer> { customer, prospect });

			var refreshed = await Accounts.RetrieveFullProspects(p2002);
			Assert.True(refreshed.Success, refreshed.Message);
			Assert.False(Customers.Select(p2002).RefreshTypes[RefreshType.Prospect]);
			Assert.True(Customers.Select(mC1002).RefreshTypes[RefreshType.Prospect]);
		}

		[Fact]
		public async Task AProspectIsCreatedAsLookedUp_AndAnUpdateKeepsWhatTheDeviceHolds()
		{
			// Looking up tax codes by text yields TX1, the code the prospect request uses.
			Assert.Equal("TX1", Assert.Single((await Get<IReferenceDataManager>().RetrieveTaxCodes(new TaxCodeRequest { SearchText = "sales tax" })).Value).Code);
			var request = new CustomerRequest { LastName = "Harbor Marine", Salesperson = "101", TaxCode = "TX1", IsProspect = true, WorkflowState = "New lead", City = "Peoria" };
			var created = await Accounts.CreateProspect(request);
			Assert.True(created.Success, created.Message);
			var prospect = created.Value;
			// The created prospect comes back already marked as looked up, with no notes refresh
			// pending.
			Assert.True(prospect.HasProspectLookupOccurred && prospect.IsProspect);
			Assert.False(prospect.RefreshTypes[RefreshType.RefreshTypeNotes]);

			// Contacts added only on the device; the update's result still holds Lee Park beside
			// the server's new name.
			prospect.Contacts = new List<CustomerContact> { new CustomerContact { Contact = "Lee Park" } };
			Customers.Save(prospect);
			request.CustomerCode = prospect.CustomerCode;
			request.LastName = "Harbor Marine Services";
			var updated = await Accounts.UpdateProspect(request);
			Assert.True(updated.Success, updated.Message);
			Assert.Equal(("Harbor Marine Services", "Lee Park", true), (updated.Value.LastName, updated.Value.Contacts.Single().Contact, updated.Value.HasProspectLookupOccurred));

			// A salesperson number the server does not know makes the update fail with the
			// server's message.
			request.Salesperson = "999";
			var refused = await Accounts.UpdateProspect(request);
			Assert.Equal((false, "Salesperson 999 not on file."), (refused.Success, refused.Message));
		}
	}
}
