/*
 * Retrieves the current position and checks location permissions. Accuracy, timeout and GPS-only
 * settings are adjustable properties.
 */
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Location;

namespace IxreVio.MobileCore.Interfaces.Location
{
    public interface ILocation
    {
        double Accuracy { get; set; }

        bool CanRetreiveLocation { get; }

        bool IsLocatorOnlyUsingGPSProvider { get; }

        int Timeout { get; set; }

        bool UseOnlyGPSProvider { get; set; }

        Task<Result> CheckLocationPermissions();

        /// <summary>
        /// The haversine formula gives the great-circle distance between two latitude and longitude
        /// points.
        /// </summary>
        double HaversineDistance(LocationPosition pos1, LocationPosition pos2);

        void Reset();

        /// <summary>
        /// Takes its own GPS-only flag in addition to the UseOnlyGPSProvider property.
        /// </summary>
        Task<LocationResult> RetrieveCurrentPositionAsync(bool useOnlyGpsProvider);

        Task<Result> VerifyLocationPermissions();
    }
}
