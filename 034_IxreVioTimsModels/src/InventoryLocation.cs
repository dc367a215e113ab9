/*
 * Holds one item's stock at one location: up to five bin slots, quantities on hand and committed,
 * and the cylinders, lots, rentals, hardgood serials and prices found there. Inventory.Locations
 * holds one of these per location.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.Models
{
	public class InventoryLocation
	{
		public string BinLocation1 { get; set; }

		public string BinLocation2 { get; set; }

		public string BinLocation3 { get; set; }

		public string BinLocation4 { get; set; }

		public string BinLocation5 { get; set; }

		public List<Cylinder> Cylinders { get; set; }

		public string CylinderWorkflow { get; set; }

		public string Description { get; set; }

		public List<HardgoodSerialNumber> HardgoodSerialNumbers { get; set; }

		/// <summary>
		/// The owning Inventory record's id; InventoryLocationId below identifies this location
		/// entry itself.
		/// </summary>
		public Guid InventoryId { get; set; }

		public Guid InventoryLocationId { get; set; }

		public bool IsQuantityControlled { get; set; }

		public bool IsTagIdRequired { get; set; }

		public string Location { get; set; }

		public List<Lot> Lots { get; set; }

		public string Part { get; set; }

		/// <summary>
		/// The customer's prices at this location, one per unit of measure (SavePrice).
		/// </summary>
		public List<Price> Prices { get; set; }

		public decimal QuantityCommitted { get; set; }

		public decimal QuantityOnHand { get; set; }

		public List<Rental> Rentals { get; set; }

		public string Supplier { get; set; }
	}
}
