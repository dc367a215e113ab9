/*
 * Read-only registration settings: production and staging API endpoints, and a product name.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Interfaces.Settings
{
    public interface IGlobalSettings
    {
        string RegistrationApiEndpoint { get; }

        string RegistrationProductName { get; }

        string RegistrationStagingApiEndpoint { get; }
    }
}
