/*
 * Hands the task from each TimsMobileService account call to CreateResult, and the awaited outcome
 * becomes the method's Result. Every method awaits with ConfigureAwait(false). Two of them build
 * their request here: one wraps a customer id in an IdentityRequest, and the other copies an id
 * list into a Request<Guid>. The rest pass their argument through unchanged.
 */
#region Using directives

using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

#endregion

namespace IxreVio.Tims.ServiceProxies
{
    /// <summary>
    /// The account calls the public methods run through ApiInvoker: each sends its request to the
    /// mobile service and turns the answer into a Result.
    /// </summary>
    public partial class AccountsServiceProxy
    {
        #region Private Methods

        /// <summary>
        /// ConfigureAwait(false) keeps this method's return step from being posted back to the
        /// caller's synchronization context. Where the caller itself resumes is still decided by
        /// the caller's own await.
        /// </summary>
        private async Task<Result<BooleanResponse>> _DeleteContact(IdentityRequest request)
        {
            return await CreateResult(TimsMobileService.DeleteContact(request)).ConfigureAwait(false);
        }

        private async Task<Result<BooleanResponse>> _RecordCustomerInteraction(CustomerInteractionRequest request)
        {
            return await CreateResult(TimsMobileService.RecordCustomerInteraction(request)).ConfigureAwait(false);
        }

        private async Task<Result<CustomerAutoPayResponse>> _RetrieveAccountAutoPay(AutoPayRequest request)
        {
            return await CreateResult(TimsMobileService.RetrieveAccountAutoPay(request)).ConfigureAwait(false);
        }

        private async Task<Result<CustomerContracts>> _RetrieveCustomerContracts(CustomerContractsRequest request)
        {
            return await CreateResult(TimsMobileService.RetrieveCustomerContracts(request)).ConfigureAwait(false);
        }

        /// <summary>
        /// Only the customer id is known here, so a new IdentityRequest is built with Id set; its
        /// other fields keep their defaults.
        /// </summary>
        private async Task<Result<CylinderResponse>> _RetrieveCustomerCylinders(Guid customerId)
        {
            return await CreateResult(TimsMobileService.RetrieveCustomerCylinders(new IdentityRequest { Id = customerId })).ConfigureAwait(false);
        }

        private async Task<Result<List<CylinderBalanceSummary>>> _RetrieveCustomerCylindersummaries(CylinderBalanceRequest request)
        {
            return await CreateResult(TimsMobileService.RetrieveCustomerCylinderSummaries(request)).ConfigureAwait(false);
        }

        /// <summary>
        /// The id list is copied into an array for Values, and an empty list sends an empty array.
        /// A null list makes ToArray throw ArgumentNullException before any service call, and
        /// because the method is async, that exception faults the returned task instead of being
        /// thrown directly. Duplicate ids are passed on as they are.
        /// </summary>
        private async Task<Result<List<Customer>>> _RetrieveFullCustomers(List<Guid> customerIds)
        {
            return await CreateResult(TimsMobileService.RetrieveFullCustomers(new Request<Guid> { Values = customerIds.ToArray() })).ConfigureAwait(false);
        }

        private async Task<Result<List<Note>>> _RetrieveNotes(CustomerNoteRequest request)
        {
            return await CreateResult(TimsMobileService.RetrieveNotes(request)).ConfigureAwait(false);
        }

        private async Task<Result<ProspectsListResponse>> _RetrieveProspects(ProspectsListRequest request)
        {
            return await CreateResult(TimsMobileService.RetrieveProspects(request)).ConfigureAwait(false);
        }

        private async Task<Result<List<Note>>> _RetrieveTasks(CustomerTaskRequest request)
        {
            return await CreateResult(TimsMobileService.RetrieveTasks(request)).ConfigureAwait(false);
        }

        private async Task<Result<List<Customer>>> _SearchTimsCustomers(CustomersListRequest request)
        {
            return await CreateResult(TimsMobileService.SearchTimsCustomers(request)).ConfigureAwait(false);
        }

        private async Task<Result<List<CustomerContact>>> _UpdateContact(CustomerContact request)
        {
            return await CreateResult(TimsMobileService.UpdateContact(request)).ConfigureAwait(false);
        }

        private async Task<Result<List<Note>>> _UpdateNote(Note request)
        {
            return await CreateResult(TimsMobileService.UpdateNote(request)).ConfigureAwait(false);
        }

        private async Task<Result<Customer>> _UpdateProspect(CustomerRequest updateCustomerRequest)
        {
            return await CreateResult(TimsMobileService.UpdateProspect(updateCustomerRequest)).ConfigureAwait(false);
        }

        /// <summary>
        /// A task update is sent as a plain Note, the same type _UpdateNote sends; only the service
        /// method called differs.
        /// </summary>
        private async Task<Result<List<Note>>> _UpdateTask(Note task)
        {
            return await CreateResult(TimsMobileService.UpdateTask(task)).ConfigureAwait(false);
        }

        #endregion
    }
}
