using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Location;
using IxreVio.MobileCore.Interfaces.Permission;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Location;
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Location_ = IxreVio.MobileCore.Models.Location.LocationPosition;

namespace IxreVio.MobileCore.Location
{
    /// <summary>
    /// A service that retrieves the current location of the device.
    /// </summary>
    public class Location : ILocation
    {
        /// <summary>
        /// Constructs a <see cref="Location"/> instance.
        /// </summary>
        public Location()
        {
            mLocator = DependencyService.Get<ILocator>();

            Accuracy = DEFAULT_ACCURACY;
            Timeout = DEFAULT_TIMEOUT;
        }

        /// <summary>
        /// <see cref="ILocation.Accuracy"/>
        /// </summary>
        public double Accuracy { get; set; }

        /// <summary>
        /// <see cref="ILocation.CanRetreiveLocation"/>
        /// </summary>
        public bool CanRetreiveLocation
        {
            get
            {
                return mLocator.IsGeolocationAvailable && mLocator.IsGeolocationEnabled;
            }
        }

        /// <summary>
        /// <see cref="ILocation.IsLocatorOnlyUsingGPSProvider"/>
        /// </summary>
        public bool IsLocatorOnlyUsingGPSProvider
        {
            get
            {
                // This is true only on Android, even when the flag is set.
                var onlyGPS = UseOnlyGPSProvider && Device.RuntimePlatform == Device.Android;
                return onlyGPS;
            }
        }

        /// <summary>
        /// <see cref="ILocation.Timeout"/>
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// <see cref="ILocation.UseOnlyGPSProvider"/>
        /// </summary>
        public bool UseOnlyGPSProvider
        {
            get
            {
                return mLocator.UseOnlyGPSProvider;
            }
            set
            {
                mLocator.UseOnlyGPSProvider = value;
            }
        }

        /// <summary>
        /// <see cref="ILocation.CheckLocationPermissions"/>
        /// </summary>
        /// <returns>An awaitable task that contains a <see cref="Result"/> instance.</returns>
        public async Task<Result> CheckLocationPermissions()
        {
            var result = Result.Succeed();

            // The check does not prompt the user, but it still overwrites the cached flag, so a
            // permission revoked since the last check clears it.
            mIsLocationPermissionGranted = await PermissionCoordinator.CheckPermission(Permissions.Location).ConfigureAwait(false);
            _HandleLocationPermissionCheck(result);

            return result;
        }

        /// <summary>
        /// <see cref="ILocation.HaversineDistance(Location_, Location_)"/> 
        /// </summary>
        /// <param name="pos1">The <see cref="Location_"/> of the origin.</param>
        /// <param name="pos2">The <see cref="Location_"/> of the destination.</param>
        /// <returns>The distance in miles between <paramref name="pos1"/> and <paramref name="pos2"/>.</returns>
        public double HaversineDistance(Location_ pos1, Location_ pos2)
        {
            var delta_lat = _ConvertToRadians(pos2.Latitude - pos1.Latitude);
            var delta_lon = _ConvertToRadians(pos2.Longitude - pos1.Longitude);

            // This is the haversine term a = sin²(Δlat/2) + cos(lat1)·cos(lat2)·sin²(Δlon/2).
            var v = ((Math.Sin(delta_lat / 2.0) * Math.Sin(delta_lat / 2.0)) +
                (Math.Cos(_ConvertToRadians(pos1.Latitude)) * Math.Cos(_ConvertToRadians(pos2.Latitude)) * Math.Sin(delta_lon / 2.0) * Math.Sin(delta_lon / 2.0)));

            // The Min clamp keeps rounding error from pushing the argument of Asin above 1, which
            // would make it return NaN for points that are nearly opposite each other on the
            // globe.
            var y = 2.0 * Math.Asin(Math.Min(1.0, Math.Sqrt(v)));

            // 3960 is the Earth's radius in miles, so the result is in miles. Two points one
            // degree of latitude apart give about 3960 × 0.01745 ≈ 69.1 miles.
            return 3960.0 * y;
        }

        /// <summary>
        /// <see cref="ILocation.Reset"/>
        /// </summary>
        public void Reset()
        {
            mIsLocationPermissionGranted = false;
        }

