/*
 * Inputs for a print job: a print count, the printer connection UUID, the supported models and a
 * getter for the selected one. It also holds a factory that builds a label for a model, plus
 * callbacks for failure or a finished PrintedLabel.
 */
using IxreVio.MobileCore.Interfaces.ZebraPrinting;
using System;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class PrintInfo
    {
        #region Property Definitions
        public Action FailureAction { get; set; }
        public Action<PrintedLabel> FinishedAction { get; set; }
        public int PrintCount { get; set; }
        public string PrinterConnectionUuid { get; set; }
        public Func<PrinterModel, IReceiptLabel> ReceiptLabelGenerator { get; set; }
        public Func<PrinterModel> SelectedPrinterModel { get; set; }
        public PrinterModel[] SupportedPrinterModels { get; set; }
        #endregion
    }
}
