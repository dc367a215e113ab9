/*
 * Declares the Refit HTTP client for registration: each method posts its argument as the JSON
 * request body to the relative path in its attribute and deserializes the reply into a
 * RegistrationResult.
 */
using Refit;
using System.Threading.Tasks;

namespace IxreVio.MobileCore.Registration.Contracts
{
    public interface IDeviceRegistrationService
    {
        [Post("/registration/registerdevice")]
        Task<RegistrationResult<RegistrationResponse>> RegisterDevice([Body] RegistrationRequest registrationRequest);

        [Post("/wipe/confirmwipe")]
        Task<RegistrationResult> ConfirmWipe([Body] ConfirmWipeRequest registrationRequest);
    }
}