        /// <summary>
        /// <see cref="ILocation.RetrieveCurrentPositionAsync(bool)"/>
        /// </summary>
        /// <param name="useOnlyGpsProvider">Specify whether the GPS service should be used without falling back to other providers.</param>
        /// <returns>An awaitable task that returns a <see cref="LocationResult"/> instance.</returns>
        public async Task<LocationResult> RetrieveCurrentPositionAsync(bool useOnlyGpsProvider)
        {
            // The work runs on a thread-pool thread. Every failure, including a timeout, is turned
            // into a result with Success false instead of being thrown to the caller.
            return await Task.Run(
                async () =>
                {
                    // Position starts as an empty object, so on failure callers get default
                    // coordinates rather than null.
                    var result = new LocationResult
                    {
                        Success = true,
                        Message = string.Empty,
                        Position = new Location_()
                    };

                    try
                    {
                        // These are set on the shared locator immediately before the request, so
                        // concurrent calls with different settings can overwrite each other's
                        // values.
                        mLocator.DesiredAccuracy = Accuracy;
                        mLocator.UseOnlyGPSProvider = useOnlyGpsProvider;

                        // Timeout is read in milliseconds. The default of 10000 gives a 10-second
                        // wait; zero or a negative value is handed to the plugin as given.
                        var locationResult = await mLocator.GetPositionAsync(new TimeSpan(0, 0, 0, 0, Timeout)).ConfigureAwait(false);

                        result.Position.Accuracy = locationResult.Accuracy;
                        result.Position.Altitude = locationResult.Altitude;
                        result.Position.AltitudeAccuracy = locationResult.AltitudeAccuracy;
                        result.Position.Heading = locationResult.Heading;
                        result.Position.Latitude = locationResult.Latitude;
                        result.Position.Longitude = locationResult.Longitude;
                        result.Position.Speed = locationResult.Speed;
                        result.Position.Timestamp = locationResult.Timestamp;
                    }
                    catch (Exception e)
                    {
                        result.Success = false;
                        // The full exception text, including the stack trace, becomes the message
                        // returned to callers.
                        result.Message = e.ToString();
                    }

                    return result;
                }
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// <see cref="ILocation.VerifyLocationPermissions"/>
        /// </summary>
        /// <returns>An awaitable task that returns a <see cref="Result"/> indicating if the checking was successful.</returns>
        public async Task<Result> VerifyLocationPermissions()
        {
            var result = Result.Succeed();

            // Once permission has been granted, the user is not asked again until Reset clears the
            // flag.
            if (!mIsLocationPermissionGranted)
            {
                mIsLocationPermissionGranted = await PermissionCoordinator.CheckPermissionAndRequest(Permissions.Location).ConfigureAwait(false);
            }

            // The device-enabled check runs on every call, even when the cached permission skipped
            // the request.
            _HandleLocationPermissionCheck(result);

            return result;
        }

        /// <summary>
        /// Converts <paramref name="angle"/> to radians.
        /// </summary>
        /// <param name="angle">The origin.</param>
        /// <returns>A product of <paramref name="angle"/> converted to radians.</returns>
        private double _ConvertToRadians(double angle)
        {
            return (Math.PI / 180) * angle;
        }

        /// <summary>
        /// Handles checking for location permissions.
        /// </summary>
        /// <param name="result">The <see cref="Result"/> to store the operation outcome.</param>
        private void _HandleLocationPermissionCheck(Result result)
        {
            // Permission is checked first, so when both fail the message reports permission and
            // the device check is skipped.
            if (!mIsLocationPermissionGranted)
            {
                result.Success = false;
                result.Message = "Application location services are not granted.";
                return;
            }

            if (!CanRetreiveLocation)
            {
                result.Success = false;
                result.Message = "Device location services are not enabled.";
            }
        }

        /// <summary>
        /// Provides access to the device permissions.
        /// </summary>
        protected IPermissionCoordinator PermissionCoordinator { get { return mPermissionCoordinator.Value; } }

        /// <summary>
        /// The flag to indicate if the application has been granted location permissions.
        /// </summary>
        private bool mIsLocationPermissionGranted;

        /// <summary>
        /// Provides lazy initialization access to the <see cref="IPermissionCoordinator"/> service.
        /// </summary>
        private readonly LazyDependency<IPermissionCoordinator> mPermissionCoordinator = new LazyDependency<IPermissionCoordinator>();

        /// <summary>
        /// The default accuracy. This value represents the desired accuracy in meters. Used for Android.
        /// </summary>
        private const double DEFAULT_ACCURACY = 50;

        /// <summary>
        /// The reference to the <see cref="ILocator"/> service.
        /// </summary>
        private readonly ILocator mLocator;

        /// <summary>
        /// The default timeout to wait when trying to retrieve the device location.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 10000;
    }
}
