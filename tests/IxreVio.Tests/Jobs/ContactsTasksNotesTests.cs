using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tests.Managers;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using Xunit;

namespace IxreVio.Tests.Jobs
{
	/// <summary>Jobs 6 (contacts), 7 (tasks) and 25 (notes, note templates, interactions) from the start, on the device stand-in.</summary>
	public class ContactsTasksNotesTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture mServer;

		public ContactsTasksNotesTests(ServerFixture server) { mServer = server; }

		/// <summary>Each text shows on the screens of the run after the one before it.</summary>
		private static void _InOrder(string run, params string[] texts)
		{
			// Each search starts where the previous text was found, not past its end, so the texts
			// must appear in the given order, and listing the same text twice in a row needs only
			// one occurrence.
			var at = 0;
			foreach (var text in texts)
			{
				at = run.IndexOf(text, at, StringComparison.Ordinal);
				// The message names the first text not found after its predecessor, which points
				// to the failing step.
				Assert.True(at >= 0, "not shown after the previous step: " + text);
			}
		}

		[Fact]
		public void Contacts_ABadEmailGetsTheAppsMessage_AContactIsCreatedAtTheCustomer_EditedAndDeletedFromMyContacts()
		{
			// The script saves a contact with a bad email, then a good one, filters the contact
			// list by "pat", then edits a contact from My Contacts and deletes it.
			var run = DeviceRun.Run(mServer.Url, DeviceRun.LogIn + "\ntap 3\ntap 4\nwait\nitem 7 0\ntap 13\ntap 5\ntype 1 Dana Kim\ntype 4 dana.acme\ntap 6\nanswer 1\n" +
				"type 4 dana@acme.example.com\ntap 6\nwait\ntype 2 pat\nback\nback\ntap 1\ntap 6\nwait\nitem 5 0\ntap 6\ntype 2 Safety officer\ntap 6\nwait\ntap 5\nanswer 1\nwait");
			// The "> type 2 pat" entry ties the filtered list to the screen printed right after
			// that command, not to any earlier contacts screen.
			_InOrder(run, "== ContactEditPage ==", "Create Contact", "Verification Error: Input errors: /  /   - Email invalid",
				"== ContactsPage ==", "0: Dana Kim | No title provided | No phone provided | ", "> type 2 pat\n== ContactsPage ==", "0: Pat Rivera | Purchasing", "== MyContactsPage: My Contacts ==",
				"== ContactDetailsPage ==", "Dana Kim", "Edit Contact", "== ContactDetailsPage ==", "Safety officer", "Delete Contact: Are you sure you want to delete this contact?");
			// The last screen is My Contacts after the delete: the contact already on file at
			// C1001 remains and the created one is gone.
			var myContacts = DeviceRun.Last(run);
			Assert.Contains("== MyContactsPage: My Contacts ==", myContacts);
			Assert.Contains("ACME WELDING SUPPLY - C1001 | Pat Rivera", myContacts);
			Assert.DoesNotContain("Dana Kim", myContacts);
		}

