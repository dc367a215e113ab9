/*
 * Contract exposing the printer's dots per row and a print manager.
 */
namespace IxreVio.MobileCore.Interfaces.ZebraPrinting
{
    public interface IReceiptLabelManager
    {
        int PrinterDotsPerRow { get; }
        IPrintManager PrintManager { get; }
    }
}
