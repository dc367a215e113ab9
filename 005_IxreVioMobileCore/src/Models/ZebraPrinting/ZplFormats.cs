/*
 * Composite format strings for ZPL label commands, filled through numbered placeholders.
 * LabelHeader opens a label with ^XA and sets the print width and label length, and LabelFooter
 * closes it with ^XZ. A label is therefore a header, then text, box or diagonal fields, then the
 * footer. The hex variants add ^FH, so field data can hold escapes built with HexidecimalEscape.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
	public static class ZplFormats
	{
		public const string DefaultPrinterFont = "^CF{0},{1}";
		public const string FieldBlockTextBlock = "^FB{0},,,{1},^FT{2}{3}^FD{4}^FS";
		public const string Font = "^A{0},{1},";
		public const string GraphicBox = "^FO{0}^GB{1},{2},{3},{4},{5}^FS";
		public const string GraphicDiagonal = "^FO{0}^GD{1},{2},{3},{4},{5}^FS";
		public const string HexFieldBlockTextBlock = "^FB{0},,,{1},^FT{2}{3}^FH^FD{4}^FS";
		public const string HexidecimalEscape = "_{0}";
		public const string HexTextBlock = "^FT{0}{1}^FH^FD{2}^FS";
		public const string HostIdentification = "^XA~HI^XZ";
		public const string KeyValueLineBlock = "{0}{1}";
		public const string KeyValueLineBlockKey = "{0}:";
		public const string LabelFooter = "^PQ,,1,^XZ";
		public const string LabelHeader = "^XA^CI28{0}^MMT,N^MNN,^PW{1}^LL{2}^LS0";
		public const string Position = "{0},{1}";
		public const string SetToZplDeviceLanguage = "! U1 setvar \"device.languages\" \"zpl\"\r\n";
		public const string TextBlock = "^FT{0}{1}^FD{2}^FS";
	}
}
