/*
 * Converts between the app's inventory, order, cylinder, truck-order, order-history and
 * physical-count models by copying fields and deriving quantities. Most methods read only an
 * item's first location and its first units of measure. TranslateInventoryItemToOrderLine builds a
 * fresh line with zero quantities. TranslateInventoryLocationToOrderLine applies a location, price
 * and order quantity to an existing line. Order-line quantities follow one rule throughout:
 * shipped equals Quantity, and backordered is ordered minus shipped. Several methods write back
 * into the Inventory they are given or that a line holds.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.Models
{
	public static class ModelTranslator
	{
		/// <summary>
		/// Copies tracking entries from the first location of fromItemitem into the first location
		/// of toItemitem; indexing [0] throws if either item has no location. Only one kind of
		/// entry is merged, chosen by what the source has: serial numbers first, else rentals, else
		/// cylinders. If the source has both serials and cylinders, only the serials move. Source
		/// entries are added to the target list itself, not rebuilt.
		/// </summary>
		public static void MergeInventoryItemTrackingInformation(this Inventory toItemitem, Inventory fromItemitem)
		{
			var toItemLocation = toItemitem.Locations[0];
			var fromItemLocation = fromItemitem.Locations[0];

			if (fromItemLocation.HardgoodSerialNumbers.HasData())
			{
				// The target list may be null, so it is created before Any and Add run on it.
				if (toItemLocation.HardgoodSerialNumbers == null)
					toItemLocation.HardgoodSerialNumbers = new List<HardgoodSerialNumber>();

				foreach (var serialNumber in fromItemLocation.HardgoodSerialNumbers)
				{
					// Duplicates are judged by Matches on the serial number. Because the target
					// list grows as entries are added, a value repeated within the source is also
					// added only once.
					if (!toItemLocation.HardgoodSerialNumbers.Any(serial => serial.SerialNumber.Matches(serialNumber.SerialNumber)))
					{
						toItemLocation.HardgoodSerialNumbers.Add(serialNumber);
					}
				}
			}
			else if (fromItemLocation.Rentals.HasData())
			{
				if (toItemLocation.Rentals == null)
					toItemLocation.Rentals = new List<Rental>();

				foreach (var rentalInfo in fromItemLocation.Rentals)
				{
					// Rentals are keyed by RentalNumber.
					if (!toItemLocation.Rentals.Any(rental => rental.RentalNumber.Matches(rentalInfo.RentalNumber)))
					{
						toItemLocation.Rentals.Add(rentalInfo);
					}
				}
			}
			else if (fromItemLocation.Cylinders.HasData())
			{
				if (toItemLocation.Cylinders == null)
					toItemLocation.Cylinders = new List<Cylinder>();

				foreach (var cylinderInfo in fromItemLocation.Cylinders)
				{
					// Cylinders are keyed by Barcode.
					if (!toItemLocation.Cylinders.Any(cylinder => cylinder.Barcode.Matches(cylinderInfo.Barcode)))
					{
						toItemLocation.Cylinders.Add(cylinderInfo);
					}
				}
			}
		}

		/// <summary>
		/// Fills an existing cylinder from item-level settings. Both CylinderVolume and
		/// SpecialFactor take the item's SpecialFactor.
		/// </summary>
		public static void TranslateInventoryItemToCylinder(this Inventory item, Cylinder cylinder)
		{
			cylinder.CylinderVolume = item.SpecialFactor;
			cylinder.DecimalsInVolume = item.DecimalsInVolume;
			cylinder.IsLotTracked = item.IsLotTracked;
			cylinder.IsVariableVolumeGas = item.IsVariableVolumeGas;
			cylinder.IsVolumeInQuantity = item.IsVolumeInQuantity;
			cylinder.ItemDescription = item.Description;
			cylinder.Part = item.Part;
			cylinder.SpecialFactor = item.SpecialFactor;
			cylinder.Supplier = item.Supplier;

			if (item.UnitsOfMeasure.HasData())
			{
				// Units are mapped by position and any entry after the third is ignored. For [EA,
				// CS with Count 12], UnitOfMeasure becomes EA and UnitOfMeasure2 becomes CS with
				// count 12. UnitOfMeasure3 keeps whatever the cylinder already held. The first
				// unit's Count is not copied.
				for (var index = 0; index < item.UnitsOfMeasure.Length; index++)
				{
					if (index == 0)
						cylinder.UnitOfMeasure = item.UnitsOfMeasure[index].Name;
					else if (index == 1)
					{
						cylinder.UnitOfMeasure2 = item.UnitsOfMeasure[index].Name;
						cylinder.UnitOfMeasure2Count = item.UnitsOfMeasure[index].Count;
					}
					else if (index == 2)
					{
						cylinder.UnitOfMeasure3 = item.UnitsOfMeasure[index].Name;
						cylinder.UnitOfMeasure3Count = item.UnitsOfMeasure[index].Count;
					}
				}
			}

			// With no locations, the cylinder's Location is left unchanged.
			var location = item.Locations.HasData() ? item.Locations[0] : null;

			if (location != null)
				cylinder.Location = location.Location;
		}

		/// <summary>
		/// Wraps the item as BackingObject. Location and tag-id fields are set only when the item
		/// has a location, and otherwise keep their defaults.
		/// </summary>
		public static InventoryItemBase TranslateInventoryItemToInventoryItemBase(Inventory item)
		{
			var hardgood = new InventoryItemBase
			{
				BackingObject = item,
				Part = item.Part,
				Supplier = item.Supplier
			};

			var location = item.Locations.HasData() ? item.Locations[0] : null;

			if (location != null)
			{
				hardgood.IsTagIdRequired = location.IsTagIdRequired;
				hardgood.Location = location.Location;
			}

			return hardgood;
		}

		/// <summary>
		/// Builds a new order line in the New state with a fresh id. Unit count is 1 and the unit
		/// is the item's first unit name, or an empty string if it has none. The line's Item refers
		/// to the same Inventory that was passed in.
		/// </summary>
		public static OrderLine TranslateInventoryItemToOrderLine(this Inventory item)
		{
			var location = item.Locations.HasData() ? item.Locations[0] : null;

			var line = new OrderLine
			{
				DecimalsInPrice = Convert.ToInt32(item.PriceFactor),
				DecimalsInQuantity = item.DecimalsInQuantity,
				DecimalsInVolume = item.DecimalsInVolume,
				Description = string.Concat(item.Description.NullTrim(), " ", item.Description2.NullTrim()).Trim(),
				IsCylinderExchangeItem = item.IsCylinderExchangeItem,
				IsLotTracked = item.IsLotTracked,
				IsSerialTracked = item.IsSerialNumberRequired,
				IsVariableVolumeGas = item.IsVariableVolumeGas,
				IsVolumeInQuantity = item.IsVolumeInQuantity,
				Item = item,
				ItemType = item.ItemType,
				OrderLineId = Guid.NewGuid(),
				OrderLineState = ObjectStateType.New,
				Part = item.Part.NullTrim(),
				PrintShipsReturns = item.DoPrintShipsAndReturns,
				SpecialFactor = item.SpecialFactor,
				Supplier = item.Supplier.NullTrim(),
				UnitOfMeasure = item.UnitsOfMeasure.HasData() ? item.UnitsOfMeasure[0].Name : string.Empty,
				UnitOfMeasureCount = 1,
				UnitsOfMeasure = item.UnitsOfMeasure?.ToList() ?? new List<UnitOfMeasure>(),
				Volume = item.SpecialFactor
			};

			if (location != null)
			{
				line.InventoryLocationId = location.InventoryLocationId;
				line.InventoryLocationId = location.InventoryLocationId;
				line.IsQuantityControlled = location.IsQuantityControlled;
				line.IsTagIdRequired = location.IsTagIdRequired;
				line.Location = location.Location;
				// Available is on hand minus committed, so it goes negative when more is committed
				// than held.
				line.QuantityAvailable = location.QuantityOnHand - location.QuantityCommitted;

				// A serial number is pre-filled only when the item requires one and its location
				// holds exactly one, so the choice is unambiguous.
				if (item.IsSerialNumberRequired && location.HardgoodSerialNumbers != null && location.HardgoodSerialNumbers.Count == 1)
				{
					foreach (var serialNumber in location.HardgoodSerialNumbers)
					{
						line.HardgoodSerialNumbers.Add(new OrderLineHardgoodSerialNumber {SerialNumber = serialNumber.SerialNumber});
					}
				}
			}

			var defaultQuantity = (decimal)0;

			// With the default of zero, every path leaves Quantity at 0. For example, an available
			// quantity of -3 first gives 3, then the check below resets it to 0 because -3 < 1.
			if (line.IsQuantityControlled && line.QuantityAvailable < defaultQuantity)
			{
				line.Quantity = defaultQuantity - line.QuantityAvailable;

				if (line.QuantityAvailable < 1)
					line.Quantity = 0;
			}
			else
				line.Quantity = defaultQuantity;

			// For gas items, one cylinder counts as shipped only when ships/returns print and
			// Quantity is nonzero. Returned cylinders always start at 0.
			if (item.ItemType == ItemType.Gas)
			{
				if (line.PrintShipsReturns)
				{
					line.CylindersShipped = line.Quantity == 0 ? 0 : 1;
				}

				line.CylindersReturned = 0;
			}

			// Ordered, shipped and backordered all come out as 0 here, since Quantity is 0.
			line.QuantityOrdered = defaultQuantity;
			line.QuantityShipped = line.Quantity;
			line.QuantityBackordered = line.QuantityOrdered - line.QuantityShipped;

			// line.Item is the passed-in item, so this only replaces a null Locations with an
			// empty list. Later code can then index or replace the list without a null check.
			if (item.Locations == null)
				line.Item.Locations = new List<InventoryLocation>();
			else
				line.Item.Locations = item.Locations;

			return line;
		}

		/// <summary>
		/// The lots the items hold at their locations, as lot choices.
		/// </summary>
		public static List<LotTrackingInformationResponse> TranslateInventoryItemsToLots(IEnumerable<Inventory> items)
		{
			// Flattens every location's lots across all items, treating a null location or lot
			// list as empty. No items therefore gives an empty list. ManufacturersLotNumber is
			// carried into ManufacturerLotNumber.
			return items.SelectMany(item => item.Locations ?? new List<InventoryLocation>()).SelectMany(location => location.Lots ?? new List<Lot>())
				.Select(lot => new LotTrackingInformationResponse { LotNumber = lot.LotNumber, ManufacturerLotNumber = lot.ManufacturersLotNumber, QuantityReceived = lot.QuantityReceived, QuantitySold = lot.QuantitySold, AdjustmentQuantity = lot.AdjustmentQuantity }).ToList();
		}

		/// <summary>
		/// Applies a chosen location, its price for the line's unit of measure and the order quantity
		/// to an existing line.
		/// </summary>
		public static void TranslateInventoryLocationToOrderLine(this InventoryLocation location, OrderLine line, decimal orderQuantity)
		{
			// The price is looked up for the order quantity and the line's current unit, and the
			// first entry of Prices is used. When no price is found, the line's existing price and
			// cost stay as they were.
			var price = location.TryGetPrice(orderQuantity, line.UnitOfMeasure)?.Prices[0];
			if (price != null)
			{
				line.ItemPrice = price.UnitPrice;
				line.Cost = price.UnitCost;
			}

			line.Location = location.Location;
			line.IsQuantityControlled = location.IsQuantityControlled;
			line.QuantityAvailable = location.QuantityOnHand - location.QuantityCommitted;

			// With an Override backorder type, the quantity fields are left as they were and only
			// the location-related fields below change.
			if (line.BackorderType != BackorderType.Override)
			{
				// Only quantity-controlled lines are capped by stock. Ordering 10 with 4 available
				// ships 4 and backorders 6. With 0.5 available, 0 ships and 10 are backordered. A
				// line that is not quantity-controlled ships the full 10 whatever the stock.
				if (line.IsQuantityControlled && line.QuantityAvailable < orderQuantity)
				{
					line.Quantity = line.QuantityAvailable < 1 ? 0 : line.QuantityAvailable;
				}
				else
				{
					line.Quantity = orderQuantity;
				}

				line.QuantityOrdered = orderQuantity;
				line.QuantityShipped = line.Quantity;
				line.QuantityBackordered = line.QuantityOrdered - line.QuantityShipped;
			}

			// Replaces the held item's location list with just the chosen location. This changes
			// the Inventory object the line refers to.
			line.Item.Locations = new List<InventoryLocation> { location };
			line.IsTagIdRequired = location.IsTagIdRequired;
			line.InventoryLocationId = location.InventoryLocationId;

			// Volume uses QuantityShipped. For example, SpecialFactor 300, count 1 and 2 shipped
			// give 600. Under Override, QuantityShipped is the value the line already had.
			if (line.IsVariableVolumeGas)
				line.Volume = line.SpecialFactor * line.UnitOfMeasureCount * line.QuantityShipped;
		}

		/// <summary>
		/// Uses the history line with the latest InvoiceDate. With no history lines, it passes null
		/// and the overload falls back to defaults.
		/// </summary>
		public static Inventory TranslateOrderHistoryToInventoryItem(OrderHistory orderHistory)
		{
			OrderLineHistory firstOrderLineHistory = null;
			if (orderHistory.OrderLineHistory != null && orderHistory.OrderLineHistory.Any())
			{
				firstOrderLineHistory = orderHistory.OrderLineHistory.OrderByDescending(line => line.InvoiceDate).First();
			}

			return TranslateOrderHistoryToInventoryItem(orderHistory, firstOrderLineHistory);
		}

		/// <summary>
		/// With a null firstLine, the decimals, prices and volume become 0 and printing is false.
		/// The item then gets a single "EA" unit with count 1. VolumeFlag equal to 1 sets both the
		/// variable-volume and volume-in-quantity flags; a null line compares as false. A missing
		/// InventoryItemId becomes Guid.Empty, and no locations are created.
		/// </summary>
		public static Inventory TranslateOrderHistoryToInventoryItem(OrderHistory orderHistory, OrderLineHistory firstLine)
		{
			var inventory = new Inventory
			{
				Components = new List<Inventory>(),
				DecimalsInQuantity = firstLine?.DecimalsInQuantity ?? 0,
				DecimalsInVolume = firstLine?.DecimalsInVolume ?? 0,
				Description = orderHistory.Description1.NullTrim(),
				Description2 = orderHistory.Description2.NullTrim(),
				DoPrintShipsAndReturns = firstLine?.PrintShipsReturns ?? false,
				InventoryItemId = orderHistory.InventoryItemId ?? Guid.Empty,
				IsVariableVolumeGas = firstLine?.VolumeFlag == 1,
				IsVolumeInQuantity = firstLine?.VolumeFlag == 1,
				ItemType = orderHistory.ItemType,
				ListPrice = firstLine?.Price ?? 0,
				Part = orderHistory.Part,
				PriceFactor = firstLine?.DecimalsInPrice ?? 0,
				SpecialFactor = firstLine?.Volume ?? 0,
				Supplier = orderHistory.Supplier,
				UnitsOfMeasure = firstLine != null ? new UnitOfMeasure[]
				{
					new UnitOfMeasure
					{
						Count = 1,
						Name = firstLine.UnitOfMeasure
					}
				} : new UnitOfMeasure[]
				{
					new UnitOfMeasure
					{
						Count = 1,
						Name = "EA"
					}
				}
			};

			return inventory;
		}

        /// <summary>
        /// Builds a cylinder from a gas serial entry; the gas serial number becomes the Barcode.
        /// </summary>
        public static Cylinder TranslateOrderLineGasSerialNumberToCylinder(this OrderLineGasSerialNumber gasSerialNumber)
        {
            return new Cylinder
            {
	            Barcode = gasSerialNumber.GasSerialNumber,
                CylinderVolume = gasSerialNumber.Volume,
	            GasLotNumber = gasSerialNumber.LotNumber,
	            IsCylinderExchangeItem = gasSerialNumber.IsCylinderExchange,
	            IsRedTagged = gasSerialNumber.IsRedTagged,
	            ManufacturerCode = gasSerialNumber.ManufacturerCode,
	            ManufacturerSerialNumber = gasSerialNumber.ManufacturerSerialNumber,
	            OverrideItem = gasSerialNumber.OverrideItem,
	            RequiresAcknowledgement = gasSerialNumber.RequiresAcknowledgement,
	            ReturnFull = gasSerialNumber.ReturnFull,
	            TaggedType = gasSerialNumber.TaggedType
            };
        }

        /// <summary>
        /// Rebuilds an item from a line, using a single synthesized location and a single unit with
        /// count 1 named after the line's current unit. Other units the line listed are not kept.
        /// The line's ItemPrice becomes ListPrice.
        /// </summary>
        public static Inventory TranslateOrderLineToInventoryItem(OrderLine line)
        {
            return new Inventory
            {
                CylinderRentalGroup = line.CylinderRentalGroup,
                DecimalsInQuantity = line.DecimalsInQuantity,
                DecimalsInVolume = line.DecimalsInVolume,
                Description = line.Description,
                Description2 = line.Description2,
                DoPrintShipsAndReturns = line.PrintShipsReturns,
                IsCylinderExchangeItem = line.IsCylinderExchangeItem,
                IsLotTracked = line.IsLotTracked,
                IsSerialNumberRequired = line.IsSerialTracked,
                IsVariableVolumeGas = line.IsVariableVolumeGas,
                IsVolumeInQuantity = line.IsVolumeInQuantity,
                ItemType = line.ItemType,
                ListPrice = line.ItemPrice,
                Locations = new List<InventoryLocation>
                {
                    new InventoryLocation
                    {
                        IsQuantityControlled = line.IsQuantityControlled,
                        IsTagIdRequired = line.IsTagIdRequired,
                        Location = line.Location
                    }
                },
                Part = line.Part,
                PriceFactor = line.DecimalsInPrice,
                SpecialFactor = line.SpecialFactor,
                Supplier = line.Supplier,
                UnitsOfMeasure = new UnitOfMeasure[]
                {
                    new UnitOfMeasure
                    {
                        Count = 1,
                        Name = line.UnitOfMeasure
                    }
                }
            };
        }

		/// <summary>
		/// Rebuilds an item from a count detail, with one location holding the bin and location.
		/// The product category is wrapped with only its Code set.
		/// </summary>
		public static Inventory TranslateToInventory(this PhysicalInventoryHardgoodDetail physicalInventoryHardgoodDetail)
		{
			return new Inventory
			{
				DecimalsInQuantity = physicalInventoryHardgoodDetail.DecimalsInQuantity,
				Description = physicalInventoryHardgoodDetail.Description.NullTrim(),
				Description2 = physicalInventoryHardgoodDetail.Description2.NullTrim(),
				Locations = new List<InventoryLocation>
				{
					new InventoryLocation
					{
						BinLocation1 = physicalInventoryHardgoodDetail.BinLocation,
						Location = physicalInventoryHardgoodDetail.Location
					}
				},
				Part = physicalInventoryHardgoodDetail.Part.NullTrim(),
				ProductCategory = new CodeDescription
				{
					Code = physicalInventoryHardgoodDetail.ProductCategory
				},
				Supplier = physicalInventoryHardgoodDetail.Supplier.NullTrim(),
				UnitsOfMeasure = physicalInventoryHardgoodDetail.UnitofMeasures
			};
		}

		/// <summary>
		/// Starts a new count with CountAction NewCount and an empty detail id. First() throws when
		/// the item has no locations, and ProductCategory must be non-null.
		/// </summary>
		public static PhysicalInventoryHardgoodDetail TranslateToPhysicalInventoryHardgoodDetail(Inventory inventory)
		{
			var physicalInventoryHardgoodDetail = new PhysicalInventoryHardgoodDetail
			{
				CountAction = UpdateCountAction.NewCount,
				DecimalsInQuantity = inventory.DecimalsInQuantity,
				Description = inventory.Description.NullTrim(),
				Description2 = inventory.Description2.NullTrim(),
				Location = inventory.Locations.First().Location,
				Part = inventory.Part.NullTrim(),
				PhysicalInventoryDetailId = Guid.Empty,
				ProductCategory = inventory.ProductCategory.Code,
				Supplier = inventory.Supplier.NullTrim(),
				UnitofMeasures = inventory.UnitsOfMeasure
			};

			// On-hand and committed quantities come from the first location.
			var firstLocation = inventory.Locations.FirstOrDefault();

			if (firstLocation != null)
			{
				physicalInventoryHardgoodDetail.QuantityOnHand = firstLocation.QuantityOnHand;
				physicalInventoryHardgoodDetail.CommittedQuantity = firstLocation.QuantityCommitted;
			}

			return physicalInventoryHardgoodDetail;
		}

		/// <summary>
		/// Rebuilds an item from a truck line, turning its gas serials into cylinders and its
		/// rental assets into rentals. Missing serial or rental lists become empty, and a missing
		/// location id becomes Guid.Empty. UnitsOfMeasure must be non-null for ToArray.
		/// </summary>
		public static Inventory TranslateTruckOrderLineToInventoryItem(TruckOrderLine orderLine)
		{
			return new Inventory
			{
				DecimalsInVolume = orderLine.DecimalsInVolume,
				Description = orderLine.Description,
				DoPrintShipsAndReturns = orderLine.PrintShipReturns,
				FeeType = _TranslateItemTypeToFeeType(orderLine.ItemType),
				IsLotTracked = orderLine.IsLotTracked,
				IsSerialNumberRequired = orderLine.IsSerialNumberRequired,
				IsVariableVolumeGas = orderLine.IsVariableVolumeGas,
				ItemType = orderLine.ItemType,
				Locations = new List<InventoryLocation>
				{
					new InventoryLocation
					{
						Cylinders = orderLine.GasSerialNumbers?.Select(serial => new Cylinder
						{
							Barcode = serial.GasSerialNumber,
							ManufacturerSerialNumber = serial.ManufacturerSerialNumber,
							ShipOrReturn = serial.ShipOrReturnItem
						}).ToList() ?? new List<Cylinder>(),
						InventoryLocationId = orderLine.InventoryLocationId ?? Guid.Empty,
						IsTagIdRequired = orderLine.IsTagIdRequired,
						Location = orderLine.Location,
						Rentals = orderLine.RentalAssetNumbers?.Select(rental => new Rental
						{
							RentalNumber = rental.RentalNumber,
							SerialNumber = rental.SerialNumber,
							ShipOrReturn = rental.ShipOrReturn
						}).ToList() ?? new List<Rental>()
					}
				},
				Part = orderLine.Part,
				Supplier = orderLine.Supplier,
				UnitsOfMeasure = orderLine.UnitsOfMeasure.ToArray()
			};
		}

		/// <summary>
		/// Builds a new order line in the New state from a truck line, with unit count 1.
		/// </summary>
		public static OrderLine TranslateTruckOrderLineToOrderLine(TruckOrderLine truckOrderLine)
		{
			var orderLine = new OrderLine
			{
				DecimalsInVolume = truckOrderLine.DecimalsInVolume,
				Description = truckOrderLine.Description.NullTrim(),
				InventoryLocationId = truckOrderLine.InventoryLocationId,
				IsLotTracked = truckOrderLine.IsLotTracked,
				IsSerialTracked = truckOrderLine.IsSerialNumberRequired,
				IsTagIdRequired = truckOrderLine.IsTagIdRequired,
				IsVariableVolumeGas = truckOrderLine.IsVariableVolumeGas,
				ItemType = truckOrderLine.ItemType,
				Location = truckOrderLine.Location,
				OrderLineId = Guid.NewGuid(),
				OrderLineState = ObjectStateType.New,
				Part = truckOrderLine.Part,
				PrintShipsReturns = truckOrderLine.PrintShipReturns,
				Supplier = truckOrderLine.Supplier.NullTrim(),
				UnitOfMeasure = string.IsNullOrEmpty(truckOrderLine.UnitOfMeasure.NullTrim()) ? truckOrderLine.UnitsOfMeasure.First().Name : truckOrderLine.UnitOfMeasure,
				UnitOfMeasureCount = 1,
				UnitsOfMeasure = truckOrderLine.UnitsOfMeasure?.ToList() ?? new List<UnitOfMeasure>(),
				Volume = truckOrderLine.Volume
			};

			// Shipped takes the line's Quantity, set from the truck line, so backordered is
			// derived from that value.
			orderLine.Quantity = truckOrderLine.Quantity;
			orderLine.QuantityOrdered = truckOrderLine.Quantity;
			orderLine.QuantityShipped = orderLine.Quantity;
			orderLine.QuantityBackordered = orderLine.QuantityOrdered - orderLine.QuantityShipped;
			// Cylinder counts are taken from the truck line as is, not derived from Quantity.
			orderLine.CylindersReturned = truckOrderLine.CylindersReturned;
			orderLine.CylindersShipped = truckOrderLine.CylindersShipped;

			return orderLine;
		}

		/// <summary>
		/// Fee items map to an Order fee; every other item type maps to None.
		/// </summary>
		private static FeeType _TranslateItemTypeToFeeType(ItemType itemType)
		{
			switch (itemType)
			{
				case ItemType.Fee:
					return FeeType.Order;

				default:
					return FeeType.None;
			}
		}

		/// <summary>
		/// Inventory and AssemblyManualOrStandardContract both map to Assembly, and
		/// AssemblyComponentsOrStandardManual maps to Component. Any other source gives None.
		/// </summary>
		private static AssemblyPriceSourceType _TranslateToAssemblyPricingSource(OrderLinePricingSource orderLinePricingSource)
		{
			switch (orderLinePricingSource)
			{
				case OrderLinePricingSource.Inventory:
					return AssemblyPriceSourceType.Assembly;

				case OrderLinePricingSource.AssemblyComponentsOrStandardManual:
					return AssemblyPriceSourceType.Component;

				case OrderLinePricingSource.AssemblyManualOrStandardContract:
					return AssemblyPriceSourceType.Assembly;
			}

			return AssemblyPriceSourceType.None;
		}

		/// <summary>
		/// Assembly maps back to Inventory and Component to AssemblyComponentsOrStandardManual;
		/// anything else gives Inventory. A round trip is therefore lossy:
		/// AssemblyManualOrStandardContract goes to Assembly and then to Inventory.
		/// </summary>
		private static OrderLinePricingSource _TranslateToOrderLinePricingSource(AssemblyPriceSourceType assemblyPricingSource)
		{
			switch (assemblyPricingSource)
			{
				case AssemblyPriceSourceType.Assembly:
					return OrderLinePricingSource.Inventory;

				case AssemblyPriceSourceType.Component:
					return OrderLinePricingSource.AssemblyComponentsOrStandardManual;
			}

			return OrderLinePricingSource.Inventory;
		}
	}
}
