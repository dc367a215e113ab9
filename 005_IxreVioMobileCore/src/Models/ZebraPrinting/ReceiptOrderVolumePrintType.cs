/*
 * Which gases show volume on a receipt; AllGases is the zero default.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
	public enum ReceiptOrderVolumePrintType
	{
		AllGases,
		OnlyVariableVolumeOrVolumeInQuantityGases,
		NoGases
    }
}
