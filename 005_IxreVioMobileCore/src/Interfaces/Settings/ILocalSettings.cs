/*
 * Persistent per-device settings covering registration, endpoints, user identity, scanner choice
 * and service version, with hard and soft resets and a registration check.
 */
using System;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Interfaces.Settings
{
    public interface ILocalSettings
    {
        string ApplicationUniqueIdentifier { get; set; }

        string AuthenticationEndpoint { get; set; }

        string AuthorizationToken { get; set; }

        /// <summary>
        /// Stored as a plain int rather than an enum.
        /// </summary>
        int BarcodeScannerType { get; set; }

        string CurrentSessionAppVersion { get; set; }

        CustomerSearchType CustomerSearchType { get; set; }

        string DeviceNickname { get; set; }

        /// <summary>
        /// A numeric type drops leading zeros and any plus sign from a dialled number.
        /// </summary>
        long DevicePhoneNumber { get; set; }

        string Initials { get; set; }

        bool IsStagingRegistration { get; set; }

        DateTime LastLoginDateTime { get; set; }

        string MaskedRegistrationCode { get; set; }

        string MobileEndpoint { get; set; }

        string OrganizationRegistrationCode { get; set; }

        string RegisteredOrganizationName { get; set; }

        /// <summary>
        /// The same enum type that IBaseTimsMobileServiceFactory.GetAdapter accepts.
        /// </summary>
        TimsMobileServiceVersion TimsMobileServiceVersion { get; set; }

        bool UseBluetoothScanner { get; set; }

        string UserName { get; set; }

        void HardReset();

        bool IsRegistered();

        void SoftReset();
    }
}
