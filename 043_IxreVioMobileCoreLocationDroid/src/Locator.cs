/*
 * Android locator whose GPS-only flag sets the Geolocator plugin's provider lists, both for single
 * requests and for listening.
 */
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace IxreVio.MobileCore.Location.Droid
{
    public class Locator : BaseLocator
    {
        private bool mUseOnlyGPSProvider;
        public override bool UseOnlyGPSProvider
        {
            get
            {
                return mUseOnlyGPSProvider;
            }
            set
            {
                // True limits both static lists to "gps" for every instance; false passes null,
                // leaving provider choice to the plugin.
                string[] selection = value ? new string[] { "gps" } : null;
                GeolocatorImplementation.ProvidersToUse = selection;
                GeolocatorImplementation.ProvidersToUseWhileListening = selection;
                mUseOnlyGPSProvider = value;
            }
        }
    }
}
