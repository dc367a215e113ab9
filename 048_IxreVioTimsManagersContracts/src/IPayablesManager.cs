/*
 * Declares a single vendor search that takes a Vendor as its query and returns matching vendors.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.Managers.Contracts
{
	/// <summary>
	/// Vendor lookups.
	/// </summary>
	public interface IPayablesManager
	{
		Task<Result<List<Vendor>>> SearchVendors(Vendor vendor);
	}
}
