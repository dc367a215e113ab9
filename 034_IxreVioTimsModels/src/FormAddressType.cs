/*
 * Numbers the two form address kinds from 1, so zero matches neither RemitTo nor SoldBy.
 */
namespace IxreVio.Tims.Models
{
    public enum FormAddressType
    {
        RemitTo = 1,
        SoldBy
    }
}
