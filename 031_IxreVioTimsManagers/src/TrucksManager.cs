/*
 * Keeps locally stored truck records in sync with the truck service by fetching orders, inventory,
 * base stock and locations, folding the results into the stored truck, saving it and publishing a
 * refresh message to subscribers. RetrieveTruckData is the shared worker: the per-kind Retrieve
 * methods call it with different flags, then re-read the saved truck to build both the refresh
 * message and the returned Result. After each save, the CurrentTruck singleton is replaced when it
 * holds the same TruckId, so the main page sees the fresh object. Load and unload requests pass
 * straight through to the service proxy.
 */
namespace IxreVio.Tims.Managers
{
	using IxreVio.MobileCore.Core;
	using IxreVio.MobileCore.Interfaces.RefreshData;
	using IxreVio.MobileCore.Interfaces.Sqlite;
	using IxreVio.MobileCore.IocService;
	using IxreVio.MobileCore.Models.Extensions;
	using IxreVio.MobileCore.Models.RefreshData;
	using IxreVio.Tims.DataAccess.Contracts;
	using IxreVio.Tims.Managers.Contracts;
	using IxreVio.Tims.Models;
	using IxreVio.Tims.ServiceProxies;
	using IxreVio.Tims.ServiceProxies.Contracts;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	/// <summary>
	/// Service and data-access dependencies are held in LazyDependency fields and reached through
	/// the protected properties, which read .Value on each access.
	/// </summary>
	public class TrucksManager : BaseManager, ITrucksManager
	{
		#region Protected Properties
		protected IRefreshDataServiceProxy RefreshDataServiceProxy { get { return mRefreshDataServiceProxy.Value; } }
		protected ITruckDataAccess TruckDataAccess { get { return mTruckDataAccess.Value; } }
		protected ITrucksServiceProxy TrucksServiceProxy { get { return mTrucksServiceProxy.Value; } }
		#endregion

		#region Private Elements
		private readonly LazyDependency<IRefreshDataServiceProxy> mRefreshDataServiceProxy = new LazyDependency<IRefreshDataServiceProxy>();
		private readonly LazyDependency<ITruckDataAccess> mTruckDataAccess = new LazyDependency<ITruckDataAccess>();
		private readonly LazyDependency<ITrucksServiceProxy> mTrucksServiceProxy = new LazyDependency<ITrucksServiceProxy>();
		#endregion

		#region Public Methods
		/// <summary>
		/// Resets the orders and inventory refresh dates to default(DateTime) and empties both
		/// lists, then persists the truck; base stock and location data are left as they are.
		/// </summary>
		public void ClearLastRefreshTimes(Truck truck)
		{
			// clear orders and inventory last refresh datetimes
			truck.LastRefreshDates[RefreshType.RefreshTypeOrders] = new DateTime();
			truck.LastRefreshDates[RefreshType.RefreshInventory] = new DateTime();
			truck.Orders = new List<TruckOrder>();
			truck.Inventory = new List<Inventory>();

			TruckDataAccess.Save(truck);
		}

		public async Task<Result<BooleanResponse>> LoadTruck(TruckLoadUnloadRequest request)
		{
			// Pure pass-through: no local truck state is changed or saved here.
			return await TrucksServiceProxy.LoadTruck(request);
		}

		public async Task<Result<TruckBaseStockResponse>> RetrieveTruckBaseStock(Guid truckId)
		{
			// Starts as a failure so that a failed refresh still publishes a message with
			// IsSuccess false.
			TruckBaseStockRefreshedMessage refreshMessage = new TruckBaseStockRefreshedMessage() { IsSuccess = false };

			Result<TruckBaseStockResponse> response = new Result<TruckBaseStockResponse>()
			{
				Success = false
			};

			// retrieve truck base stock data and update locally
			if ((await RetrieveTruckData(truckId, false, true, false).ConfigureAwait(false)).IsSuccess)
			{
				// Base stock is read back from the database after RetrieveTruckData has saved it,
				// not taken from the service response.
				var truck = TruckDataAccess.Select(truckId);
				refreshMessage.IsSuccess = true;
				refreshMessage.Value = truck.BaseStock;
			}

			// let any subscribers know of refresh
			RefreshDataServiceProxy.LoadData(refreshMessage);

			// create response from retrieved data
			response.Success = refreshMessage.IsSuccess;
			// The response is built from the stored base stock, so on success it mirrors what was
			// persisted.
			response.Value = new TruckBaseStockResponse() { TruckBaseStockItems = refreshMessage.Value.ToArray() };

			return response;
		}


