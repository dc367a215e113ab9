/*
 * Per-order charge amounts on a receipt (delivery, discount, freight, hazmat, other, tax), all
 * decimals starting at zero.
 */
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptOrderPaymentCharges
    {
        public decimal DeliveryCharge { get; set; }

        public decimal Discount { get; set; }

        public decimal FreightCharge { get; set; }

        public decimal HazMatCharge { get; set; }

        public decimal OtherCharge { get; set; }

        public decimal TaxAmount { get; set; }
    }
}
