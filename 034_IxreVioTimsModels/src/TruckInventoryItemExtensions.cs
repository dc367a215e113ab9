/*
 * Maps an Inventory item's truck quantity fields into a new TruckQuantity, with QuantityOnOrder
 * becoming Committed.
 */
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
	public static class TruckInventoryItemExtensions
	{
		public static TruckQuantity GetTruckQuantity(this Inventory item)
		{
			return new TruckQuantity()
			{
				Loaded = item.QuantityLoaded,
				Unloaded = item.QuantityUnloaded,
				Delivered = item.QuantityDelivered,
				Returned = item.QuantityReturned,
				TotalOnTruck = item.QuantityOnTruck,
				Committed = item.QuantityOnOrder
			};
		}
	}
}
