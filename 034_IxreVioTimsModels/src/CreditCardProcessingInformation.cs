/*
 * Bundles one order with a merchant type and the branches that card processing may need.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public class CreditCardProcessingInformation
    {
        public Branch[] Branches { get; set; }

        public MerchantType MerchantType { get; set; }

        public Order Order { get; set; }
    }
}
