/*
 * Enumerates fee kinds, with None as zero so an unset fee type means none.
 */
namespace IxreVio.Tims.Models
{
    public enum FeeType
    {
        None,
        Order,
        Rental,
        Lease
    }
}
