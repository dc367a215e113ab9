/*
 * Declares a vendor search that takes a Vendor and returns a list of vendors.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.ServiceProxies.Contracts
{
    public interface IPayablesServiceProxy
    {
        Task<Result<List<Vendor>>> SearchVendors(Vendor vendor);
    }
}
