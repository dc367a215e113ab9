/*
 * Numbers two address keys from 1; the zero default matches neither member.
 */
namespace IxreVio.Tims.Models
{
    public enum FormsAddressKey
    {
        AddressCode = 1,
        CustomerBranch
    }
}
