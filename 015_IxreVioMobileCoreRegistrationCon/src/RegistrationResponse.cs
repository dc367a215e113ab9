/*
 * Carried as the value of a registration result: the organization's name, the endpoints and API
 * version to use, and the latest and oldest supported app versions.
 */
namespace IxreVio.MobileCore.Registration.Contracts
{
    public class RegistrationResponse
    {
        public string apiVersion { get; set; }

        public string authenticationEndpoint { get; set; }

        public AppVersion latestVersion { get; set; }

        public string mobileEndpoint { get; set; }

        public AppVersion oldestSupportedVersion { get; set; }

        public string organizationName { get; set; }
    }
}
