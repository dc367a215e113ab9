/*
 * Names nine ways a scan can match inventory, each with display text, numbered 0 to 8 with
 * SupplierPart as the default.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum InventoryMatchType
    {
        /// <summary>
        /// These sequential values differ from the same-named RetrieveMatchingInventoryType flags
        /// (LotNumber is 8 here, 256 there), so converting needs a mapping, not a cast.
        /// </summary>
        [DescriptionAttribute("Supplier/Part")]
        SupplierPart,
        [DescriptionAttribute("Mfg Number")]
        ManufacturersNumber,
        [DescriptionAttribute("UPC")]
        UniversalProductCode,
        [DescriptionAttribute("Cylinder Mfg Serial Number")]
        CylinderManufacturerSerialNumber,
        [DescriptionAttribute("Cylinder Barcode")]
        CylinderBarcode,
        [DescriptionAttribute("Serial Number")]
        HardgoodSerialNumber,
        [DescriptionAttribute("Rental Serial Number")]
        RentalSerialNumber,
        [DescriptionAttribute("Rental Number")]
        RentalNumber,
        [DescriptionAttribute("Lot Number")]
        LotNumber
    }
}
