/*
 * Each level pairs whether tracking info collection is required, optional or not, with whether it
 * was verified.
 */
namespace IxreVio.Tims.Models
{
    public enum TrackingInfoValidationLevel
    {
        CollectionNotRequiredOrVerified,
        CollectionRequiredButNotVerified,
        CollectionRequiredAndVerified,
        CollectionOptionalButNotVerified,
        CollectionOptionalAndVerified
    }
}
