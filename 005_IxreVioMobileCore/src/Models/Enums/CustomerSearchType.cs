/*
 * Fields a customer search can target, each with a display Description such as Bill-To or Customer
 * code.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.MobileCore.Models.Enums
{
    public enum CustomerSearchType
    {
        [Description("Bill-To")]
        BillToName = 0,
        [Description("Ship-To")]
        ShipToName = 1,
        [Description("Both")]
        Both = 2,
        [Description("Customer code")]
        CustomerCode = 3
    }
}
