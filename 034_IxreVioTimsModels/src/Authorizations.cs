/*
 * Lists 25 authorizations numbered 0 to 24 in declaration order, with no None member, so an unset
 * value reads as QuickOrder; reordering members changes their numbers.
 */
namespace IxreVio.Tims.Models
{
    public enum Authorizations
    {
        QuickOrder,
        AddProspects,
        CylinderInquiry,
        Trucks,
        WarehouseTransfers,
        AttachTags,
        VerifyChangeCylinders,
        FillCylinders,
        TransferCylinders,
        TransitionCylinders,
        RequalifyCylinders,
        ReceiveFromVendor,
        ShipToVendor,
        PhysicalInventory,
        CylinderMaintenance,
        CylinderRepairAssembly,
        CylinderSalesOrders,
        CylinderShipping,
        CylindersRMA,
        CylindersSalesReceipts,
        CylindersSellLocal,
        Customers,
        Contacts,
        Tasks,
        Inventory
    }
}
