/*
 * Forwards resource lock, unlock and tax code requests to the mobile service, each through
 * ApiInvoker.ExecuteApiAction with a HandleApiException handler typed to its response and its own
 * error constant; the class keeps no state between calls.
 */
using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.ServiceProxies;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;

namespace IxreVio.Tims.ServiceProxies
{
    public class ReferenceDataServiceProxy : BaseServiceProxy, IReferenceDataServiceProxy
    {
        /// <summary>
        /// Lock and unlock both take and return a ResourceLock, so a lock a caller obtained here
        /// has the right type to pass back to UnlockResource.
        /// </summary>
        public async Task<Result<ResourceLock>> LockResource(ResourceLock resourceLock)
        {
            return await ApiInvoker
                .ExecuteApiAction(
                    () => TimsMobileService.LockResource(resourceLock),
                    HandleApiException<ResourceLock>,
                    ServiceProxyConstants.LockResourceWebExceptionError)
                .ConfigureAwait(false);
        }

        public async Task<Result<TaxCodeResponse>> RetrieveTaxCodes(TaxCodeRequest taxCodeRequest)
        {
            // ConfigureAwait(false) lets the code after the await run without the captured
            // synchronization context, so it does not wait for the UI thread.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveTaxCodes(taxCodeRequest),
                HandleApiException<TaxCodeResponse>, ServiceProxyConstants.TaxCodesWebExceptionError).ConfigureAwait(false);
        }

        public async Task<Result<ResourceLock>> UnlockResource(ResourceLock resourceLock)
        {
            return await ApiInvoker
                .ExecuteApiAction(
                    () => TimsMobileService.UnlockResource(resourceLock),
                    HandleApiException<ResourceLock>,
                    ServiceProxyConstants.UnlockResourceWebExceptionError)
                .ConfigureAwait(false);
        }
    }
}
