/*
 * Combinable match flags: Customer | Order is 5, and None (0) has no bits set.
 */
using System;

namespace IxreVio.Tims.Models
{
    [Flags]
    public enum FrontCounterMatchType
    {
        None = 0,
        Customer = 1,
        TagId = 2,
        Order = 4
    }
}
