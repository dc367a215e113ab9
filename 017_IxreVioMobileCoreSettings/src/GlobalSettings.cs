using IxreVio.MobileCore.Interfaces.Settings;

namespace IxreVio.MobileCore.Settings
{
    /// <summary>
    /// A class to contain global settings
    /// </summary>
    public abstract class GlobalSettings : IGlobalSettings
    {
        /// <summary>
        /// Gets the registration product name
        /// </summary>
        public abstract string RegistrationProductName { get; }

        /// <summary>
        /// Gets the registration Api endpoint
        /// </summary>
        public virtual string RegistrationApiEndpoint
            => "https://device-registration.example/api";

        /// <summary>
        /// Gets the staging registration Api endpoint
        /// </summary>
        public virtual string RegistrationStagingApiEndpoint
            => "https://device-registration-staging.example/api";

        /// <summary>
        /// Default constructor
        /// </summary>
        protected GlobalSettings()
        {
        }
    }
}
