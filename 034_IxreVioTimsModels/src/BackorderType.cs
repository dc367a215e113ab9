/*
 * Names three backorder choices, each with short display text; BackorderBalance is zero and
 * therefore the default.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum BackorderType
    {
        [DescriptionAttribute("Balance")] BackorderBalance,
        [DescriptionAttribute("All")] BackorderAll,
        [DescriptionAttribute("Override")] Override
    }
}
