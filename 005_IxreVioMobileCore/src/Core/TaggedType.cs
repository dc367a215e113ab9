/*
 * Members run 1 to 9, plus Unknown at 999. No member is 0, so default(TaggedType) matches none of
 * them.
 */
namespace IxreVio.MobileCore.Core
{
    public enum TaggedType
    {
        TaggedInCylmas = 1,
        TaggedNotInCylmas,
        TagglessInCylmas,
        TaglessNotInCylmas,
        Unknown = 999,
        Concurrently = 5,
        ExchangeQty = 6,
        Outlet = 7,
        Overridden = 8,
        PartialOverride = 9
    }
}
