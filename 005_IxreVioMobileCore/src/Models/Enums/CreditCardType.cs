/*
 * Card brands numbered from 1, each carrying an upper-case Description text. The zero default
 * matches no member, and Unknown and Default are separate members.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.MobileCore.Models.Enums
{
    public enum CreditCardType
    {
        [Description("VISA")]
        Visa = 1,
        [Description("MASTERCARD")]
        Mastercard,
        [Description("AMERICAN EXPRESS")]
        AmericanExpress,
        [Description("DISCOVER")]
        Discover,
        [Description("DINERS")]
        Diners,
        [Description("UNKNOWN")]
        Unknown,
        [Description("DEFAULT")]
        Default
    }
}
