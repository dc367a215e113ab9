/*
 * Picks tagged or untagged filling, each with display text; Tagged is zero and the default.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum FillCylindersModeType
    {
        [DescriptionAttribute("Tagged")]
        Tagged,
        [DescriptionAttribute("Untagged")]
        Untagged
    }
}
