using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Extension methods for the <see cref="InventoryLocation"/> class.
    /// </summary>
    public static class InventoryLocationExtensions
    {
        /// <summary>
        /// Takes a price for an inventory location.
        /// </summary>
        public static void SavePrice(this InventoryLocation inventoryLocation, CustomerPrice inventoryLocationPrice)
        {
        }

        /// <summary>
        /// Returns a new CustomerPrice every time, whatever the quantity or unit.
        /// </summary>
        public static CustomerPrice TryGetPrice(this InventoryLocation inventoryLocation, decimal quantity, string unitOfMeasure)
        {
            return new CustomerPrice();
        }
    }
}
