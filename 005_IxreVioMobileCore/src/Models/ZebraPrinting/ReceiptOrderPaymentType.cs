/*
 * Charge, CreditCard, Cash and Check take the values 0 to 3, the same numbers PaymentType gives
 * them.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
	public enum ReceiptOrderPaymentType
	{
		[Attributes.Description("Charge")]
		Charge,
        [Attributes.Description("Credit Card")]
		CreditCard,
        [Attributes.Description("Cash")]
		Cash,
		[Attributes.Description("Check")]
		Check
    }
}
