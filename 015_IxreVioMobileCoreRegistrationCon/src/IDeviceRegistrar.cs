using IxreVio.MobileCore.Core;
using System.Threading.Tasks;

namespace IxreVio.MobileCore.Registration.Contracts
{
    /// <summary>
    /// App-side registration flow; a device must be registered before the app can be used, and a
    /// user only after the device.
    /// </summary>
    public interface IDeviceRegistrar
    {
        /// <summary>
        /// If the web request to register the device fails, this error message is returned.
        /// </summary>
        string WebExceptionErrorMessage { get; }

        /// <summary>
        /// In order to use the app, it must first be registered.
        /// </summary>
        Task<Result> RegisterDevice(
            string organizationRegistrationCode,
            string deviceNickname,
            long? devicePhoneNumber);

        /// <summary>
        /// If a device has already been registered, register the user as well.
        /// </summary>
        Task<Result> RegisterDeviceUser();


        /// <summary>
        /// Verifies the device credentials have not been removed and the device has not been wiped.
        /// </summary>
        Task<Result<bool>> ValidateDeviceRegistration();
    }
}
