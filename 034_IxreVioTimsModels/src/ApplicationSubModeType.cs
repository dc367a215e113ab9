/*
 * Names the sub-modes within application modes, each with display text except None, which is zero
 * and therefore the default. Members count from 0 in declaration order, so inserting one renumbers
 * all later members.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum ApplicationSubModeType
    {
        None,

        [DescriptionAttribute("Distributor")]
        AttachTagsDistributor,
        [DescriptionAttribute("Customer")]
        AttachTagsCustomer,
        [DescriptionAttribute("Vendor")]
        AttachTagsVendor,

        /// <summary>
        /// Tagged and Untagged are reused by the fill sub-modes below, so the display text cannot
        /// tell receiving from filling.
        /// </summary>
        [DescriptionAttribute("Tagged")]
        ReceivingFromVendorTagged,
        [DescriptionAttribute("Untagged")]
        ReceivingFromVendorUntagged,

        [DescriptionAttribute("Tagged")]
        FillCylindersTagged,
        [DescriptionAttribute("Untagged")]
        FillCylindersUntagged,
        [DescriptionAttribute("Associate Tag ID")]
        AssociateTagId,
        [DescriptionAttribute("Swap Tag ID")]
        SwapTagId,
        [DescriptionAttribute("Historical Fill")]
        EnterHistoricalFill,
        /// <summary>
        /// Attach Tag labels three sub-modes and Attach Tags two, so text shown to a user does not
        /// identify a single member.
        /// </summary>
        [DescriptionAttribute("Attach Tag")]
        AttachTagToExistingCylinder,
        [DescriptionAttribute("Attach Tag")]
        AttachTagToReceivedExternalCylinder,
        [DescriptionAttribute("New Cylinder")]
        TempCreateNewCylinder,
        [DescriptionAttribute("Attach Tags")]
        AttachTags,
        [DescriptionAttribute("Attach Tags")]
        AttachTagsToCylinders,
        [DescriptionAttribute("Scan Switch")]
        ScanSwitch,
        [DescriptionAttribute("Mark Attached")]
        MarkAttached,
        [DescriptionAttribute("Attach Tag")]
        NewCylinderAttachTag,
        [DescriptionAttribute("Associate Tag")]
        NewCylinderAssociateTag,
        [DescriptionAttribute("Check In")]
        CheckIn,
        [DescriptionAttribute("Check Out")]
        CheckOut,
        [DescriptionAttribute("Change Status")]
        ChangeStatus
    }
}
