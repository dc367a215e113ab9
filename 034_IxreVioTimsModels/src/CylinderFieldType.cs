/*
 * Enumerates 27 cylinder fields numbered 0 to 26 in declaration order, with no None member, so an
 * unset value reads as Customer; inserting a member renumbers every one after it.
 */
namespace IxreVio.Tims.Models
{
    public enum CylinderFieldType
    {
        Customer, 
        DateSentToVendor, 
        DotNumber, 
        Exchange,
        LotNumber,
        SupplierPart,
        Location,
        LotNumberExpirationDate,
        ManufacturersCode,
        ManufacturersDate,
        ManufacturersSerialNumber,
        ManufacturersSerialNumberVerify,
        Ownership,
        Plus,
        Quantity,
        ReceivingLocation, 
        RetestDate,
        ShelfLifeDate,
        Star,
        TagId,
        Truck,
        Vendor, 
        Volume,
        WorkFlowState,
        OriginalManufactureDate,
        PurchaseOrderNumber,
        Notes
    }
}
