/*
 * Names four payment types with display text; Charge is zero, so an unset payment type reads as
 * Charge.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum OrderPaymentType
    {
        [DescriptionAttribute("Charge")]
        Charge,
        [DescriptionAttribute("Credit Card")]
        CreditCard,
        [DescriptionAttribute("Cash")]
        Cash,
        [DescriptionAttribute("Check")]
        Check
    }
}
