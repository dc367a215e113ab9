/*
 * Presents a Location as a code-and-description list row, formatting the code once so that Code
 * and LocationCode are always equal. Filtering matches text inside the code or the description,
 * ignoring case. Selection reaches the base class only when CanBeSelected is set, and sorting
 * breaks base ties on the formatted code.
 */
namespace IxreVio.Tims.ViewModels
{
    using IxreVio.MobileCore.Models;
    using global::IxreVio.MobileCore.Models.Extensions;
    using global::IxreVio.MobileCore.ViewModels;
    using global::IxreVio.Tims.Models;

    using System;
    using System.Linq;

    public class LocationViewModel : BaseViewModel, ICodeDescriptionViewModel
    {
        /// <summary>
        /// Captured at construction from Code and Description. Both are get-only, so the array
        /// never needs refreshing.
        /// </summary>
        private string[] mFilterFields;

        public LocationViewModel(Location location)
        {
            Location = location;
            Description = location.Description.NullTrim();
            LocationCode = DataFormatter.FormatLocation(Location.LocationCode);
            Code = LocationCode;
            FormattedLocationDescription = LocationCode + " - " + Description;
            mFilterFields = new[] { Code, Description };
        }

        #region Public Properties
        public bool CanBeSelected { get; set; }
        public string Code { get; }
        public string Description { get; }
        public string FormattedLocationDescription { get; }
        public bool IsDefaultLocation { get; set; }
        public Location Location { get; set; }
        public string LocationCode { get; }
        #endregion

        #region Public Methods
        /// <summary>
        /// When the base returns zero, obj must be a LocationViewModel or the cast throws.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var comparedValue = base.CompareTo(obj);

            if (comparedValue == 0)
            {
                LocationViewModel model = (LocationViewModel)obj;
                comparedValue = string.Compare(LocationCode, model.LocationCode, StringComparison.CurrentCulture);
            }

            return comparedValue;
        }

        public bool Filter(string filterText)
        {
            // True if either field contains filterText, ignoring case under the current culture;
            // for example "a1" matches code "A1-02".
            return mFilterFields.Any(field => field.Contains(filterText, StringComparison.CurrentCultureIgnoreCase));
        }

        public override void HandleListItemSelected()
        {
            // When CanBeSelected is false, the selection is ignored.
            if (CanBeSelected)
            {
                base.HandleListItemSelected();
            }
        }
        #endregion
    }
}
