/*
 * A box block at its inherited position, with width, height, border thickness and corner radius.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptMarkupBoxBlock : ReceiptMarkupBlock
    {
        public int BorderThickness { get; set; }
        public int CornerRadius { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
    }
}
