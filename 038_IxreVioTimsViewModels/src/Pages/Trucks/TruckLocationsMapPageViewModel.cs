/*
 * Prepares map state for the locations handed in by a LocationMapViewModel, whose title, loading
 * message and location list are copied in the constructor. LoadLocations geocodes each location
 * still lacking a Position through IGeolocation, records a message naming those that failed, then
 * publishes the ones with a Position to Locations. Setting a non-empty Locations computes the map
 * center and a radius covering all points. ShowAlertMessage has something to show only after
 * LoadLocations has recorded failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Interfaces.Geolocation;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Geolocation;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts;

namespace IxreVio.Tims.ViewModels.Pages.Trucks
{
    public class TruckLocationsMapPageViewModel : BasePageViewModel
    {
        public TruckLocationsMapPageViewModel(LocationMapViewModel locationMapViewModel)
        {
            _LoadDataFromModel(locationMapViewModel);
        }

        // --- PROPERTIES ---

        #region locations

        public List<MapLocationData> Locations
        {
            get { return mLocations; }
            set
            {
                // Min and Max throw on an empty sequence, so bounds are computed only for a
                // non-empty list; they are set before the list is stored, so center and radius
                // already match when Locations changes.
                if (value != null && value.Any())
                    _SetMapBounds(value);

                Set(ref mLocations, value);
            }
        }

        private List<MapLocationData> mLocations;

        #endregion locations

        public bool LocationsAreLoaded
        {
            get { return mLocationsAreLoaded; }
            private set { Set(ref mLocationsAreLoaded, value); }
        }

        private bool mLocationsAreLoaded;

        #region mid latitude

        public double MidLatitude
        {
            get { return mMidLatitude; }
            set { Set(ref mMidLatitude, value); }
        }

        private double mMidLatitude;

        #endregion mid latitude

        #region mid longitude

        public double MidLongitude
        {
            get { return mMidLongitude; }
            set { Set(ref mMidLongitude, value); }
        }

        private double mMidLongitude;

        #endregion mid longitude

        #region radius

        public double Radius
        {
            get { return mRadius; }
            set { Set(ref mRadius, value); }
        }

        private double mRadius;

        #endregion radius

        #region status message

        public string StatusMessage
        {
            get { return mStatusMessage; }
            set { Set(ref mStatusMessage, value); }
        }

        private string mStatusMessage;

        #endregion status message

        // --- PUBLIC METHODS ---

        public async System.Threading.Tasks.Task LoadLocations()
        {
            // Clearing to an empty list leaves the previous center and radius in place, since the
            // setter skips bounds for an empty list.
            Locations = new List<MapLocationData>();
            LocationsAreLoaded = false;
            StatusMessage = mLoadingMessage;

            // The helper writes coordinates into these same objects from mLocationsToLoad and
            // returns only those it could not resolve.
            var invalidLocations = await _GetGeocodesForLocations(mLocationsToLoad.Where(loc => loc.Position == null).ToList());

            // Assigned only when something failed, otherwise the earlier value stays; failures
            // named A and B give the heading followed by A and B on separate lines.
            if (invalidLocations.Any())
                mLoadingErrorMessage = "Unable to find locations for:\n" + string.Join("\n", invalidLocations.Select(loc => loc.Name));

            var validLocations = mLocationsToLoad.Where(loc => loc.Position != null).ToList();
            StatusMessage = validLocations.Any() ? string.Empty : "No Available Locations";

            Locations = validLocations;
            LocationsAreLoaded = true;
        }

        public void ShowAlertMessage()
        {
            // Does nothing when no failure message has been recorded.
            if (!string.IsNullOrEmpty(mLoadingErrorMessage))
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = "Unknown Locations",
                    Message = mLoadingErrorMessage,
                    ButtonAcceptText = "OK"
                });
            }
        }

        // --- PRIVATE METHODS ---

        private async System.Threading.Tasks.Task<List<MapLocationData>> _GetGeocodesForLocations(List<MapLocationData> locations)
        {
            var invalidLocations = new List<MapLocationData>();
            GeolocationPosition geoCodes = null;

            foreach (var loc in locations)
            {
                // Reset on each pass so a thrown lookup cannot leave the previous location's
                // result behind and mark a failed address as found.
                geoCodes = null;

                // Any exception from the lookup is swallowed and treated like a null result, so
                // the location lands in the failure list.
                try
                {
                    geoCodes = await Geolocation.RetrievePositionForAddressAsync(loc.Address);
                }
                catch (Exception) { }

                if (geoCodes != null)
                {
                    loc.Latitude = (decimal?)geoCodes.Latitude;
                    loc.Longitude = (decimal?)geoCodes.Longitude;
                }
                else
                {
                    invalidLocations.Add(loc);
                }
            }

            return invalidLocations;
        }

        /// <summary>
        /// Haversine distance in kilometres between the corners (minLatitude, minLongitude) and
        /// (maxLatitude, maxLongitude), across the bounding box's diagonal; (0, 0) to (0, 1) gives
        /// a ≈ 7.615e-5, c ≈ 0.017453 and about 111.2 km.
        /// </summary>
        private static double _GetRadius(double minLatitude, double minLongitude, double maxLatitude, double maxLongitude)
        {
            var latitudeRadian = (maxLatitude - minLatitude) * Math.PI / 180;
            var longitudeRadian = (maxLongitude - minLongitude) * Math.PI / 180;
            var minLatitudeRadian = minLatitude * Math.PI / 180;
            var maxLatitudeRadian = maxLatitude * Math.PI / 180;

            var a = (Math.Sin(latitudeRadian / 2) * Math.Sin(latitudeRadian / 2)) +
                    (Math.Sin(longitudeRadian / 2) * Math.Sin(longitudeRadian / 2) *
                     Math.Cos(minLatitudeRadian) * Math.Cos(maxLatitudeRadian));
            var c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return 6371 * c; // Radius of earth in KM
        }

        /// <summary>
        /// ToLower throws if PageTitle is null; a title of "Trucks" gives "Loading trucks...".
        /// </summary>
        private void _LoadDataFromModel(LocationMapViewModel model)
        {
            PageTitle = model.PageTitle;
            mLoadingMessage = $"Loading {model.PageTitle.ToLower()}...";
            mLocationsToLoad = model.Locations;
        }

        private void _SetMapBounds(List<MapLocationData> locations)
        {
            var minLatitude = locations.Select(data => data.Position.Latitude).Min();
            var minLongitude = locations.Select(data => data.Position.Longitude).Min();
            var maxLatitude = locations.Select(data => data.Position.Latitude).Max();
            var maxLongitude = locations.Select(data => data.Position.Longitude).Max();

            // The fallback of center (0, 0) and radius 1 applies only when the whole set lies
            // beyond a bound, for example every latitude above 90; a single out-of-range point
            // with others in range takes the normal path.
            if (minLatitude > 90 || minLongitude > 360 || maxLongitude < -360 || maxLatitude < -90)
            {
                MidLatitude = 0;
                MidLongitude = 0;
                Radius = 1;
            }
            else
            {
                // The center is the midpoint of the bounds, so latitudes 10 and 20 give 15.
                MidLatitude = (maxLatitude + minLatitude) / 2;
                MidLongitude = (maxLongitude + minLongitude) / 2;

                // The 1.03 factor widens the radius by 3 percent, turning 111.2 km into about
                // 114.5 km.
                Radius = _GetRadius(minLatitude, minLongitude, maxLatitude, maxLongitude) * 1.03;
            }
        }

        // --- PROPERTIES ---

        protected IGeolocation Geolocation => mGeolocation.Value;

        // --- MEMBER VARIABLES ---

        private readonly LazyDependency<IGeolocation> mGeolocation = new LazyDependency<IGeolocation>();
        /// <summary>
        /// Holds the model's list as given; LoadLocations writes coordinates into its items and
        /// publishes a filtered copy rather than this list.
        /// </summary>
        private List<MapLocationData> mLocationsToLoad;
        private string mLoadingErrorMessage;
        private string mLoadingMessage;
    }
}
