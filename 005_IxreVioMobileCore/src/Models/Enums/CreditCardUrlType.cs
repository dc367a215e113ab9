/*
 * Kinds of credit card endpoint: transactional, administrative, or hosted payment.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum CreditCardUrlType
    {
        Transactional = 0,
        Administrative = 1,
        HostedPayment = 2
    }
}
