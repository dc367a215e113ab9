/*
 * Declares the truck calls, each keyed by truck id or by a load/unload request. RetrieveTruckData
 * gathers orders, base stock and inventory, chosen by flags, in one call.
 */
using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Managers.Contracts
{
	/// <summary>
	/// Trucks: orders, inventory, base stock, location, load and unload.
	/// </summary>
	public interface ITrucksManager
	{
		void ClearLastRefreshTimes(Truck truck);

		Task<Result<BooleanResponse>> LoadTruck(TruckLoadUnloadRequest request);

		Task<Result<TruckBaseStockResponse>> RetrieveTruckBaseStock(Guid truckId);

		/// <summary>
		/// Each bool turns one part on or off. The result is a TruckInventoryRefreshedMessage
		/// rather than a Result, so no Result status comes back from this call.
		/// </summary>
		Task<TruckInventoryRefreshedMessage> RetrieveTruckData(Guid truckId, bool refreshOrders, bool refreshBaseStock, bool refreshInventory);

		Task<Result<TruckInventoryResponse>> RetrieveTruckInventory(Guid truckId);

		Task<Result<TruckLocationResponse>> RetrieveTruckLocation(Guid truckId);

		/// <summary>
		/// This is the multi-truck form of RetrieveTruckLocation, and it returns the same
		/// TruckLocationResponse type.
		/// </summary>
		Task<Result<TruckLocationResponse>> RetrieveTruckLocations(Guid[] truckIds);

		Task<Result<TruckOrdersResponse>> RetrieveTruckOrders(Guid truckId);

		Task<Result<BooleanResponse>> UnloadTruck(TruckLoadUnloadRequest request);
	}
}
