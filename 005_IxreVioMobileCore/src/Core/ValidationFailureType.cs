/*
 * None is 0, so a default value equals None. The others run 1 to 6.
 */
namespace IxreVio.MobileCore.Core
{
    public enum ValidationFailureType
    {
        None = 0,
        NotOnFile,
        CouldNotObtainLock,
        AlreadyOnFile,
        LocationNotOnFile,
        RecordUpdatedByAnotherSource,
        MultipleItemsFound
    }
}
