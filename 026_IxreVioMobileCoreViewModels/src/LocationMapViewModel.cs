/*
 * Carries a page title and the locations to map into LocationMapPageViewModel.Initialize. The
 * single-location constructor wraps its argument in a one-element list, so Locations is a list in
 * either case.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts;

namespace IxreVio.MobileCore.ViewModels
{
    public class LocationMapViewModel
    {

        public LocationMapViewModel()
        {
        }

        public LocationMapViewModel(string pageTitle, MapLocationData location) : this(pageTitle, new List<MapLocationData> { location })
        {
        }

        public LocationMapViewModel(string pageTitle, List<MapLocationData> locations)
        {
            PageTitle = pageTitle;
            Locations = locations;
        }

        public List<MapLocationData> Locations { get; set; }

        public string PageTitle { get; set; }
    }
}
