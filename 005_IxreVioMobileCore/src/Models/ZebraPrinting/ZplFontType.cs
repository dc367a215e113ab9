/*
 * Four single-letter font names with implicit values 0 to 3.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
	public enum ZplFontType
	{
		A,
		B,
		C,
		F
    }
}