		/// <summary>
		/// Retrieves truck orders, base stock and inventory from hosted service/server and updates local database.
		/// </summary>
		/// <param name="truckId">The truck identifier.</param>
		public virtual async Task<TruckInventoryRefreshedMessage> RetrieveTruckData(Guid truckId, bool refreshOrders, bool refreshBaseStock, bool refreshInventory)
		{
			TruckInventoryRefreshedMessage refreshMessage = new TruckInventoryRefreshedMessage() { IsSuccess = false };

			// All three requests are started before any is awaited, so the enabled fetches run
			// concurrently; a disabled fetch is replaced by an already completed Success result
			// with an empty response, which counts as success when the results are combined below.
			var RetrieveTruckOrdersTask = refreshOrders ? TrucksServiceProxy.RetrieveTruckOrders(truckId) : Task.FromResult(new Result<TruckOrdersResponse>() { Success = true, Value = new TruckOrdersResponse() });

			var RetrieveTruckInventoryTask = refreshInventory ? TrucksServiceProxy.RetrieveTruckInventory(truckId) : Task.FromResult(new Result<TruckInventoryResponse>() { Success = true, Value = new TruckInventoryResponse() });

			var RetrieveTruckBaseStockTask = refreshBaseStock ? TrucksServiceProxy.RetrieveTruckBaseStock(truckId) : Task.FromResult(new Result<TruckBaseStockResponse>() { Success = true, Value = new TruckBaseStockResponse() });

			var RetrieveTruckOrdersResult = await RetrieveTruckOrdersTask.ConfigureAwait(false);
			var RetrieveTruckInventoryResult = await RetrieveTruckInventoryTask.ConfigureAwait(false);
			var RetrieveTruckBaseStockResult = await RetrieveTruckBaseStockTask.ConfigureAwait(false);

			// update local truck data
			var truck = TruckDataAccess.Select(truckId);

			// Inventory must be handled before base stock. Base stock quantities are set on
			// truck.Inventory, which is either this freshly merged list or, when inventory is not
			// refreshed, the list loaded from the local database.
			if (refreshInventory)
			{
				// The pending-refresh flag is cleared whenever inventory was requested, even when
				// the fetch failed; only the refresh date depends on success.
				truck.RefreshTypes[RefreshType.RefreshInventory] = false;

				if (RetrieveTruckInventoryResult.Success)
				{
					truck.LastRefreshDates[RefreshType.RefreshInventory] = DateTime.Now;

					// An empty or missing item list from the service still replaces the stored
					// inventory with an empty list.
					var inventory = RetrieveTruckInventoryResult.Value.TruckInventoryItems.HasData() ? RetrieveTruckInventoryResult.Value.TruckInventoryItems.ToList() : new List<Inventory>();
					var mergedInventory = new List<Inventory>();

					// merge inventory items with same Supplier/Part and sum quantities
					foreach (var group in inventory.GroupBy(item => MobileCore.Models.DataFormatter.FormatSupplierPart(item.Supplier, item.Part)))
					{
						// Items are grouped by the formatted supplier/part key. For example, two
						// rows for the same supplier/part with QuantityOnTruck 3 and 2 become one
						// item with QuantityOnTruck 5, and the same summing applies to the other
						// five quantities.
						if (group.Count() > 1)
						{							
							Inventory mergeItem = null;

							foreach (var item in group)
							{
								if (mergeItem == null)
								{
									// The first item in the group is reused as the merge target
									// and is modified in place; later items are folded into it.
									mergeItem = item;
								}
								else
								{
									// Tracking information is merged before the quantities are
									// added.
									ModelTranslator.MergeInventoryItemTrackingInformation(mergeItem, item);


									mergeItem.QuantityDelivered += item.QuantityDelivered;
									mergeItem.QuantityOnOrder += item.QuantityOnOrder;
									mergeItem.QuantityLoaded += item.QuantityLoaded;
									mergeItem.QuantityOnTruck += item.QuantityOnTruck;
									mergeItem.QuantityReturned += item.QuantityReturned;
									mergeItem.QuantityUnloaded += item.QuantityUnloaded;
								}
							}

							mergedInventory.Add(mergeItem);
						}
						else
						{
							mergedInventory.Add(group.First());
						}
					}

					truck.Inventory = mergedInventory;
				}
				
			}

			if (refreshOrders)
			{
				// As with inventory, the flag is cleared regardless of the outcome.
				truck.RefreshTypes[RefreshType.RefreshTypeOrders] = false;

				if (RetrieveTruckOrdersResult.Success)
				{
					// On success, the stored orders are replaced wholesale, and a null or empty
					// list from the service becomes an empty list.
					truck.Orders = RetrieveTruckOrdersResult.Value.TruckOrders.HasData() ? RetrieveTruckOrdersResult.Value.TruckOrders.ToList() : new List<TruckOrder>();
					truck.LastRefreshDates[RefreshType.RefreshTypeOrders] = DateTime.Now;
				}
			}

			if (refreshBaseStock)
			{
				// The flag is cleared even if the base stock fetch failed.
				truck.RefreshTypes[RefreshType.RefreshTypeTruckBaseStock] = false;

				if (RetrieveTruckBaseStockResult.Success)
				{
					var truckBaseStockItems = RetrieveTruckBaseStockResult.Value.TruckBaseStockItems.HasData() ? RetrieveTruckBaseStockResult.Value.TruckBaseStockItems.ToList() : new List<TruckBaseStockInventoryItem>();

					// update truck stock quantities with base stock quantities
					if (truck.Inventory.HasData())
					{
						foreach (var item in truckBaseStockItems)
						{
							// Only the first inventory item whose supplier/part key Matches the
							// base stock key is updated. Base stock items with no matching
							// inventory item are skipped and not added to the inventory.
							var inventoryItem = truck.Inventory.FirstOrDefault(inv => MobileCore.Models.DataFormatter.FormatSupplierPart(inv.Supplier, inv.Part).Matches(MobileCore.Models.DataFormatter.FormatSupplierPart(item.Supplier, item.Part)));
							

							if (inventoryItem != null)
							{
								inventoryItem.QuantityStock = item.Quantity;
							}
						}
					}

					// Base stock is stored as its own list in addition to the QuantityStock values
					// copied onto inventory.
					truck.BaseStock = RetrieveTruckBaseStockResult.Value.TruckBaseStockItems.HasData() ? RetrieveTruckBaseStockResult.Value.TruckBaseStockItems.ToList() : new List<TruckBaseStockInventoryItem>();
					truck.LastRefreshDates[RefreshType.RefreshTypeTruckBaseStock] = DateTime.Now;
				}
			}	

			// Overall success requires all three results to succeed; because skipped fetches are
			// synthetic successes, only the requested fetches decide it.
			refreshMessage.IsSuccess = RetrieveTruckOrdersResult.Success && RetrieveTruckInventoryResult.Success && RetrieveTruckBaseStockResult.Success;
			// The three service messages are joined with spaces and only the outer whitespace is
			// trimmed, so an empty message in the middle leaves a double space.
			refreshMessage.Message = $"{RetrieveTruckOrdersResult.Message.NullTrim()} {RetrieveTruckInventoryResult.Message.NullTrim()} {RetrieveTruckBaseStockResult.Message.NullTrim()}".Trim();
			// Flags an authorization failure if any one of the three results reported one.
			refreshMessage.IsAuthorizationFailure = (RetrieveTruckOrdersResult.ErrorCode == MobileCore.Models.Enums.ErrorCode.AuthorizationFailure
				                                  || RetrieveTruckInventoryResult.ErrorCode == MobileCore.Models.Enums.ErrorCode.AuthorizationFailure
				                                  || RetrieveTruckBaseStockResult.ErrorCode == MobileCore.Models.Enums.ErrorCode.AuthorizationFailure);				                                  

			// The truck is saved even when every fetch failed, which persists the cleared
			// RefreshTypes flags.
			TruckDataAccess.Save(truck);

			// update current truck if refreshing current truck from main ui page
			if (CurrentTruck.Instance != null && CurrentTruck.Instance.TruckId == truckId)
			{
				// The singleton is replaced with the newly loaded and saved object rather than
				// being updated field by field.
				CurrentTruck.Instance = truck;
			}

			return refreshMessage;
		}

