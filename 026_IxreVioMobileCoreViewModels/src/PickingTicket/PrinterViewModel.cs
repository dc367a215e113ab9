/*
 * Shows a picking-ticket printer as a list item with name and number text. Items sort by the base
 * comparison, then by ascending printer number.
 */
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.PickingTicket;

namespace IxreVio.MobileCore.ViewModels.PickingTicket
{
    public class PrinterViewModel : BaseViewModel
    {
        public string Name => Printer.PrinterName.NullTrim();
        /// <summary>
        /// A number of 0 shows 'Select printer'; otherwise, for example, number 12 with name 'Main'
        /// gives '12 - Main'.
        /// </summary>
        public string NameNumber => Printer.PrinterNumber != 0 ? $"{Number} - {Name}" : "Select printer";
        public string Number => Printer.PrinterNumber.ToString();
        public Printer Printer { get; }

        public PrinterViewModel(Printer printer)
        {
            Printer = printer;
        }

        public override int CompareTo(object obj)
        {
            var result = base.CompareTo(obj);

            if (result == 0)
            {
                var printerViewModel = (PrinterViewModel) obj;
                result = Printer.PrinterNumber.CompareTo(printerViewModel.Printer.PrinterNumber);
            }

            return result;
        }
    }
}
