/*
 * Carries the device details, app version, organization code and optional user details that
 * IDeviceRegistrationService.RegisterDevice posts to register a device.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Registration.Contracts
{
    public class RegistrationRequest
    {
        /// <summary>
        /// BuildVersion is an integer here, while AppVersion keeps its build part as a string.
        /// </summary>
        public int BuildVersion { get; set; }

        public string DeviceModel { get; set; }

        public string DeviceName { get; set; }

        public DevicePlatform DevicePlatform { get; set; }

        public string DeviceUniqueIdentifier { get; set; }

        public string DeviceVersion { get; set; }

        public string Imei { get; set; }

        public bool IsEmulator { get; set; }

        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }

        public string OrganizationRegistrationCode { get; set; }

        public int PatchVersion { get; set; }

        /// <summary>
        /// Nullable, like the devicePhoneNumber parameter of IDeviceRegistrar.RegisterDevice.
        /// </summary>
        public long? PhoneNumber { get; set; }

        public string ProductName { get; set; }

        public string SerialNumber { get; set; }

        public string UserInitials { get; set; }

        public string Username { get; set; }


    }
}
