/*
 * Names the supported credit card systems with matching display text; None is zero, so an unset
 * value selects no system.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum CreditCardSystemType
    {
        [DescriptionAttribute("None")]
        None,
        [DescriptionAttribute("Verifone")]
        Verifone,
        [DescriptionAttribute("ElementPs")]
        ElementPs
    }
}
