/*
 * Declares the asynchronous account operations for customers, prospects, contacts, notes, tasks,
 * receivables, contracts, autopay and cylinder balances. The aliases bind each short name to
 * either a Tims model or a MobileCore model, and some calls cross from one to the other:
 * RetrieveAccountAutoPay sends a MobileCore AutoPayRequest and gets a Tims CustomerAutoPayResponse
 * back. Every method except DownloadCustomers wraps its payload in the MobileCore Result type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using Customer = IxreVio.Tims.Models.Customer;
using CustomerRequest = IxreVio.Tims.Models.CustomerRequest;
using CustomersListRequest = IxreVio.Tims.Models.CustomersListRequest;
using CustomersProspectsResults = IxreVio.Tims.Models.CustomersProspectsResults;
using CustomerArDocumentRequest = IxreVio.Tims.Models.CustomerArDocumentRequest;
using BooleanResponse = IxreVio.Tims.Models.BooleanResponse;
using CustomerAccountsReceivableDocumentResponse = IxreVio.Tims.Models.CustomerAccountsReceivableDocumentResponse;
using CustomerContracts = IxreVio.Tims.Models.CustomerContracts;
using CustomerContractsRequest = IxreVio.Tims.Models.CustomerContractsRequest;
using CustomerCylinderRequest = IxreVio.Tims.Models.CylinderResponse;
using CustomerInteractionRequest = IxreVio.Tims.Models.CustomerInteractionRequest;
using ProspectsListRequest = IxreVio.Tims.Models.ProspectsListRequest;
using ProspectsListResponse = IxreVio.Tims.Models.ProspectsListResponse;
using CylinderBalanceRequest = IxreVio.Tims.Models.CylinderBalanceRequest;
using CylinderBalanceSummary = IxreVio.Tims.Models.CylinderBalanceSummary;
using MobileCustomerContact = IxreVio.MobileCore.Models.CustomerContact;
using MobileNote = IxreVio.MobileCore.Models.Note;
using MobileAutoPay = IxreVio.MobileCore.Models.AutoPayRequest;
using TimsCustomerAutoPayResponse = IxreVio.Tims.Models.CustomerAutoPayResponse;
using CustomerNoteRequest = IxreVio.Tims.Models.CustomerNoteRequest;
using CustomerTaskRequest = IxreVio.Tims.Models.CustomerTaskRequest;
using CreateTaskRequest = IxreVio.Tims.Models.CreateTaskRequest;
using IdentityRequest = IxreVio.Tims.Models.IdentityRequest;

namespace IxreVio.Tims.ServiceProxies.Contracts
{
    public interface IAccountsServiceProxy
    {
        /// <summary>
        /// CreateContact and UpdateContact take one contact but return a list of contacts, while
        /// DeleteContact takes an IdentityRequest instead of a contact.
        /// </summary>
        Task<Result<List<MobileCustomerContact>>> CreateContact(MobileCustomerContact request);
        /// <summary>
        /// Notes and tasks share the MobileCore Note model. All six note and task methods yield
        /// List&lt;MobileNote&gt;, and UpdateTask takes a MobileNote rather than a task request.
        /// </summary>
        Task<Result<List<MobileNote>>> CreateNote(MobileNote request);
        Task<Result<Customer>> CreateProspect(CustomerRequest createCustomerRequest);
        Task<Result<List<MobileNote>>> CreateTask(CreateTaskRequest request);
        Task<Result<BooleanResponse>> DeleteContact(IdentityRequest request);
        /// <summary>
        /// Returns the results object directly, so its signature has no Result-level failure path.
        /// </summary>
        Task<CustomersProspectsResults> DownloadCustomers(CustomersListRequest request);
        Task<Result<BooleanResponse>> RecordCustomerInteraction(CustomerInteractionRequest request);
        Task<Result<TimsCustomerAutoPayResponse>> RetrieveAccountAutoPay(MobileAutoPay request);
        Task<Result<CustomerAccountsReceivableDocumentResponse>> RetrieveCustomerArDocuments(CustomerArDocumentRequest request);
        Task<Result<CustomerContracts>> RetrieveCustomerContracts(CustomerContractsRequest request);
        /// <summary>
        /// Keyed by a bare customer Guid, whereas the summaries call below takes a
        /// CylinderBalanceRequest.
        /// </summary>
        Task<Result<CustomerCylinderRequest>> RetrieveCustomerCylinders(Guid customerId);
        Task<Result<List<CylinderBalanceSummary>>> RetrieveCustomerCylindersummaries(CylinderBalanceRequest request);
        /// <summary>
        /// Takes many customer Guids and returns one list, a batch counterpart to the search by
        /// Customer model.
        /// </summary>
        Task<Result<List<Customer>>> RetrieveFullCustomers(List<Guid> customerIds);
        Task<Result<List<MobileNote>>> RetrieveNotes(CustomerNoteRequest request);
        Task<Result<List<MobileNote>>> RetrieveTasks(CustomerTaskRequest request);
        Task<Result<List<Customer>>> SearchCustomers(Customer customer);
        Task<Result<ProspectsListResponse>> SearchTimsProspects(ProspectsListRequest prospectsRequest);
        Task<Result<List<MobileCustomerContact>>> UpdateContact(MobileCustomerContact request);
        Task<Result<List<MobileNote>>> UpdateNote(MobileNote request);
        Task<Result<Customer>> UpdateProspect(CustomerRequest updateCustomerRequest);
        Task<Result<List<MobileNote>>> UpdateTask(MobileNote request);
    }
}
