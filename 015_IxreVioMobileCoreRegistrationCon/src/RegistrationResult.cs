/*
 * Reply envelope with a success flag, message and nullable error code, where null differs from
 * ErrorCodeNotSet; the generic subclass adds a typed value.
 */
namespace IxreVio.MobileCore.Registration.Contracts
{
    public class RegistrationResult
    {
        public RegistrationErrorCode? errorCode { get; set; }

        public string message { get; set; }

        public bool success { get; set; }


    }

    public class RegistrationResult<TValue> : RegistrationResult
    {
        public TValue value { get; set; }
    }
}
