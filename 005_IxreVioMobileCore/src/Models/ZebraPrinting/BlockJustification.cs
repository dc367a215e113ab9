/*
 * Horizontal block alignment; Left is 0 and therefore the default.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
	public enum BlockJustification
	{
		Left,
		Center,
		Right
    }
}
