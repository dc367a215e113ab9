using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.Settings
{
    /// <summary>
    /// Provides configuration and authentication settings persisted to a device registry.
    /// </summary>
    public class GlobalSettings : MobileCore.Settings.GlobalSettings, IGlobalSettings
    {
        //=============================== CONSTRUCTOR ================================

        /// <summary>
        /// Initializes a new instance of the GlobalSettings class.
        /// </summary>
        public GlobalSettings()
        {
        }

        //======================== PROVIDER/SUBCLASS PROPERTIES ======================

        /// <summary>
        /// Gets the product name used during device registration.
        /// </summary>
        public override string RegistrationProductName => "TimsMobile";
    }
}
