/*
 * Address kinds numbered from 1, so default(AddressType) matches no member.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum AddressType
    {
        Shipping = 1,
        Billing = 2,
        Both = 3,
        ContactAddress = 4
    }
}
