/*
 * Which address to map: none, shipping, billing, or indeterminate.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum AddressToMapType
    {
        None = 0,
        Shipping = 1,
        Billing = 2,
        Indeterminate = 3
    }
}
