/*
 * Converts between a GeolocationPosition and address text in both directions. One position can
 * yield several addresses.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Models.Geolocation;

namespace IxreVio.MobileCore.Interfaces.Geolocation
{
    public interface IGeolocation
    {
        Task<List<string>> RetrieveAddressesForPositionAsync(GeolocationPosition position);

        Task<GeolocationPosition> RetrievePositionForAddressAsync(string address);
    }
}
