using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Interfaces.Geolocation;
using IxreVio.MobileCore.Models.Geolocation;
using Xamarin.Forms.Maps;

namespace IxreVio.Tims.Droid.DependencyInjection
{
    /// <summary>
    /// Geocoding through the Forms maps Geocoder. An address with no match gives null; with
    /// several, the first is taken.
    /// </summary>
    public class AndroidGeolocation : IGeolocation
    {
        private readonly Geocoder mGeocoder = new Geocoder();

        public async Task<List<string>> RetrieveAddressesForPositionAsync(GeolocationPosition position) =>
            (await mGeocoder.GetAddressesForPositionAsync(new Position(position.Latitude, position.Longitude))).ToList();

        public async Task<GeolocationPosition> RetrievePositionForAddressAsync(string address) =>
            (await mGeocoder.GetPositionsForAddressAsync(address)).Select(p => new GeolocationPosition(p.Latitude, p.Longitude)).FirstOrDefault();
    }
}
