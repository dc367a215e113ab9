using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using System;
using System.Linq;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// View Model for a raw data item
    /// </summary>
    public class RawDataViewModel : BaseViewModel
    {
        #region Fields

        private string mValue;
        private string[] mFilterFields;

        #endregion

        #region Constructors

        public RawDataViewModel(RawDataModel model)
        {
            Model = model;
            Title = model.Title;
            Value = model.Value;
            Description = model.Description;

            // Filtering only matches Title and Value, captured here once; a later change to Value
            // does not change what Filter searches.
            mFilterFields = new []{Title, Value};
        }

        #endregion

        #region Properties

        public bool CanBeChanged { get; set; }

        public bool CanBeFurtherEvaluated { get; set; }

        public string Description { get; }

        public Guid Id { get; set; }

        /// <summary>
        /// Is clickable when a raw data item can be selected
        /// </summary>
        public bool IsSelectable => CanBeFurtherEvaluated || CanBeChanged;

        public RawDataModel Model { get; set; }

        public string Title { get; }

        public string Value
        {
            get => mValue;
            set => Set(() => Value, ref mValue, value);
        }

        #endregion

        #region Public Methods

        public override int CompareTo(object obj)
        {
            var returnValue = base.CompareTo(obj);
            if (returnValue == 0)
            {
                // Assumes the base comparison returns non-zero for anything that is not a
                // RawDataViewModel, otherwise this cast throws.
                var rawDataViewModel = (RawDataViewModel) obj;
                // Ties left by the base comparison are broken by Title under the current culture.
                returnValue = string.Compare(Title, rawDataViewModel.Title, StringComparison.CurrentCulture);
            }

            return returnValue;
        }

        /// <summary>
        /// Determines if the view model passes a filter
        /// </summary>
        /// <param name="filterText">The text to check against the filter fields of the view model</param>
        /// <returns>True if it matches, false if it fails</returns>
        public bool Filter(string filterText) => mFilterFields.Any(field => field.Contains(filterText, StringComparison.CurrentCultureIgnoreCase));

        #endregion
    }
}
