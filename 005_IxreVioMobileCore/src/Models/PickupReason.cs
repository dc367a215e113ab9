/*
 * A pickup reason code with primary, secondary and tertiary descriptions.
 */
namespace IxreVio.MobileCore.Models
{
    public class PickupReason
    {
        #region Property Definitions
        public string Code { get; set; }
        public string DescriptionPrimary { get; set; }
        public string DescriptionSecondary { get; set; }
        public string DescriptionTertiary { get; set; }
        #endregion
    }
}
