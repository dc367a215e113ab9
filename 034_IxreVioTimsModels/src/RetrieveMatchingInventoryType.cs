/*
 * Combinable flags with one bit per match kind, from SupplierPart at 1 to
 * SerialBarcodeFormattedMatch at 1024.
 */
using System;

namespace IxreVio.Tims.Models
{
    [Flags]
    public enum RetrieveMatchingInventoryType
    {
        None = 0,
        SupplierPart = 1 << 0,
        ManufacturersNumber = 1 << 1,
        UniversalProductCode = 1 << 2,
        CylinderManufacturerSerialNumber = 1 << 3,
        CylinderBarcode = 1 << 4,
        HardgoodSerialNumber = 1 << 5,
        RentalSerialNumber = 1 << 6,
        RentalNumber = 1 << 7,
        LotNumber = 1 << 8,
        AssociatedItems = 1 << 9,
        SerialBarcodeFormattedMatch = 1 << 10,
        /// <summary>
        /// MultipleMatch is the union 1 | 2 | 4 = 7, so HasFlag(MultipleMatch) holds only when all
        /// three bits are set.
        /// </summary>
        MultipleMatch = SupplierPart | ManufacturersNumber | UniversalProductCode
    }
}
