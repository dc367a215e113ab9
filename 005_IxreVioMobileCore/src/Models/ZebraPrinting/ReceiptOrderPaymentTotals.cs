/*
 * Receipt totals as four decimals, charges, subtotal, tax and total, each starting at zero.
 */
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptOrderPaymentTotals
    {
        public decimal Charges { get; set; }

        public decimal Subtotal { get; set; }

        public decimal Tax { get; set; }

        public decimal Total { get; set; }
    }
}
