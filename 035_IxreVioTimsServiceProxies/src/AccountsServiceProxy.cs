/*
 * Exposes account-related service calls as async methods that each return a Result, or a combined
 * customers-and-prospects result. Most public methods pass a private worker in a lambda to
 * ApiInvoker.ExecuteApiAction, together with HandleApiException typed to the same payload and a
 * failure message. Each worker awaits CreateResult over the matching TimsMobileService call. The
 * customer download runs the prospect download alongside it when the sales pipeline system is
 * enabled, and merges both outcomes into one CustomersProspectsResults.
 */
#region Using directives

using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

#endregion

namespace IxreVio.Tims.ServiceProxies
{
    public partial class AccountsServiceProxy : BaseServiceProxy, IAccountsServiceProxy
    {
        #region Public Methods

        /// <summary>
        /// The call is wrapped in a lambda so ApiInvoker decides when _CreateContact starts, rather
        /// than receiving a task that is already running. The generic argument of
        /// HandleApiException must match the Result payload type, here List&lt;CustomerContact&gt;.
        /// </summary>
        public async Task<Result<List<CustomerContact>>> CreateContact(CustomerContact request)
        {
            return await ApiInvoker.ExecuteApiAction(() => _CreateContact(request), HandleApiException<List<CustomerContact>>,
                failureMessage: "Create contact failed").ConfigureAwait(false);
        }

        public async Task<Result<List<Note>>> CreateNote(Note request)
        {
            return await ApiInvoker.ExecuteApiAction(() => _CreateNote(request), HandleApiException<List<Note>>,
                failureMessage: "Create note failed").ConfigureAwait(false);
        }

        public async Task<Result<Customer>> CreateProspect(CustomerRequest createCustomerRequest)
        {
            return await ApiInvoker.ExecuteApiAction(() => _CreateProspect(createCustomerRequest), HandleApiException<Customer>,
                failureMessage: "Failed to create prospect").ConfigureAwait(false);
        }

        public async Task<Result<List<Note>>> CreateTask(CreateTaskRequest task)
        {
            return await ApiInvoker.ExecuteApiAction(() => _CreateTask(task), HandleApiException<List<Note>>,
                failureMessage: "Create task failed").ConfigureAwait(false);
        }

        /// <summary>
        /// Same wrapper pattern as the create methods, but the payload is a BooleanResponse rather
        /// than a list.
        /// </summary>
        public async Task<Result<BooleanResponse>> DeleteContact(IdentityRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => _DeleteContact(request), HandleApiException<BooleanResponse>,
                failureMessage: "Delete contact failed").ConfigureAwait(false);
        }

        /// <summary>
        /// Not wrapped in ApiInvoker here, because _DownLoadCustomersProspects wraps each of its
        /// downloads separately and returns a combined object instead of a single Result.
        /// </summary>
        public async Task<CustomersProspectsResults> DownloadCustomers(CustomersListRequest request)
        {
            return await _DownLoadCustomersProspects(request).ConfigureAwait(false);
        }

