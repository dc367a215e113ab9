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
        /// Gets the registration Api endpoint: a value stored under this name in the settings store
        /// points it elsewhere, else the constant in Settings
        /// </summary>
        public virtual string RegistrationApiEndpoint
            => Settings.Instance.GetValueOrDefault(nameof(RegistrationApiEndpoint), Settings.REGISTRATION_API_ENDPOINT);

        /// <summary>
        /// Gets the staging registration Api endpoint, overridable in the same way
        /// </summary>
        public virtual string RegistrationStagingApiEndpoint
            => Settings.Instance.GetValueOrDefault(nameof(RegistrationStagingApiEndpoint), Settings.REGISTRATION_STAGING_API_ENDPOINT);

        /// <summary>
        /// Default constructor
        /// </summary>
        protected GlobalSettings()
        {
        }
    }
}
