using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Variants within a mode; the prefix names the mode they belong to.
    /// </summary>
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
        /// The same labels recur across modes, so only the value tells the sub mode apart.
        /// </summary>
        [DescriptionAttribute("Tagged")]
        ReceivingFromVendorTagged,
        [DescriptionAttribute("Untagged")]
        ReceivingFromVendorUntagged,

        [DescriptionAttribute("Tagged")]
        FillCylindersTagged,
        [DescriptionAttribute("Untagged")]
        FillCylindersUntagged
    }
}
