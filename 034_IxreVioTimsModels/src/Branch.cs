/*
 * Branch record holding its code, description, default picking ticket printer number, form address
 * and merchant.
 */
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
    public class Branch
    {
        public string BranchCode { get; set; }

        public int DefaultPickingTicketPrinterNumber { get; set; }

        public string Description { get; set; }

        public FormAddress FormAddress { get; set; }

        public Merchant Merchant { get; set; }
    }
}
