/*
 * Extended, Unit and None are 0, 1 and 2, the same numbers PickingTicketPriceType uses.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
	public enum ReceiptOrderPricingType
	{
		[Attributes.Description("Extended price")]
		Extended,
        [Attributes.Description("Unit price")]
		Unit,
        [Attributes.Description("No price")]
		None
    }
}
