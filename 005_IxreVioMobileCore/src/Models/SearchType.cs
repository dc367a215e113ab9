/*
 * Search targets: customer, prospect, inventory, vendor, or Default as the last value.
 */
namespace IxreVio.MobileCore.Models
{
    public enum SearchType
    {
        Customer = 0,
        Prospect,
        Inventory,
        Vendor,
        Default
    }
}
