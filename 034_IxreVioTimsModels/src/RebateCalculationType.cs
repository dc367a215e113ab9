/*
 * Names three rebate calculation bases with display text; Amount is zero and so the default.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum RebateCalculationType
    {
        [DescriptionAttribute("Amount")]
        Amount,
        [DescriptionAttribute("Cost")]
        Cost,
        [DescriptionAttribute("Percent")]
        Percent
    }
}
