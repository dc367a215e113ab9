using IxreVio.Tims.Models;

namespace IxreVio.Tims.Managers.Contracts
{
	/// <summary>
	/// Says when a customer's or truck's data of a kind is due for a refresh.
	/// </summary>
	public interface IDataSynchronizationManager
	{
		bool IsRefreshRequired(Customer customer, RefreshType type);

		bool IsRefreshRequired(Truck truck, RefreshType type);
	}
}
