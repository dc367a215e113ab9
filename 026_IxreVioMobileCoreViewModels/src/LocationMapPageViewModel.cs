/*
 * Prepares a set of locations for a map page and fits the map view around them. Initialize copies
 * the title and candidate locations from a LocationMapViewModel, so it must run before
 * LoadLocations. LoadLocations geocodes every location that has no Position, keeps only those with
 * a Position and assigns them to Locations. Assigning a non-empty list to Locations recomputes
 * MidLatitude, MidLongitude and Radius before the list itself is stored. Names of locations that
 * could not be geocoded are kept in an error message, which ShowAlertMessage shows on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Interfaces.Geolocation;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Geolocation;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts;

namespace IxreVio.MobileCore.ViewModels
{
    public class LocationMapPageViewModel : BasePageViewModel
    {
        private readonly LazyDependency<IGeolocation> mGeolocation = new LazyDependency<IGeolocation>();

        private List<MapLocationData> mLocations;
        private bool mLocationsAreLoaded;
        private double mMidLatitude;
        private double mMidLongitude;
        private double mRadius;
        private string mStatusMessage;

        public List<MapLocationData> Locations
        {
            get => mLocations;
            set
            {
                // Bounds are recomputed before the list is stored, so the centre and radius are
                // already updated when Locations changes. A null or empty list leaves the previous
                // centre and radius in place.
                if (value != null && value.Any())
                {
                    _SetMapBounds(value);
                }

                Set(ref mLocations, value);
            }
        }

        public bool LocationsAreLoaded
        {
            get => mLocationsAreLoaded;
            private set => Set(ref mLocationsAreLoaded, value);
        }

        public double MidLatitude
        {
            get => mMidLatitude;

            set => Set(ref mMidLatitude, value);
        }

        public double MidLongitude
        {
            get => mMidLongitude;

            set => Set(ref mMidLongitude, value);
        }

        public double Radius
        {
            get => mRadius;

            set => Set(ref mRadius, value);
        }

        public string StatusMessage
        {
            get => mStatusMessage;

            set => Set(ref mStatusMessage, value);
        }

        private List<MapLocationData> mLocationsToLoad;
        private string mLoadingErrorMessage;
        private string mLoadingMessage;

        protected IGeolocation Geolocation => mGeolocation.Value;

        public void Initialize(LocationMapViewModel locationMapViewModel)
        {
            _LoadDataFromModel(locationMapViewModel);
        }

        public async Task LoadLocations()
        {
            // While geocoding is awaited, the page shows an empty list, LocationsAreLoaded as
            // false and the loading message.
            Locations = new List<MapLocationData>();
            LocationsAreLoaded = false;
            StatusMessage = mLoadingMessage;
            // Only locations without a Position are geocoded, and the call returns those it still
            // could not resolve. mLocationsToLoad stays null until Initialize has run.
            var unknownLocations = await _GetGeocodesForLocations(mLocationsToLoad.Where(loc => loc.Position == null).ToList());

            if (unknownLocations.Any())
            {
                // For example, two failures named A and B give "Unable to find locations
                // for:\nA\nB".
                mLoadingErrorMessage = "Unable to find locations for:\n" + string.Join("\n", unknownLocations.Select(loc => loc.Name));
            }

            // Any location that still has no Position is left off the map.
            var locationsWithPositions = mLocationsToLoad.Where(loc => loc.Position != null).ToList();
            // An empty status replaces the loading message. When nothing is left to show, the
            // fixed no-locations text appears instead.
            StatusMessage = locationsWithPositions.Any() ? string.Empty : "No Available Locations";
            Locations = locationsWithPositions;
            LocationsAreLoaded = true;
        }

        public void ShowAlertMessage()
        {
            // A dialog appears only if some earlier LoadLocations call recorded unresolved
            // locations.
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

        /// <summary>
        /// Geocodes each address in turn, one awaited call at a time, and writes the result into
        /// that location's Latitude and Longitude in place. It returns the locations that got no
        /// position. A thrown exception counts the same as a null result, so one failing address
        /// does not stop the rest.
        /// </summary>
        private async Task<List<MapLocationData>> _GetGeocodesForLocations(List<MapLocationData> locations)
        {
            var result = new List<MapLocationData>();

            foreach (var loc in locations)
            {
                GeolocationPosition geoCodes = null;

                try
                {
                    geoCodes = await Geolocation.RetrievePositionForAddressAsync(loc.Address);
                }
                catch (Exception)
                {
                    // Ignore error
                }

                if (geoCodes is null)
                {
                    result.Add(loc);
                }
                else
                {
                    loc.Latitude = (decimal)geoCodes.Latitude;
                    loc.Longitude = (decimal)geoCodes.Longitude;
                }
            }

            return result;
        }

        /// <summary>
        /// Haversine great-circle distance in kilometres between the two corners of the bounding
        /// box, with 6371 km as the earth radius. Example: from (0,0) to (0,1), dLon is 0.017453
        /// rad, a is about 7.6e-5 and c is about 0.017453, which gives about 111.2 km.
        /// </summary>
        private static double _GetRadius(double minLatitude, double minLongitude, double maxLatitude, double maxLongitude)
        {
            var dLat = (maxLatitude - minLatitude) * (Math.PI / 180D);
            var dLon = (maxLongitude - minLongitude) * (Math.PI / 180D);
            var lat1 = minLatitude * (Math.PI / 180D);
            var lat2 = maxLatitude * (Math.PI / 180D);

            var a = (Math.Sin(dLat / 2D) * Math.Sin(dLat / 2D)) + (Math.Sin(dLon / 2D) * Math.Sin(dLon / 2D) * Math.Cos(lat1) * Math.Cos(lat2));
            var c = 2D * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1D - a));
            const double radius = 6371D;

            return radius * c;
        }

        private void _LoadDataFromModel(LocationMapViewModel model)
        {
            PageTitle = model.PageTitle;
            // PageTitle must not be null here, because ToLower is called on it; a title "Depots"
            // gives "Loading depots...".
            mLoadingMessage = $"Loading {model.PageTitle.ToLower()}...";
            mLocationsToLoad = model.Locations;
        }

        private void _SetMapBounds(List<MapLocationData> locations)
        {
            // Every item must have a non-null Position. LoadLocations only assigns lists filtered
            // that way.
            var minLatitude = locations.Select(data => data.Position.Latitude).Min();
            var minLongitude = locations.Select(data => data.Position.Longitude).Min();
            var maxLatitude = locations.Select(data => data.Position.Latitude).Max();
            var maxLongitude = locations.Select(data => data.Position.Longitude).Max();

            // Falls back to centre (0,0) with radius 1 only when all latitudes or all longitudes
            // lie beyond the range on one side. For example, if every latitude is 95, minLatitude
            // is above 90.
            if (minLatitude > 90
                || minLongitude > 360
                || maxLongitude < -360
                || maxLatitude < -90)
            {
                MidLatitude = 0D;
                MidLongitude = 0D;
                Radius = 1D;

                return;
            }

            // The centre is the midpoint of the box, so latitudes 10 and 20 give 15. The radius is
            // the full corner-to-corner distance enlarged by 3%, so 111.2 km becomes about 114.5
            // km.
            MidLatitude = (maxLatitude + minLatitude) / 2D;
            MidLongitude = (maxLongitude + minLongitude) / 2D;
            Radius = _GetRadius(minLatitude, minLongitude, maxLatitude, maxLongitude) * 1.03;
        }
    }
}
