/*
 * These values are sequential, not bits, so combining them with | misleads: TagId | Order equals
 * Customer.
 */
namespace IxreVio.Tims.Models
{
    public enum FrontCounterSortMatchType
    {
        None = 0,
        TagId = 1,
        Order = 2,
        Customer = 3
    }
}
