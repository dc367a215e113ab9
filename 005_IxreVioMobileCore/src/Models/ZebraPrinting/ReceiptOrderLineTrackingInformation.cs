/*
 * One tracking entry for an order line: the identifier strings start empty, Quantity and Volume
 * start at zero, and ShipOrReturn starts at its enum default value.
 */
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptOrderLineTrackingInformation
    {
        public ReceiptOrderLineTrackingInformation()
        {
            Identifier = string.Empty;
            SecondaryIdentifier = string.Empty;
        }

        public string Identifier { get; set; }

        public decimal Quantity { get; set; }

        public string SecondaryIdentifier { get; set; }

        public ShipOrReturn ShipOrReturn { get; set; }

        public decimal Volume { get; set; }
    }
}
