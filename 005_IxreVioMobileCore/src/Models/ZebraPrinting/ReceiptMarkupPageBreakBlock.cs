/*
 * A page break marker that carries only the inherited X and Y position.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptMarkupPageBreakBlock : ReceiptMarkupBlock
    {
    }
}
