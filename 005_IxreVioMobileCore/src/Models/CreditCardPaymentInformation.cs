/*
 * Bundles a receipt's card details with the printer connection and model used to print it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IxreVio.MobileCore.Interfaces.ZebraPrinting;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.ZebraPrinting;

namespace IxreVio.MobileCore.Models
{
    public class CreditCardPaymentInformation
    {
        public ReceiptCreditCardInformation ReceiptCreditCardInformation { get; set; }

        /// <summary>
        /// Newtonsoft leaves the receipt label out of JSON, so it is null after a serialize and
        /// deserialize round trip.
        /// </summary>
        [JsonIgnore]
        public IReceiptLabel ReceiptLabel { get; set; }

        public string UtilizedPrinterConnectionUuiD { get; set; }
        public PrinterModel UtilizedPrinterModel { get; set; }
    }
}
