/*
 * Formats units of measure and inventory items for display, and reads a unit of measure by index
 * with a fallback. GetUnitOfMeasure and GetUnitOfMeasureCountString share the same check. When the
 * array is null or the index is at or past its end, they return a new empty UnitOfMeasure or an
 * empty string.
 */
using System;

using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.Models
{
    public static class InventoryItemExtensions
    {
        public static string FormattedUnitOfMeasure(this UnitOfMeasure uom)
        {
            // Produces "Name (Count)", formatting the count the default way.
            return string.Format("{0} ({1})", uom.Name.NullTrim(), uom.Count);
        }

        public static string FormattedUnitOfMeasure(this UnitOfMeasure uom, int decimalsInQuantity)
        {
            // Same layout as the overload above, but the count is written with decimalsInQuantity
            // decimal places.
            return uom.Name.NullTrim() + " (" + uom.Count.ToStringUsingDecimalPlaces(decimalsInQuantity) + ")";
        }

        public static string FullDescription(this Inventory item)
        {
            // Description2 is appended after a space only when both descriptions have text after
            // trimming. Otherwise only the trimmed Description is returned, even when Description
            // is empty and Description2 has text.
            return (string.IsNullOrEmpty(item.Description.NullTrim()) || string.IsNullOrWhiteSpace(item.Description2.NullTrim())) ?
                item.Description.NullTrim() :
                item.Description.NullTrim() + " " + item.Description2.NullTrim();
        }

        public static UnitOfMeasure GetUnitOfMeasure(this Inventory item, int uomIndex)
        {
            UnitOfMeasure uom = new UnitOfMeasure();

            if (item.UnitsOfMeasure != null && item.UnitsOfMeasure.Length > uomIndex)
            {
                uom = item.UnitsOfMeasure[uomIndex];
            }
            return uom;
        }

        public static string GetUnitOfMeasureCountString(this Inventory item, int uomIndex)
        {
            string uomCount = string.Empty;

            if (item.UnitsOfMeasure != null && item.UnitsOfMeasure.Length > uomIndex)
            {
                // The count is formatted using the item's own DecimalsInQuantity.
                uomCount = item.UnitsOfMeasure[uomIndex].Count.ToString(item.DecimalsInQuantity, string.Empty, string.Empty);
            }
            return uomCount;
        }

        public static string SupplierPart(this Inventory item)
        {
            return DataFormatter.FormatSupplierPart(item.Supplier, item.Part);
        }

        public static string SupplierPartUpper(this Inventory item)
        {
            // ToUpper with no arguments uses the current culture.
            return item.SupplierPart().ToUpper();
        }
    }
}
