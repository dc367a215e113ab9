/*
 * Read-only device and app details. Version numbers are offered both as strings and as separate
 * integer major, minor, patch and build parts.
 */
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Interfaces.DeviceInformation
{
    public interface IDeviceInfo
    {
        string AppStoreVersion { get; }

        string AppVersion { get; }

        int BuildVersion { get; }

        string DeviceName { get; }

        string DeviceVersion { get; }

        bool IsEmulator { get; }

        int MajorVersion { get; }

        int MinorVersion { get; }

        string Model { get; }

        string OperatingSystemVersion { get; }

        int PatchVersion { get; }

        string PhoneNumber { get; }

        DevicePlatform Platform { get; }

        /// <summary>
        /// The only settable member here, so implementations must accept an assigned identifier.
        /// </summary>
        string UniqueIdentifier { get; set; }
    }
}
