using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Extension methods for the <see cref="InventoryLocation"/> class.
    /// </summary>
    public static class InventoryLocationExtensions
    {
        /// <summary>
        /// Takes a price for an inventory location: each price replaces the one held for its unit of measure.
        /// </summary>
        public static void SavePrice(this InventoryLocation inventoryLocation, CustomerPrice inventoryLocationPrice)
        {
            var prices = (inventoryLocationPrice?.Prices ?? new Price[0]).Where(price => price?.UnitOfMeasure != null).ToList();
            inventoryLocation.Prices = (inventoryLocation.Prices ?? new List<Price>())
                .Where(held => !prices.Any(price => price.UnitOfMeasure.Name.Matches(held.UnitOfMeasure?.Name))).Concat(prices).ToList();
        }

        /// <summary>
        /// The price held for the unit of measure, whatever the quantity; null when the location has none.
        /// </summary>
        public static CustomerPrice TryGetPrice(this InventoryLocation inventoryLocation, decimal quantity, string unitOfMeasure)
        {
            var price = inventoryLocation.Prices?.FirstOrDefault(held => held.UnitOfMeasure?.Name.Matches(unitOfMeasure) == true);
            return price == null ? null : new CustomerPrice { Prices = new[] { price } };
        }
    }
}