		public async Task<Result<TruckInventoryResponse>> RetrieveTruckInventory(Guid truckId)
		{
			// Same pattern as RetrieveTruckBaseStock: the message starts as a failure and is
			// filled from the database only after a successful refresh.
			TruckInventoryRefreshedMessage refreshMessage = new TruckInventoryRefreshedMessage() { IsSuccess = false };

			Result<TruckInventoryResponse> response = new Result<TruckInventoryResponse>()
			{
				Success = false
			};

			// retrieve truck inventory data and update locally
			if ((await RetrieveTruckData(truckId, true, false, true).ConfigureAwait(false)).IsSuccess)
			{
				var truck = TruckDataAccess.Select(truckId);
				refreshMessage.IsSuccess = true;
				refreshMessage.Value = truck.Inventory;
			}

			// let any subscribers know of refresh
			RefreshDataServiceProxy.LoadData(refreshMessage);

			// create response from retrieved data
			response.Success = refreshMessage.IsSuccess;
			response.Value = new TruckInventoryResponse() { TruckInventoryItems = refreshMessage.Value.ToArray() };

			return response;
		}

		public async Task<Result<TruckLocationResponse>> RetrieveTruckLocation(Guid truckId)
		{
			var refreshMessage = new TruckLocationRefreshedMessage() { IsSuccess = false };

			// The truck is loaded before the service call, so the save below writes back this copy
			// with the location applied.
			var truck = TruckDataAccess.Select(truckId);

			var result = await TrucksServiceProxy.RetrieveTruckLocation(new TruckLocationRequest() { TruckIds = new Guid[] { truckId } }).ConfigureAwait(false);

			if (result.Success && result.Value != null && result.Value.Locations.HasData())
			{
				// Only the first returned location is used, since the request names this single
				// truck.
				var loc = result.Value.Locations.First();
				truck.Latitude = loc.Latitude;
				truck.Longitude = loc.Longitude;
				truck.LocationDateTime = loc.LocationDateTime;
				refreshMessage.Value = new List<TruckLocation>() { loc };
				truck.LastRefreshDates[RefreshType.RefreshLocation] = DateTime.Now;
				refreshMessage.IsSuccess = true;
			}

			// The location refresh flag is cleared and saved whether or not a location came back.
			truck.RefreshTypes[RefreshType.RefreshLocation] = false;
			// Service message and authorization status are copied regardless of success.
			refreshMessage.Message = result.Message;
			refreshMessage.IsAuthorizationFailure = result.ErrorCode == MobileCore.Models.Enums.ErrorCode.AuthorizationFailure;

			TruckDataAccess.Save(truck);

			// update current truck if refreshing current truck from main ui page
			if (CurrentTruck.Instance != null && CurrentTruck.Instance.TruckId == truckId)
			{
				CurrentTruck.Instance = truck;
			}

			// Subscribers are notified only after the truck has been saved and the current truck
			// swapped.
			RefreshDataServiceProxy.LoadData(refreshMessage);

			// Returns the raw service result, not the refresh message.
			return result;
		}

