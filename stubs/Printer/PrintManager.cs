// Stand-in for the Zebra receipt printer reached over Bluetooth (IPrintManager), which these machines lack: it builds the
// print job's label and prints it to standard output, one "[print]" line per text block, as many times as the job asks;
// then it reports the print to the job's FinishedAction as successful, with its label.
using System;
using IxreVio.MobileCore.Interfaces.ZebraPrinting;
using IxreVio.MobileCore.Models.ZebraPrinting;

namespace Printer
{
	public class PrintManager : IPrintManager
	{
		public void Print(PrintInfo printInfo)
		{
			var printerModel = printInfo.SelectedPrinterModel?.Invoke();
			var receiptLabel = printInfo.ReceiptLabelGenerator(printerModel);

			for (var copy = 0; copy < printInfo.PrintCount; copy++)
			{
				foreach (var textBlock in receiptLabel.ToReceiptMarkup().TextBlocks)
				{
					Console.WriteLine("[print] " + textBlock.Text);
				}
			}

			printInfo.FinishedAction?.Invoke(new PrintedLabel { PrinterModel = printerModel, ReceiptLabel = receiptLabel, Success = true });
		}
	}
}
