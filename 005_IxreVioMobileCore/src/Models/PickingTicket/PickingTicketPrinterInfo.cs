/*
 * Holds the printers offered for picking tickets and the one chosen. SelectedPrinter is a separate
 * reference that nothing here ties to an entry in Printers.
 */
namespace IxreVio.MobileCore.Models.PickingTicket
{
    public class PickingTicketPrinterInfo
    {
        #region Public Properties

        public Printer[] Printers { get; set; }

        public Printer SelectedPrinter { get; set; }

        #endregion Public Properties
    }
}
