/*
 * Builds a filterable list of location view models from mDatabaseLocations, selects the entry
 * whose code matches a given location, lets subclasses adjust the list, then has the base class
 * finalize it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using StringExtensions = IxreVio.MobileCore.Models.Extensions.StringExtensions;

namespace IxreVio.Tims.ViewModels
{
  public class BaseLocationListPageViewModel : BaseListPageHelperViewModel<LocationFavoriteViewModel, ViewModelHelper>
  {
    /// <summary>
    /// A subclass must fill this before Initialize runs, since Select reads it straight away.
    /// </summary>
    protected Location[] mDatabaseLocations;

    public override string PageTitle => "Locations";

    public override string SearchBarPlaceholderText => "Filter locations";

    public virtual void Initialize(Location selectedLocation)
    {
      //  Create a LocationFavoriteViewModel for each location
      ListItems = mDatabaseLocations.Select(location => new LocationFavoriteViewModel(location)).ToList();

      //  Select the previously selected Location, if there is one
      if (selectedLocation != null)
      {
        // Matching uses the Matches extension on LocationCode rather than reference equality, so a
        // different Location instance with the same code is still found.
        var location_fav_vm = ListItems.FirstOrDefault(loc => loc.Location.LocationCode.Matches(selectedLocation.LocationCode));
        if (location_fav_vm != null)
        {
          SetSelectedViewModel(location_fav_vm);
        }
      }

      // Runs after the selection is set and before finalizing, so an override sees the selected
      // item.
      PreFinalizeListItems();

      FinalizeListItems();
    }

    /// <summary>
    /// An item stays when FilterText appears in its Value or its Description, ignoring case.
    /// </summary>
    protected override List<LocationFavoriteViewModel> GetFilteredListItems()
    {
      return ListItems
        .Where(location => location.Value.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
        || location.Description.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
    }

    protected virtual void PreFinalizeListItems()
    {
    }
  }
}
