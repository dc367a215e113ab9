/*
 * Receipt settings: the receipt type, header and footer text, and an email body.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models
{
    public class MobileReceiptConfiguration
    {
        public string EmailBody { get; set; }
        public MobileReceiptType MobileReceiptType { get; set; }
        public string ReceiptFooter { get; set; }
        public string ReceiptHeader { get; set; }
    }
}
