/*
 * Combinable search flags, one bit each; All is 0, the empty combination, and CustomerCode | TagId
 * is 5.
 */
using System;

namespace IxreVio.Tims.Models
{
    [Flags]
    public enum FrontCounterSearchType
    {
        All = 0,
        CustomerCode = 1 << 0,
        CustomerName = 1 << 1,
        TagId = 1 << 2,
        Order = 1 << 3
    }
}
