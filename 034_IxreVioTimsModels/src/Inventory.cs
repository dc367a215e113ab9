/*
 * Data model for one inventory item as the mobile client sees it, mixing catalog data (part,
 * supplier, descriptions, units of measure, hazard fields), assembly settings, per-location stock
 * and truck quantities. Inventory nests itself through Components, and InventoryLocation entries
 * hold the per-location detail. TruckInventoryItemExtensions reads the Quantity* fields below to
 * build a TruckQuantity, so their meanings must stay in line with that mapping.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
	public class Inventory
	{
		public AssemblyItemType AssemblyItemType { get; set; }
		
		public AssemblyPriceSourceType AssemblyPriceSourceType { get; set; }

		public AssemblyType AssemblyType { get; set; }
		
		/// <summary>
		/// The type is recursive, so each component is itself an Inventory and may have its own
		/// Components list.
		/// </summary>
		public List<Inventory> Components { get; set; }

		public int CylinderFillVolume { get; set; }
		
		public string CylinderRentalGroup { get; set; }

		public int DecimalsInQuantity { get; set; }

		public int DecimalsInVolume { get; set; }

		public string Description { get; set; }

		public string Description2 { get; set; }

		public bool DoPrintPricePerVolume { get; set; }

		public bool DoPrintShipsAndReturns { get; set; }

		public bool DoStockTruckUsingRentalBaseItem { get; set; }

		public string DotUnNumber { get; set; }

		public FeeType FeeType { get; set; }

		public FlammabilityLevel FlammabilityLevel { get; set; }

		/// <summary>
		/// Nullable, so an item with no gas mix is told apart from one with an empty Guid.
		/// </summary>
		public Guid? GasMixID { get; set; }

		public Guid InventoryItemId { get; set; }

		public bool IsCylinderExchangeItem { get; set; }

		public bool IsLotTracked { get; set; }

		public bool IsSerialNumberRequired { get; set; }

		public bool IsShelfLifeRequired { get; set; }

		public bool IsVariableVolumeGas { get; set; }

		public bool IsVolumeInQuantity { get; set; }

		public ItemType ItemType { get; set; }

		/// <summary>
		/// Nullable, so a missing list price is distinct from a price of zero.
		/// </summary>
		public decimal? ListPrice { get; set; }

		/// <summary>
		/// Per-location detail for this item, including bin locations, cylinders, lots, rentals and
		/// prices.
		/// </summary>
		public List<InventoryLocation> Locations { get; set; }

		public string ManufacturerPartNumber { get; set; }

		public string NounCode { get; set; }

		public string Part { get; set; }

		public int PriceFactor { get; set; }

		public CodeDescription ProductCategory { get; set; }

		public decimal QuantityDelivered { get; set; }

		public decimal QuantityLoaded { get; set; }

		/// <summary>
		/// GetTruckQuantity copies this into TruckQuantity.Committed, not into a field named
		/// OnOrder.
		/// </summary>
		public decimal QuantityOnOrder { get; set; }

		/// <summary>
		/// GetTruckQuantity copies this into TruckQuantity.TotalOnTruck, alongside the loaded,
		/// unloaded, delivered and returned values.
		/// </summary>
		public decimal QuantityOnTruck { get; set; }

		public decimal QuantityPerAssembly { get; set; }

		public decimal QuantityReturned { get; set; }

		public decimal QuantityStock { get; set; }

		public decimal QuantityUnloaded { get; set; }

		public RetrieveMatchingInventoryType RetrieveMatchingInventoryType { get; set; }

		public string SearchText { get; set; }

		public decimal SpecialFactor { get; set; }

		public string Supplier { get; set; }

		public UnitOfMeasure[] UnitsOfMeasure { get; set; }
	}
}
