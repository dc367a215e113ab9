/*
 * Exposes vendor search through the shared proxy base: the call to the mobile service is handed to
 * ApiInvoker along with a HandleApiException handler typed to the vendor list and an error
 * constant specific to the search.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.ServiceProxies;
using IxreVio.Tims.ServiceProxies.Contracts;

namespace IxreVio.Tims.ServiceProxies
{
    public class PayablesServiceProxy : BaseServiceProxy, IPayablesServiceProxy
    {
        public async Task<Result<List<Vendor>>> SearchVendors(Vendor vendor)
        {
            return await ApiInvoker
                .ExecuteApiAction(
                    () => TimsMobileService.SearchVendors(vendor),
                    HandleApiException<List<Vendor>>,
                    ServiceProxyConstants.SearchVendorsWebExceptionError)
                .ConfigureAwait(false);
        }
    }
}
