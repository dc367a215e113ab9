using IxreVio.MobileCore.Interfaces.Settings;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace IxreVio.MobileCore.Settings
{
    /// <summary>
    /// A class to contain static settings
    /// </summary>
    public static class Settings
    {
        private static ISettings mInstance;

        /// <summary>
        /// The registration Api endpoint
        /// </summary>
        public const string REGISTRATION_API_ENDPOINT
            = "https://device-registration.example/api";

        /// <summary>
        /// The staging registration Api endpoint
        /// </summary>
        public const string REGISTRATION_STAGING_API_ENDPOINT
            = "https://device-registration-staging.example/api";

        /// <summary>
        /// A shared settings instance
        /// </summary>
        public static ISettings Instance
        {
            // Resolved lazily on first use; a value assigned through the setter, such as a
            // replacement store, is used by every later ApplicationSettings call.
            get => mInstance ?? (mInstance = CrossSettings.Current);
            // Setting null makes the next read fall back to CrossSettings.Current again.
            set => mInstance = value;
        }
    }
}
