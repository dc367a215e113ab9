/*
 * Declares the inventory calls: searches, location and lot lookups, pricing, and
 * physical-inventory count files. It also exposes two pieces of state held on the manager: the
 * settable CountIdsDownloading list, and inventory stored through CacheInventoryResults and read
 * through GetCachedInventory.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Managers.Contracts
{
	/// <summary>
	/// Inventory searches, locations, lots and prices, and physical inventory count files.
	/// </summary>
	public interface IInventoryManager
	{
		/// <summary>
		/// A settable list shared by everyone holding the manager, so changes made by one caller
		/// are visible to all.
		/// </summary>
		List<string> CountIdsDownloading { get; set; }

		Task<Result<PhysicalInventoryHardgoodDetail>> AddPhysicalInventoryHardgoodDetail(PhysicalInventoryHardgoodDetail detail);

		List<Inventory> ApplyMultipleMatchInventoryHierarchy(List<Inventory> inventory);

		/// <summary>
		/// Pairs with GetCachedInventory, which takes no arguments and returns a
		/// List&lt;Inventory&gt;.
		/// </summary>
		void CacheInventoryResults(List<Inventory> items);

		Task<Result<InventoryLocation>> CreateLocationFromStandard(InventoryLocation inventoryLocation);

		Inventory CreatPhysicalInventorySearchInventory(string physicalInventoryLocation);

		List<Inventory> GetCachedInventory();

		/// <summary>
		/// Prices one order line together with its component lines, for a given location string and
		/// customer id.
		/// </summary>
		Task<Result<CustomerPrice>> PriceOrderLine(OrderLine orderLine, List<OrderLine> componentLines, string location, Guid customerId);

		Task<Result<PriceResponse>> PriceTimsInventory(PriceRequest request);

		Location ResolveCylinderDefaultLocation();

		Task<Result<List<Cylinder>>> RetrieveCylinder(Cylinder cylinder);

		Task<Result<List<Inventory>>> RetrieveExactInventory(ExactInventoryRequest request);

		Task<Result<Inventory>> RetrieveInventory(Inventory inventory);

		Task<Result<List<InventoryLocation>>> RetrieveInventoryLocations(List<InventoryLocation> inventoryLocations);

		Task<Result<List<Inventory>>> RetrieveMatchingInventory(MatchingInventoryRequest request);

		/// <summary>
		/// This call and the two after it all take a PhysicalInventoryHardgood as their query. Two
		/// return one enriched record; RetrievePhysicalInventoryHardgoodList returns a list.
		/// </summary>
		Task<Result<PhysicalInventoryHardgood>> RetrievePhysicalInventoryHardgood(PhysicalInventoryHardgood physicalInventoryHardgood);

		Task<Result<PhysicalInventoryHardgood>> RetrievePhysicalInventoryHardgoodDetails(PhysicalInventoryHardgood physicalInventoryHardgood);

		Task<Result<List<PhysicalInventoryHardgood>>> RetrievePhysicalInventoryHardgoodList(PhysicalInventoryHardgood physicalInventoryHardgood);

		Task<Result<List<Inventory>>> SearchInventory(Inventory inventory);

		Task<Result<List<Inventory>>> SearchInventoryLocations(Inventory inventory);

		Task<Result<Lot>> SearchLot(string supplier, string part, string location, string lotNumber);

		Task<Result<PhysicalInventoryHardgoodDetail>> UpdatePhysicalInventoryHardgoodDetail(PhysicalInventoryHardgoodDetail detail);

		/// <summary>
		/// Gives its result through an out bool, which C# requires to be assigned on every normal
		/// return, so callers can read it without initialising it first.
		/// </summary>
		void UpdateQuantityControlled(out bool isAcmCustomerWithAcmActivated, Inventory inventoryItem, Order order, CylinderTrackingMethod cylinderTrackingMethod);
	}
}
