/*
 * Lists application modes, most with the display text shown for them. Members count up from 0 in
 * declaration order, so inserting one before Settings renumbers every later one up to Settings.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum ApplicationModeType
    {
        /// <summary>
        /// Menu is value 0, so a default ApplicationModeType is Menu rather than None, and it
        /// displays as Home.
        /// </summary>
        [DescriptionAttribute("Home")] Menu,
        [DescriptionAttribute("Customers")] Customers,
        [DescriptionAttribute("Prospects")] Prospects,
        [DescriptionAttribute("Contacts")] Contacts,
        /// <summary>
        /// Inventory and Cylinders both display Inquiry, so the description alone cannot tell these
        /// two modes apart.
        /// </summary>
        [DescriptionAttribute("Inquiry")] Inventory,
        [DescriptionAttribute("Tasks")] Tasks,
        [DescriptionAttribute("Quick Order")] QuickOrder,
        [DescriptionAttribute("Inquiry")] Cylinders,
        [DescriptionAttribute("Transfers")] Transfers,
        [DescriptionAttribute("Trucks")] Trucks,
        [DescriptionAttribute("Attach Tags")] AttachTags,
        AttachTagsDetailPage,
        [DescriptionAttribute("Verify/Change")] VerifyChangeTags,
        VerifyChangeDetailPage,
        VerifyChangeDisplayPage,
        [DescriptionAttribute("Fill")] FillCylinders,
        [DescriptionAttribute("Transfer")] TransferCylinders,
        [DescriptionAttribute("Transition")] TransitionCylinders,
        [DescriptionAttribute("Requalify")] RequalifyCylinders,
        [DescriptionAttribute("From Vendor")] ReceivingFromVendor,
        [DescriptionAttribute("To Vendor")] ShipToVendor,
        [DescriptionAttribute("Physical")] PhysicalInventory,
        [DescriptionAttribute("Settings")] Settings,
        /// <summary>
        /// None is pinned at 999, so the members after it run from OrderHistory at 1000 to Shortcut
        /// at 1013, apart from the 0 to 22 run above.
        /// </summary>
        None = 999,
        OrderHistory,
        Administration,
        OrderMaintenanceLocateByContact,
        OrderMaintenanceLocateByItem,
        OrderMaintenanceLocateOrder,
        AddCustomer,
        AddProspect,
        BulkTransfer,
        Cascade,
        Recertify,
        RetireCylinder,
        Utility,
        EvaluateDot493Regulations,
        Shortcut
    }
}
