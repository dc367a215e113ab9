using Plugin.Geolocator.Abstractions;

namespace IxreVio.MobileCore.Location
{
    /// <summary>
    /// Provides a definition for a location retrieval.
    /// </summary>
    public interface ILocator : IGeolocator
    {
        /// <summary>
        /// Gets/sets the flag to indicate if the GPS service should be used exclusively.
        /// </summary>
        bool UseOnlyGPSProvider { get; set; }
    }
}
