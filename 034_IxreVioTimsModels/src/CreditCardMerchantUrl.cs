/*
 * Describes one credit card endpoint by merchant, URL type and whether it is a test address;
 * unlike Merchant, MerchantType here has no custom JSON converter.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public class CreditCardMerchantUrl
    {
        public bool IsTestUrl { get; set; }

        public MerchantType MerchantType { get; set; }

        public string Url { get; set; }

        public CreditCardUrlType UrlType { get; set; }
    }
}
