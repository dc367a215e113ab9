/*
 * Names three acknowledgement outcomes, keeping validation failures apart from other failures.
 */
namespace IxreVio.Tims.Models
{
    public enum AcknowledgeType
    {
        Success,
        Failure,
        ValidationFailure
    }
}
