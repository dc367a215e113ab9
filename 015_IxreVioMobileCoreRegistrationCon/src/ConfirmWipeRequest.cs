/*
 * Identifies a device, its organization code and its product in the body that
 * IDeviceRegistrationService.ConfirmWipe posts to confirm a wipe.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Registration.Contracts
{
    public class ConfirmWipeRequest
    {
        public DevicePlatform DevicePlatform { get; set; }

        public string deviceUniqueIdentifier { get; set; }

        public string Imei { get; set; }

        public string organizationRegistrationCode { get; set; }

        public string productName { get; set; }

        public string SerialNumber { get; set; }
    }
}
