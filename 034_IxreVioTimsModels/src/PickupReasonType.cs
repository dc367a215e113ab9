/*
 * Three pickup reason states; NotApplicable is zero and thus the default.
 */
namespace IxreVio.Tims.Models
{
    public enum PickupReasonType
    {
        NotApplicable,
        Stop,
        Required
    }
}
