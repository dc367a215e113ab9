/*
 * Numbers inventory audit transaction kinds from 1 with explicit anchors, so zero matches no
 * member. Only the two TeP members carry display text.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum InventoryAuditTransactionType
    {
        /// <summary>
        /// Sale is 1 and the members through RadioFrequencyFillCylinders count on to 18; inserting
        /// one among them shifts every later value below 20.
        /// </summary>
        Sale = 1,
        PurchaseOrderReceivings,
        DirectReceivings,
        RegularAdjustment,
        PhysicalInventorySystem,
        TransferPurchaseOrderSystem,
        TransferManual,
        MergeChangeItem,
        ClearyQuantityOnHandPhysicalInventory,
        RentalEquipmentTransfer,
        TransferThroughTransferProgram,
        CorrectPurchaseOrderReceivingsErrors,
        DropshipMID,
        UnpostedPhysicalInventory,
        AceUploadQuantityAdjustment,
        ReworkfromReceivings,
        ReturnGoodsfromReceivings,
        RadioFrequencyFillCylinders,
        /// <summary>
        /// Pinned at 20, leaving 19 unused; TePFill follows as 21 and the from-members run 22 to
        /// 29.
        /// </summary>
        [DescriptionAttribute("TeP-From Vendor")]
        TePReceive = 20,
        [DescriptionAttribute("TeP - Fill")]
        TePFill,
        ExpandedDockTrackingfromEmpty,
        ExpandedDockTrackingfromCustomer,
        ExpandedDockTrackingfromVendor,
        ExpandedDockTrackingfromMaintenance,
        ExpandedDockTrackingfromPlant,
        ExpandedDockTrackingfromFullStorage,
        ExpandedDockTrackingfromEmptyStorage,
        ExpandedDockTrackingfromAdjustment,
        /// <summary>
        /// Pinned at 32, leaving 30 and 31 unused; the to-members run 32 to 39, then Scrap is 40
        /// and ExpandedDockTrackingtoChangeofService 41.
        /// </summary>
        ExpandedDockTrackingtoEmpty = 32,
        ExpandedDockTrackingtoCustomer,
        ExpandedDockTrackingtoVendor,
        ExpandedDockTrackingtoMaintenance,
        ExpandedDockTrackingtoPlant,
        ExpandedDockTrackingtoFullStorage,
        ExpandedDockTrackingtoEmptyStorage,
        ExpandedDockTrackingtoAdjustment,
        Scrap,
        ExpandedDockTrackingtoChangeofService
    }
}
