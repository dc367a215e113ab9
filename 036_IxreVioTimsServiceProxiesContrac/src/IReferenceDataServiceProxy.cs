/*
 * Declares resource locking and tax code lookup. LockResource and UnlockResource each take and
 * return a ResourceLock, so the object returned by one call has the type the other accepts.
 */
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using ResourceLock = IxreVio.Tims.Models.ResourceLock;
using TaxCodeRequest = IxreVio.Tims.Models.TaxCodeRequest;
using TaxCodeResponse = IxreVio.Tims.Models.TaxCodeResponse;

namespace IxreVio.Tims.ServiceProxies.Contracts
{
    public interface IReferenceDataServiceProxy
    {
        Task<Result<ResourceLock>> LockResource(ResourceLock resourceLock);

        Task<Result<TaxCodeResponse>> RetrieveTaxCodes(TaxCodeRequest taxCodeRequest);

        Task<Result<ResourceLock>> UnlockResource(ResourceLock resourceLock);
    }
}
