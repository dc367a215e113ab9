/*
 * Declares the customer-side operations the app calls. Most members are asynchronous and wrap
 * their payload in Result or Result<T>. A few are synchronous checks or calculations on a Customer
 * the caller already holds. Notes and tasks share the Note type, and every create, update and
 * retrieve call for them returns a List<Note> rather than the single item sent. The interface
 * itself fixes no order of calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Managers.Contracts
{
	/// <summary>
	/// Customers, prospects, contacts, notes, tasks and the customer detail tabs: server calls
	/// kept in step with the local store.
	/// </summary>
	public interface IAccountsManager
	{
		/// <summary>
		/// This is one of three synchronous ways to total a customer's cylinder balance as an int:
		/// by cylinder group here, by supplier and part in CalculateCylinderBalanceByMajorMin, or
		/// by supplier alone.
		/// </summary>
		int CalculateCylinderBalanceByGroup(Customer customer, string cylinderGroup);

		int CalculateCylinderBalanceByMajorMin(Customer customer, string supplier, string part);

		int CalculateCylinderBalanceBySupplier(Customer customer, string supplier);

		void ClearLastRefreshTime(Customer customer, RefreshType refreshType);

		/// <summary>
		/// Takes one callback for acceptance and one for decline as well as returning a bool, so a
		/// caller has to supply both follow-ups up front.
		/// </summary>
		bool ContinuationWarningDisplayed(Customer customer, Action acceptAction, Action declineAction);

		Task<Result<List<CustomerContact>>> CreateContact(CustomerContact customerContact);

		Task<Result<List<Note>>> CreateNote(Note note);

		Task<Result<Customer>> CreateProspect(CustomerRequest createCustomerRequest);

		Task<Result<List<Note>>> CreateTask(Note task);

		Task<Result<BooleanResponse>> DeleteContact(IdentityRequest contactId);

		/// <summary>
		/// Both download calls return a plain Result with no payload, so callers learn only success
		/// or failure from the return value.
		/// </summary>
		Task<Result> DownloadCustomersForApplicationSalespersons();

		Task<Result> DownloadCustomersForSalespersons(List<string> salesPersons);

		Task ExecuteInitialCustomerDownload();

		void HandleCustomerForNavigation(Customer customer);

		bool IsCustomerSuspendedHandlingNoWarning(Customer customer);

		bool IsCustomerSuspendedHandlingStop(Customer customer);

		Task<Result<PriceResponse>> PriceContract(PriceRequest request, Guid contractId, Guid customerId);

		Task<Result<BooleanResponse>> RecordCustomerInteraction(CustomerInteractionRequest request);

		string ResolveArDocumentCustomerCode(Customer customer);

		Task<Result<List<CustomerAutoPay>>> RetrieveAutoPays(Customer customer);

		/// <summary>
		/// Returns a bare Task, so nothing comes back to the caller through the return value.
		/// </summary>
		Task RetrieveCustomerArDocuments(CustomerArDocumentRequest customerArDocumentRequest);

		Task<Result<CustomerContracts>> RetrieveCustomerContracts(Customer customer);

		Location RetrieveCustomersDefaultLocation(Customer customer);

		Task<Result<List<CylinderBalanceSummary>>> RetrieveCylinderSummaries(Guid customerId);

		Task<Result> RetrieveFullCustomers(List<Guid> customerIds);

		/// <summary>
		/// Because the ids are params, callers may pass one id, several, an array, or none at all.
		/// </summary>
		Task<Result> RetrieveFullProspects(params Guid[] customerIds);

		Task<Result<List<Note>>> RetrieveNotes(Customer customer);

		Task<Result<List<Note>>> RetrieveTasks(Customer customer);

		Task<Result<List<Customer>>> RetrieveWarehouseCustomer(Guid customerId);

		Task<Result<List<Customer>>> SearchCustomers(string customerCode, string searchText, CustomerSearchType customerSearchType);

		/// <summary>
		/// There are two overloads: this one looks prospects up by id, and the next one by query
		/// text and search type.
		/// </summary>
		Task<Result<List<Customer>>> SearchTimsProspects(params Guid[] customerIds);

		Task<Result<List<Customer>>> SearchTimsProspects(string searchQuery, CustomerSearchType customerSearchType);

		Task<Result<List<CustomerContact>>> UpdateContact(CustomerContact customerContact);

		Task<Result<List<Note>>> UpdateNote(Note note);

		Task<Result<Customer>> UpdateProspect(CustomerRequest updateCustomerRequest);

		Task<Result<List<Note>>> UpdateTask(Note task);
	}
}
