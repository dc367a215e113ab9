/*
 * Receipt line groups. The descriptions give headings that differ from the names, such as "Sales"
 * for Hardgood and "Cylinders" for Gas. NotApplicable is fixed at 99.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
	public enum ReceiptOrderLineType
	{
		[Attributes.Description("Sales")]
		Hardgood,
        [Attributes.Description("Rentals")]
		Rental,
		[Attributes.Description("Cylinders")]
		Gas,
		[Attributes.Description("Bulk Gases")]
		BulkGas,
		[Attributes.Description("Not Applicable")]
		NotApplicable = 99
    }
}
