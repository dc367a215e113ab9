/*
 * Shows every stored location for selection, marking the default location and preselecting the
 * current one. Initialize builds one selectable view model per location, blocks selection of the
 * current transfer location, and finalizes the list. The filter keeps the items that accept the
 * trimmed filter text. Selecting a blocked item restores the saved selection and keeps the page
 * open; any other selection navigates back with its location.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight.Ioc;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;
using System.Collections.Generic;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public class LocationListPageViewModel : BaseListPageHelperViewModel<LocationViewModel, ViewModelHelper>
    {
        private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();
        protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;

        private LocationViewModel mSavedSelectedViewModel;

        public override string SearchBarPlaceholderText => "Filter locations";

        /// <summary>
        /// Item1 is the default location and Item2 is the location to preselect; both are
        /// dereferenced for every location, so neither may be null.
        /// </summary>
        public void Initialize(Tuple<Location, Location> defaultAndSelectedLocations)
        {
            PageTitle = "Locations";

            foreach (var l in LocationDataAccess.SelectAll())
            {
                var viewModel = new LocationViewModel(l)
                {
                    CanBeSelected = true
                };
                
                if (viewModel.Code.Matches(defaultAndSelectedLocations.Item1.LocationCode))
                {
                    viewModel.IsDefaultLocation = true;
                }

                // Only select the code that was passed in.
                if (viewModel.Code.Matches(defaultAndSelectedLocations.Item2.LocationCode))
                {
                    mSavedSelectedViewModel = viewModel;
                    // If more than one item matches, the later one ends up saved and selected.
                    SetSelectedViewModel(viewModel);
                }

                ListItems.Add(viewModel);
            }

            // The item for the current transfer location stays visible but is made unselectable.
            if (CurrentTransferLocation.Instance != null)
            {
                var transferLocationViewModel = ListItems.Find(vm => vm.Code.Matches(CurrentTransferLocation.Instance.LocationCode));
                if (transferLocationViewModel != null)
                {
                    transferLocationViewModel.CanBeSelected = false;
                }
            }

            FinalizeListItems();
        }

        /// <summary>
        /// NullTrim is applied to FilterText before it is passed to each item's Filter.
        /// </summary>
        protected override List<LocationViewModel> GetFilteredListItems() =>
            ListItems.Where(location => location.Filter(FilterText.NullTrim())).ToList();

        protected override void ItemSelectedAction()
        {
            var actionUri = BuildActionUri("ItemSelectedAction");
            if (!ActionLockCoordinator.CanActionExecute(actionUri))
                return;
            
            // Restores the originally selected location when a location
            // that can't be selected is selected
            if (!SelectedViewModel.CanBeSelected)
            {
                // This relies on mSavedSelectedViewModel having been set in Initialize; First
                // throws InvalidOperationException if no item matches its code.
                SetSelectedViewModel(ListItems.First(loc => loc.LocationCode.Matches(mSavedSelectedViewModel.LocationCode)));
                // The lock is released at once because the page stays open for another choice.
                ActionLockCoordinator.UnlockAction(actionUri);
                return;
            }
            
            Back(SelectedViewModel.Location);
        }
    }
}
