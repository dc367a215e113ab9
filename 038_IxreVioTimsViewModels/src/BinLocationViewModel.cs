/*
 * Wraps one bin location string for a list that can be sorted and filtered. Sorting uses the base
 * comparison first and, on a tie, a culture-sensitive comparison of the location. Filtering is a
 * case-insensitive substring match.
 */
using System;
using System.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
    public class BinLocationViewModel : BaseViewModel
    {
        public BinLocationViewModel(string binLocation)
        {
            BinLocation = binLocation;

            // The filter fields are captured once, here. Assigning BinLocation later does not
            // change what Filter searches.
            mFilterFields = new [] { BinLocation };
        }

        public string BinLocation { get; set; }

        public override int CompareTo(object obj)
        {
            var result = base.CompareTo(obj);

            if (result == 0)
            {
                var viewModel = (BinLocationViewModel) obj;

                result = BinLocation.CompareTo(viewModel.BinLocation);
            }

            return (result);
        }

        public bool Filter(string filterText)
        {
            // True when any captured field contains filterText under the current culture, ignoring
            // case. For example, "a-12" matches "A-1".
            return (mFilterFields.Any(field => field.Contains(filterText, StringComparison.CurrentCultureIgnoreCase)));
        }

        readonly string[] mFilterFields;
    }
}
