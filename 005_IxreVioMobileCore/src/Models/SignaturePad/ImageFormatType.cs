/*
 * Two image encodings, PNG and JPEG; Png is 0 and the default.
 */
namespace IxreVio.MobileCore.Models.SignaturePad
{
	public enum ImageFormatType
	{
		Png,
		Jpg
    }
}