        public async Task<Result<BooleanResponse>> RecordCustomerInteraction(CustomerInteractionRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => _RecordCustomerInteraction(request), HandleApiException<BooleanResponse>,
                failureMessage: "Record customer interaction failed").ConfigureAwait(false);
        }

        public async Task<Result<CustomerAutoPayResponse>> RetrieveAccountAutoPay(AutoPayRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => _RetrieveAccountAutoPay(request), HandleApiException<CustomerAutoPayResponse>,
                failureMessage: "Retrieve autopay failed").ConfigureAwait(false);
        }

        public async Task<Result<CustomerAccountsReceivableDocumentResponse>> RetrieveCustomerArDocuments(CustomerArDocumentRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => _RetrieveCustomerArDocuments(request), HandleApiException<CustomerAccountsReceivableDocumentResponse>,
                failureMessage: "A/R data failed to download").ConfigureAwait(false);
        }

        public async Task<Result<CustomerContracts>> RetrieveCustomerContracts(CustomerContractsRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => _RetrieveCustomerContracts(request), HandleApiException<CustomerContracts>,
                failureMessage: "Get customer contracts failed").ConfigureAwait(false);
        }

        /// <summary>
        /// This method takes a bare customer Guid rather than a request object. Every other
        /// retrieve method takes a request object.
        /// </summary>
        public async Task<Result<CylinderResponse>> RetrieveCustomerCylinders(Guid customerId)
        {
            return await ApiInvoker.ExecuteApiAction(() => _RetrieveCustomerCylinders(customerId), HandleApiException<CylinderResponse>,
                failureMessage: "Customer cylinders failed to download").ConfigureAwait(false);
        }

        public async Task<Result<List<CylinderBalanceSummary>>> RetrieveCustomerCylindersummaries(CylinderBalanceRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => _RetrieveCustomerCylindersummaries(request), HandleApiException<List<CylinderBalanceSummary>>,
                failureMessage: "Customer cylinder summaries failed to download").ConfigureAwait(false);
        }

        /// <summary>
        /// The list of ids is passed through unchanged to the worker; nothing here checks it for
        /// null or emptiness.
        /// </summary>
        public async Task<Result<List<Customer>>> RetrieveFullCustomers(List<Guid> customerIds)
        {
            return await ApiInvoker.ExecuteApiAction(() => _RetrieveFullCustomers(customerIds), HandleApiException<List<Customer>>,
                failureMessage: "Could not retrieve customers").ConfigureAwait(false);
        }

        public async Task<Result<List<Note>>> RetrieveNotes(CustomerNoteRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => _RetrieveNotes(request), HandleApiException<List<Note>>,
                failureMessage: "Get notes failed").ConfigureAwait(false);
        }

        public async Task<Result<List<Note>>> RetrieveTasks(CustomerTaskRequest request)
        {
            return await ApiInvoker.ExecuteApiAction(() => _RetrieveTasks(request), HandleApiException<List<Note>>,
                failureMessage: "Get tasks failed").ConfigureAwait(false);
        }

        /// <summary>
        /// Calls TimsMobileService directly inside the lambda instead of through a private worker.
        /// Its failure text comes from the shared ServiceProxyConstants rather than a literal.
        /// </summary>
        public async Task<Result<List<Customer>>> SearchCustomers(Customer customer)
        {
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.SearchCustomers(customer), HandleApiException<List<Customer>>,
                failureMessage: ServiceProxyConstants.SearchCustomersWebExceptionError).ConfigureAwait(false);
        }

        /// <summary>
        /// _DownloadProspects already runs through ApiInvoker with its own failure message, so it
        /// is not wrapped again here. Unlike the other methods, this await has no
        /// ConfigureAwait(false).
        /// </summary>
        public async Task<Result<ProspectsListResponse>> SearchTimsProspects(ProspectsListRequest prospectsRequest)
        {
            return await _DownloadProspects(prospectsRequest);
        }

        public async Task<Result<List<CustomerContact>>> UpdateContact(CustomerContact request)
        {
            return await ApiInvoker.ExecuteApiAction(() => _UpdateContact(request), HandleApiException<List<CustomerContact>>,
                failureMessage: "Update contact failed").ConfigureAwait(false);
        }

        public async Task<Result<List<Note>>> UpdateNote(Note request)
        {
            return await ApiInvoker.ExecuteApiAction(() => _UpdateNote(request), HandleApiException<List<Note>>,
                failureMessage: "Update note failed").ConfigureAwait(false);
        }

        public async Task<Result<Customer>> UpdateProspect(CustomerRequest updateCustomerRequest)
        {
            return await ApiInvoker.ExecuteApiAction(() => _UpdateProspect(updateCustomerRequest), HandleApiException<Customer>,
                failureMessage: "Failed to update prospect").ConfigureAwait(false);
        }

        public async Task<Result<List<Note>>> UpdateTask(Note task)
        {
            return await ApiInvoker.ExecuteApiAction(() => _UpdateTask(task), HandleApiException<List<Note>>,
                failureMessage: "Update task failed").ConfigureAwait(false);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// These messages are public so the same text is used by both the customer and prospect
        /// download paths below.
        /// </summary>
        public const string DownloadCustomersFailedMessage = "Customers failed to download";
        public const string DownloadProspectsFailedMessage = "Prospects failed to download";

        private async Task<Result<List<CustomerContact>>> _CreateContact(CustomerContact request)
        {
            // CreateResult receives the task from the service call and produces the typed Result
            // that ApiInvoker then returns to the public method.
            return await CreateResult(TimsMobileService.CreateContact(request)).ConfigureAwait(false);
        }

        private async Task<Result<List<Note>>> _CreateNote(Note request)
        {
            return await CreateResult(TimsMobileService.CreateNote(request)).ConfigureAwait(false);
        }

        private async Task<Result<Customer>> _CreateProspect(CustomerRequest createCustomerRequest)
        {
            return await CreateResult(TimsMobileService.CreateProspect(createCustomerRequest)).ConfigureAwait(false);
        }

        private async Task<Result<List<Note>>> _CreateTask(CreateTaskRequest request)
        {
            return await CreateResult(TimsMobileService.CreateTask(request)).ConfigureAwait(false);
        }

        /// <summary>
        /// Passes the request straight to _SearchTimsCustomers, so customer download and customer
        /// search share one path.
        /// </summary>
        private async Task<Result<List<Customer>>> _DownloadCustomers(CustomersListRequest request)
        {
            return await _SearchTimsCustomers(request);
        }

        private async Task<CustomersProspectsResults> _DownLoadCustomersProspects(CustomersListRequest request)
        {
            // Assigned without await, so the customer download is already running while the
            // prospect request is built and started below.
            var customersTask = ApiInvoker.ExecuteApiAction(
                () => _DownloadCustomers(request),
                HandleApiException<List<Customer>>,
                failureMessage: DownloadCustomersFailedMessage
            );

            // These defaults are what the caller gets for any part that is not downloaded. When
            // the pipeline flag is off, ProspectsResult stays a successful result holding an empty
            // Prospect array rather than null.
            var prospectsResult = new CustomersProspectsResults
            {
                CustomersResult = new Result<List<Customer>>(),
                ProspectsResult = new Result<ProspectsListResponse>
                {
                    Success = true,
                    Value = new ProspectsListResponse
                    {
                        Prospects = new Prospect[] { }
                    }
                }
            };

            // This configuration flag alone decides whether prospects are fetched at all.
            if (StaticConfiguration.Application.IsSalesPipelineSystemEnabled)
            {
                // SalesPersons is filled in this order. A non-empty SalesPersons list is used as
                // an array, so ["A","B"] gives ["A","B"]. Otherwise a non-empty SalesPerson gives
                // a one-element array, so "C" gives ["C"]. If neither is set, the value is null.
                // The ?? binds tighter than ?:, so a null list counts as false.
                var request2 = new ProspectsListRequest
                {
                    CustomerSearchType = request.CustomerSearchType,
                    SalesPersons = request.SalesPersons?.Any() ?? false ? request.SalesPersons.ToArray() : string.IsNullOrEmpty(request.SalesPerson) ? null : new [] { request.SalesPerson },
                    SearchText = request.SearchText,
                };

                // Started before any await, so the prospect download overlaps the customer
                // download already in flight.
                var prospectsResultsTask = _DownloadProspects(request2);

                // Both tasks complete before their results are read. That means the .Result reads
                // on the next two lines return finished values and do not block.
                await Task.WhenAll(customersTask, prospectsResultsTask).ConfigureAwait(false);
                prospectsResult.CustomersResult = customersTask.Result;
                prospectsResult.ProspectsResult = prospectsResultsTask.Result;

            }
            else
            {
                // Only the customer task is awaited in this branch; the prospect result keeps the
                // empty successful default set above.
                await customersTask.ConfigureAwait(false);
                prospectsResult.CustomersResult = customersTask.Result;
            }

            return prospectsResult;
        }

        private async Task<Result<CustomerAccountsReceivableDocumentResponse>> _RetrieveCustomerArDocuments(CustomerArDocumentRequest request)
        {
            return await CreateResult(TimsMobileService.RetrieveCustomerArDocuments(request)).ConfigureAwait(false);
        }

        private async Task<Result<ProspectsListResponse>> _DownloadProspects(ProspectsListRequest prospectsRequest)
        {
            // The variable holds the awaited Result, not a task. That Result is returned
            // unchanged, with failures handled by HandleApiException under
            // DownloadProspectsFailedMessage.
            var prospectsTask = await ApiInvoker.ExecuteApiAction(
                () => _RetrieveProspects(prospectsRequest),
                HandleApiException<ProspectsListResponse>,
                failureMessage: DownloadProspectsFailedMessage
            ).ConfigureAwait(false);

            return prospectsTask;
        }

        #endregion
    }
}
