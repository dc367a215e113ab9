/*
 * An image block holding raw image bytes, a height and a printable width.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptMarkupImageBlock : ReceiptMarkupBlock
    {
        public int Height { get; set; }
        public byte[] ImageBytes { get; set; }
        public int PrintableWidth { get; set; }
    }
}
