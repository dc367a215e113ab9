/*
 * Wraps a Location as a favorite entry, exposing its trimmed code as Value and a formatted form of
 * that code as SortValue. Sorting uses the base comparison and breaks ties on SortValue.
 */
namespace IxreVio.Tims.ViewModels
{
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.Tims.Models;
    using System;

    public class LocationFavoriteViewModel : FavoriteViewModel
    {
        public LocationFavoriteViewModel(Location location)
        {
            Location = location;
            Description = location.Description.NullTrim();
            Value = location.LocationCode.NullTrim();
            DoesTrackGases = location.DoesTrackGases;
            // SortValue is made from the trimmed code, not the raw one, and CompareTo orders by
            // it.
            SortValue = DataFormatter.FormatLocation(Value);
        }

        #region Public Properties

        public string Description { get; set; }
        public bool DoesTrackGases { get; set; }
        public Location Location { get; }
        public string SortValue { get; set; }
        public string Value { get; set; }
        #endregion

        /// <summary>
        /// When the base comparison returns zero, obj must be a LocationFavoriteViewModel or the
        /// cast throws.
        /// </summary>
        public override int CompareTo(object obj)
        {
            int comparedValue = base.CompareTo(obj);
            if (comparedValue == 0)
            {
                LocationFavoriteViewModel model = (LocationFavoriteViewModel)obj;
                comparedValue = string.Compare(SortValue, model.SortValue, StringComparison.CurrentCulture);
            }

            return comparedValue;
        }
    }
}
