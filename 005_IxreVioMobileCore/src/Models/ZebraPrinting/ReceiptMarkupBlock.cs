/*
 * Abstract base for receipt blocks that gives each block an integer X and Y position.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public abstract class ReceiptMarkupBlock
    {
        public int XPosition { get; set; }
        public int YPosition { get; set; }

        protected ReceiptMarkupBlock()
        {
        }
    }
}
