/*
 * Declares tax-code lookup and a lock/unlock pair: both lock calls take and return a ResourceLock.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Managers.Contracts
{
	public interface IReferenceDataManager
	{
		Task<Result<ResourceLock>> LockResource(ResourceLock resourceLock);

		Task<Result<List<TaxCode>>> RetrieveTaxCodes(TaxCodeRequest taxCodeRequest);

		Task<Result<ResourceLock>> UnlockResource(ResourceLock resourceLock);
	}
}
