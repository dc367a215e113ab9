using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.ServiceProxies.Contracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxreVio.Tims.Managers
{
	/// <summary>
	/// Payables manager for TIMS AL
	/// </summary>
	/// <seealso cref="BaseManager" />
	/// <seealso cref="IPayablesManager" />
	public class PayablesManager : BaseManager, IPayablesManager
	{
		// The payables service proxy.
		private readonly LazyDependency<IPayablesServiceProxy> mPayablesServiceProxy = new LazyDependency<IPayablesServiceProxy>();

		/// <summary>
		/// Gets the payables service proxy.
		/// </summary>
		/// <value>The payables service proxy.</value>
		protected IPayablesServiceProxy PayablesServiceProxy => mPayablesServiceProxy.Value;

		/// <summary>
		/// Searches the vendors.
		/// </summary>
		/// <param name="vendor">The vendor.</param>
		/// <returns>Task&lt;Result&lt;List&lt;Vendor&gt;&gt;&gt;.</returns>
		public async Task<Result<List<Vendor>>> SearchVendors(Vendor vendor)
		{
			// Vendor search is passed straight to the payables service with the given vendor as
			// criteria. The service result, including its success flag and any empty or null list,
			// comes back unchanged. Nothing is filtered or cached in this manager.
			return await PayablesServiceProxy.SearchVendors(vendor).ConfigureAwait(false);
		}
	}
}
