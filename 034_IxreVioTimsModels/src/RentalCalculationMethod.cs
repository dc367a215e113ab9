/*
 * Names rental calculation methods with display text, running from Monthly at 1 through PeakDaily
 * at 8; zero, the default, matches no method.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum RentalCalculationMethod
    {
        [DescriptionAttribute("Monthly rate")]
        Monthly = 1,
        [DescriptionAttribute("Monthly demurrage")]
        MonthlyDemurrage,
        [DescriptionAttribute("Peak monthly")]
        PeakMonthly,
        [DescriptionAttribute("Peak monthly demurrage")]
        PeakMonthlyDemurrage,
        [DescriptionAttribute("Special monthly demurrage")]
        SpecialMonthlyDemurrage,
        [DescriptionAttribute("Daily rental")]
        Daily,
        [DescriptionAttribute("Daily demurrage")]
        DailyDemurrage,
        [DescriptionAttribute("Peak daily rental")]
        PeakDaily,
        /// <summary>
        /// Fixed at 99, so members added after PeakDaily take 9 onward without moving NoRent.
        /// </summary>
        [DescriptionAttribute("No rental")]
        NoRent = 99
    }
}