		[Fact]
		public void Tasks_MyTaskIsCompleted_ATaskWithoutATitleIsNotSaved_OneFromATemplateIsCreatedAtTheCustomer()
		{
			// "type 3 " with nothing after it empties the title before the first save of the
			// templated task.
			var run = DeviceRun.Run(mServer.Url, DeviceRun.LogIn + "\ntap 6\ntap 2\nwait\nitem 6 0\npick 2 1\ntype 4 Called Pat; renewal signed.\ntap 4\nwait\n" +
				"tap 1\ntap 7\nwait\nitem 7 0\ntap 15\ntap 6\nitem 4 1\ntype 3 \ntap 6\ntype 3 Quarterly pricing review\ntap 6\nwait\ntap 4\nanswer 1");
			// The "> tap 6" entry ties the "(Name required)" prompt to the save tap that left the
			// edit page open.
			_InOrder(run, "== MyTasksPage: My Tasks ==", "0: FOLLOW UP ON 6/15/2025 | ACME WELDING SUPPLY | C1001 | Follow-up call", "Edit Task",
				"== MyTasksPage: My Tasks ==", "== TaskTemplatePage ==", "1: Quarterly review | Review usage and pricing.", "Add Task",
				"> tap 6\n== TaskEditPage ==", "entry: (Name required)", "== TaskPage ==");
			// The last screen is the task list with the All filter, showing the completed task
			// with its typed text.
			var tasks = DeviceRun.Last(run);
			Assert.Contains("Filter: All", tasks);
			Assert.Contains("Follow-up call | Completed | Called Pat; renewal signed.", tasks);
			// The templated task's date is today, printed as M/d/yyyy in the invariant culture.
			Assert.Contains("Quarterly pricing review | " + DateTime.Today.ToString("M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture) + " | Review usage and pricing.", tasks);
		}

		[Fact]
		public void NotesAndInteractions_ANoteWithoutACategoryGetsTheAppsMessage_ANoteFromATemplateAndARecordedCallShowBack()
		{
			// The note saved with tap 5 after the first toggle 3 draws the category message;
			// toggling 3 again before typing and the later tap 4 lets it save.
			var run = DeviceRun.Run(mServer.Url, DeviceRun.LogIn + "\ntap 3\ntap 4\nwait\nitem 7 0\ntap 14\ntap 5\nitem 4 1\ntoggle 3\ntap 5\nanswer 1\ntoggle 3\n" +
				"type 2 Visited the site and met with Pat about bulk argon.\ntap 4\nwait\nback\ntap 16\ntap 6\nitem 4 0\ntype 7 Argon renewal\ntype 8 Pat agreed to renew.\n" +
				"tap 10\nanswer 1\nwait\nanswer 1\ntap 8\nwait\nitem 4 0");
			_InOrder(run, "== NoteTemplatePage ==", "1: Site visit | Visited the site and met with", "Add Note", "Note Entry Error: You must choose at least one category",
				"== NotePage ==", "0: Site visit | Visited the site and met with Pat about bulk argon.", "== RecordCustomerInteractionPage ==", "Pat Rivera",
				"Save Interaction: Interaction successfully saved", "== InteractionHistoryPage ==", "0: Phone call | ", " | Argon renewal");
			// The last screen is the inquiry opened from the first history row, showing the
			// contact, title and outcome in that order.
			var interaction = DeviceRun.Last(run);
			Assert.Contains("== InteractionInquiryPage ==", interaction);
			_InOrder(interaction, "Pat Rivera", "Argon renewal", "Pat agreed to renew.");
		}
	}

	/// <summary>The rules under jobs 7 and 25 that the screens rest on, through AccountsManager and the server stand-in.</summary>
	public class ContactsTasksNotesRulesTests : SignedInTests
	{
		/// <summary>
		/// The fixed id of customer C1001 in the server's data, used to select it on the device and
		/// to fetch it from the server.
		/// </summary>
		private static readonly Guid mC1001 = new Guid("10000000-0000-0000-0000-000000000001");

		public ContactsTasksNotesRulesTests(ServerFixture server) : base(server) { }

		private IAccountsManager Accounts => Get<IAccountsManager>();

		[Fact]
		public async Task ARecordedInteractionComesBackWithTheFullCustomer_ARefusedFetchClearsTheHistoryFlag_AndAnUnknownCustomerIsRefused()
		{
			// The download puts C1001 on the device; HandleCustomerForNavigation makes it
			// CurrentCustomer.Instance, whose contacts supply the one the interaction names.
			await Accounts.DownloadCustomersForSalespersons(new List<string> { "101" });
			Accounts.HandleCustomerForNavigation(Get<ICustomerDataAccess>().Select(mC1001));
			var pat = CurrentCustomer.Instance.Contacts.First(contact => contact.Contact == "Pat Rivera");
			var recorded = await Accounts.RecordCustomerInteraction(new CustomerInteractionRequest { CustomerId = mC1001, CustomerContact = pat,
				InteractionDate = DateTime.Now, InteractionType = InteractionType.Email, OutcomeTitle = "Price list sent" });
			// Both the call and the server's answer must succeed; on failure the assert shows the
			// call's message.
			Assert.True(recorded.Success && recorded.Value.IsSuccess, recorded.Message);

			// The customer page flags the history as refreshing before the fetch (CustomerDetailPageViewModel._InteractionHistory).
			CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshCustomerInteractionHistory] = true;
			// A successful fetch puts the new interaction first in SalesPipelineAccountHistory and
			// clears the refreshing flag.
			Assert.True((await Accounts.RetrieveFullCustomers(new List<Guid> { mC1001 })).Success);
			Assert.Equal("Price list sent", CurrentCustomer.Instance.SalesPipelineAccountHistory.First().NoteTitle);
			Assert.False(CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshCustomerInteractionHistory]);

			CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshCustomerInteractionHistory] = true;
			// With a token the server refuses, the fetch fails with AuthorizationFailure, and the
			// flag is still cleared.
			App.LocalSettings.AuthorizationToken = "expired.token.value";
			var refused = await Accounts.RetrieveFullCustomers(new List<Guid> { mC1001 });
			Assert.Equal((false, ErrorCode.AuthorizationFailure), (refused.Success, refused.ErrorCode));
			Assert.False(CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshCustomerInteractionHistory]);

			// Signing in again replaces the bad token before the last call.
			await App.SignIn(Server.Url);
			var unknown = await Accounts.RecordCustomerInteraction(new CustomerInteractionRequest { CustomerId = Guid.NewGuid(), CustomerContact = pat, OutcomeTitle = "Lost" });
			// Value may be null on a refusal, so ?? counts that as not successful; the message
			// must be "Customer not on file."
			Assert.Equal((false, "Customer not on file."), (unknown.Value?.IsSuccess ?? false, unknown.Message));
		}

		[Fact]
		public async Task AnEditedTaskIsCompletedOnFile_AndATaskNoLongerOnFileIsRefused()
		{
			await Accounts.DownloadCustomersForSalespersons(new List<string> { "101" });
			var customer = Get<ICustomerDataAccess>().Select(mC1001);
			var task = customer.Tasks.Single(t => t.Title == "Follow-up call");
			// The task is changed on the device copy only; UpdateTask sends it, and the answer
			// must carry the new state and text with CreatedBy still "JS".
			task.TaskStateType = TaskStateTypes.Complete;
			task.Text = "Renewal signed.";
			var updated = await Accounts.UpdateTask(task);
			Assert.True(updated.Success, updated.Message);
			Assert.Equal((TaskStateTypes.Complete, "Renewal signed.", "JS"), (updated.Value[0].TaskStateType, updated.Value[0].Text, updated.Value[0].CreatedBy));

			Accounts.HandleCustomerForNavigation(customer);
			// RetrieveTasks refills customer.Tasks, and the completed task is no longer among
			// them.
			await Accounts.RetrieveTasks(customer);
			Assert.DoesNotContain(customer.Tasks, open => open.NoteId == task.NoteId);

			// A NoteId the server has never seen is refused with "Task not on file."
			task.NoteId = Guid.NewGuid();
			var gone = await Accounts.UpdateTask(task);
			Assert.Equal((false, "Task not on file."), (gone.Success, gone.Message));

			// The completed task, kept on the device as the edit page keeps it, reopened there (Open picked): open on file again.
			var ioc = (MobileCore.IocService.SimpleIoc.MobileCoreSimpleIoc)MobileCore.IocService.IocServiceProvider.Current;
			// The edit page needs ViewModelHelper and a thread coordinator; the registered
			// coordinator is swapped for CylinderScanPageRulesTests.Inline.
			ioc.Register<Tims.ViewModels.ViewModelHelper>();
			ioc.Unregister<MobileCore.Interfaces.ThreadCoordinator.IThreadCoordinator>();
			ioc.Register<MobileCore.Interfaces.ThreadCoordinator.IThreadCoordinator>(() => new CylinderScanPageRulesTests.Inline());
			// The completed task is put back on C1001 and saved locally, so the edit page starts
			// from it as the device stores it.
			customer.Tasks.Add(updated.Value[0]);
			Get<ICustomerDataAccess>().Save(customer);
			var page = new Tims.ViewModels.TaskEditPageViewModel();
			page.Initialize(updated.Value[0]);
			var back = new TaskCompletionSource<NavigationRequest>();
			// The page hands its navigation request to the action set here; awaiting that request,
			// for at most 20 seconds, waits for the save to finish.
			page.SetNavigationAction(back.SetResult);
			page.SelectedState = "Open";
			page.SaveCommand.Execute(null);
			await back.Task.WaitAsync(TimeSpan.FromSeconds(20));
			await Accounts.RetrieveTasks(customer);
			// The reopened task's NoteId is back among the customer's tasks after the fetch.
			Assert.Contains(customer.Tasks, open => open.NoteId == updated.Value[0].NoteId);
		}
	}
}
