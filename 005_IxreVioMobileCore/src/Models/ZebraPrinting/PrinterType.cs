/*
 * Distinguishes a printer taken from configuration data from a printer entered freely by the user.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
	public enum PrinterType
	{
		[Attributes.Description("Pre defined printer obtained from TIMS Configuration Data")]
		SpecifiedPrinter,
		[Attributes.Description("Custom user free form entry Printer")]
		UserDefinedPrinter
    }
}
