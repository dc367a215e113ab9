/*
 * Lists acknowledgement outcomes: success, general failure, or a validation failure.
 */
namespace IxreVio.MobileCore.Core
{
    public enum AcknowledgeType
    {
        Success,
        Failure,
        ValidateionFailure
    }
}
