/*
 * Result of a print attempt, handed to PrintInfo.FinishedAction: the connection UUID, printer
 * model, produced label and a success flag.
 */
using IxreVio.MobileCore.Interfaces.ZebraPrinting;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class PrintedLabel
    {
        #region Property Definitions
        public string PrinterConnectionUuiD { get; set; }
        public PrinterModel PrinterModel { get; set; }
        public IReceiptLabel ReceiptLabel { get; set; }
        public bool Success { get; set; }
        #endregion
    }
}
