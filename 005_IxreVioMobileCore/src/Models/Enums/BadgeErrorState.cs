/*
 * Badge error display states: no error, an error without a count, or an error with a count.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum BadgeErrorState
    {
        NoError = 0,
        ErrorWithNoCount = 1,
        ErrorWithCount = 2
    }
}
