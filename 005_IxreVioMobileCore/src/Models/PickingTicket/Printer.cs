/*
 * Identifies a printer by a name and a number.
 */
namespace IxreVio.MobileCore.Models.PickingTicket
{
    public class Printer
    {
        #region Public Properties

        public string PrinterName { get; set; }

        public int PrinterNumber { get; set; }

        #endregion Public Properties
    }
}