		public async Task<Result<TruckLocationResponse>> RetrieveTruckLocations(Guid[] truckIds)
		{			
			// Updates the locations of many trucks from a single service request.
			var refreshMessage = new TruckLocationRefreshedMessage() { IsSuccess = false };

			// Each stored truck is matched against the returned locations by TruckId.
			var trucks = TruckDataAccess.SelectAll();

			// The request carries only the given ids, but every stored truck is checked against
			// the returned locations.
			var response = await TrucksServiceProxy.RetrieveTruckLocation(new TruckLocationRequest() { TruckIds = truckIds }).ConfigureAwait(false);

			if (response.Success && response.Value != null && response.Value.Locations.HasData())
			{
				foreach (var truck in trucks)
				{
					// Locations that have a null TruckId never match a stored truck.
					var loc = response.Value.Locations.Find(location => location.TruckId != null && location.TruckId == truck.TruckId);

					if (loc != null)
					{
						truck.Latitude = loc.Latitude;
						truck.Longitude = loc.Longitude;
						truck.LocationDateTime = loc.LocationDateTime;						
						truck.LastRefreshDates[RefreshType.RefreshLocation] = DateTime.Now;
						// Unlike the single-truck method, the refresh flag is cleared only for
						// trucks that received a location.
						truck.RefreshTypes[RefreshType.RefreshLocation] = false;

						// update current truck if refreshing current truck from main ui page
						if (CurrentTruck.Instance != null && CurrentTruck.Instance.TruckId == truck.TruckId)
						{
							CurrentTruck.Instance = truck;
						}
					}
				}

				

				// All stored trucks are saved in one call, and only when the service returned at
				// least one location.
				TruckDataAccess.Save(trucks);

				// The message carries every returned location, including any that matched no
				// stored truck.
				refreshMessage.Value = response.Value.Locations.ToList();
				refreshMessage.IsSuccess = true;
			}

			refreshMessage.Message = response.Message;
			refreshMessage.IsAuthorizationFailure = response.ErrorCode == MobileCore.Models.Enums.ErrorCode.AuthorizationFailure;

			// Published on both success and failure so subscribers can react to errors.
			RefreshDataServiceProxy.LoadData(refreshMessage);

			return response;
		}

