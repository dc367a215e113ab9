/*
 * Sends resource lock, unlock and tax code requests to a reference data service proxy that is
 * resolved lazily on first use. The lock calls return the proxy's result as is. The tax code call
 * turns the proxy's response into a plain list.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxreVio.Tims.Managers
{
	/// <summary>
	/// IxreVio.Tims.Managers.ReferenceDataManager
	/// </summary>
	public class ReferenceDataManager : BaseManager, IReferenceDataManager
	{
		/// <summary>
		/// <see cref="IReferenceDataServiceProxy"/> instance
		/// </summary>
		private readonly LazyDependency<IReferenceDataServiceProxy> mReferenceDataServiceProxy = new LazyDependency<IReferenceDataServiceProxy>();

		/// <summary>
		/// Gets <see cref="IReferenceDataServiceProxy"/>
		/// </summary>
		protected IReferenceDataServiceProxy ReferenceDataServiceProxy => mReferenceDataServiceProxy.Value;

		/// <summary>
		/// <see cref="IReferenceDataManager.LockResource"/>
		/// </summary>
		/// <param name="resourceLock"></param>
		public async Task<Result<ResourceLock>> LockResource(ResourceLock resourceLock)
		{
			// The proxy's result is returned unchanged; without ConfigureAwait(false) the
			// continuation resumes on the caller's captured context.
			return await ReferenceDataServiceProxy.LockResource(resourceLock);
		}

		/// <summary>
		/// <see cref="IReferenceDataManager.RetrieveTaxCodes"/>
		/// </summary>
		/// <param name="taxCodeRequest"></param>
		public async Task<Result<List<TaxCode>>> RetrieveTaxCodes(TaxCodeRequest taxCodeRequest)
		{
			// ConfigureAwait(false) is used because the continuation only repackages the response.
			var response = await ReferenceDataServiceProxy.RetrieveTaxCodes(taxCodeRequest).ConfigureAwait(false);

			// Only Success and Value are set here. For example, a failed response with a null
			// Value gives Success false and an empty list.
			return new Result<List<TaxCode>>
			{
				Success = response.Success,
				Value = (response.Value != null && response.Value.TaxCodes.HasData()) ? response.Value.TaxCodes : new List<TaxCode>()
			};
		}

		/// <summary>
		/// <see cref="IReferenceDataManager.UnlockResource"/>
		/// </summary>
		/// <param name="resourceLock"></param>
		public async Task<Result<ResourceLock>> UnlockResource(ResourceLock resourceLock)
		{
			// Same pass-through as LockResource.
			return await ReferenceDataServiceProxy.UnlockResource(resourceLock);
		}
	}
}
