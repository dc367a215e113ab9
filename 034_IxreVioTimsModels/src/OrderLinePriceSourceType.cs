/*
 * Names eight order line price sources, each with display text, numbered 0 to 7 so Location is the
 * default. PerCf displays as Per Cubic Feet.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum OrderLinePriceSourceType
    {
        [DescriptionAttribute("Location")]
        Location,
        [DescriptionAttribute("History")]
        History,
        [DescriptionAttribute("Manual")]
        Manual,
        [DescriptionAttribute("Per Cubic Feet")]
        PerCf,
        [DescriptionAttribute("Gross Margin")]
        GrossMargin,
        [DescriptionAttribute("Discount")]
        Discount,
        [DescriptionAttribute("Specific")]
        Specific,
        [DescriptionAttribute("Scan")]
        Scan
    }
}