		public async Task<Result<TruckOrdersResponse>> RetrieveTruckOrders(Guid truckId)
		{
			// Follows the same pattern as RetrieveTruckInventory, but refreshes orders only.
			TruckOrdersRefreshedMessage refreshMessage = new TruckOrdersRefreshedMessage() { IsSuccess = false };

			Result<TruckOrdersResponse> response = new Result<TruckOrdersResponse>()
			{
				Success = false
			};

			// retrieve truck orders data and update locally
			if ((await RetrieveTruckData(truckId, true, false, false).ConfigureAwait(false)).IsSuccess)
			{
				var truck = TruckDataAccess.Select(truckId);
				refreshMessage.IsSuccess = true;
				refreshMessage.Value = truck.Orders;
			}

			// let any subscribers know of refresh
			RefreshDataServiceProxy.LoadData(refreshMessage);

			// create response from retrieved data
			response.Success = refreshMessage.IsSuccess;
			// On success this is the list just saved by RetrieveTruckData, read back from the
			// database.
			response.Value = new TruckOrdersResponse() { TruckOrders = refreshMessage.Value.ToArray() };

			return response;
		}

		public async Task<Result<BooleanResponse>> UnloadTruck(TruckLoadUnloadRequest request)
		{
			// Pass-through to the service proxy, like LoadTruck.
			return await TrucksServiceProxy.UnloadTruck(request);
		}
		#endregion
	}
}
