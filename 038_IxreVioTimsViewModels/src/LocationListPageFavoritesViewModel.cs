/*
 * Presents the gas-tracking locations with the user's location favorites marked and grouped.
 * Initialize loads and snapshots the locations before the base initialization runs.
 * PreFinalizeListItems reads the stored location favorites and flags the matching list items.
 * PostFinalizationProcessing marks the first item of the favorite and non-favorite groups and then
 * sorts the finalized list. Picking an item records it in the favorites, once they have been
 * loaded, and navigates back with that location; ClearFavoritesCommand deletes all location
 * favorites after a yes/no confirmation and rebuilds the list.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight.Ioc;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.ServiceProxies.Contracts;
using IxreVio.Tims.Settings.Contracts;
using System.Collections.Generic;

namespace IxreVio.Tims.ViewModels
{
    public class LocationListPageFavoritesViewModel : BaseLocationListPageViewModel
    {
        /// <summary>
        /// Each dependency is resolved through its LazyDependency only when the matching property
        /// below is first read.
        /// </summary>
        private readonly LazyDependency<IFavoritesManager> mFavoritesManager = new LazyDependency<IFavoritesManager>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();

        private TimsRelayCommand mClearFavoritesCommand;
        /// <summary>
        /// The command is created on first access and then reused, so its Name, used for the action
        /// lock key, stays the same.
        /// </summary>
        public TimsRelayCommand ClearFavoritesCommand =>
            mClearFavoritesCommand ??
            (mClearFavoritesCommand = new TimsRelayCommand(() =>
            {
                var actionUri = BuildActionUri(mClearFavoritesCommand.Name);
                if (!ActionLockCoordinator.CanActionExecute(actionUri))
                    return;
                
                // Nothing is deleted until the user accepts the question.
                DialogManager.Show(new DialogQuestion
                {
                    Title = TextLibrary.ClearFavoritesTitleMessage.Item1,
                    Message = TextLibrary.ClearFavoritesTitleMessage.Item2,
                    IsYesNoAlert = true,
                    AcceptAction = () =>
                    {
                        FavoritesManager.DeleteFavorites(FavoriteType.Location);
                        // PreFinalizeListItems must run before FinalizeListItems so the cleared
                        // favorite flags are in place when the list is rebuilt.
                        PreFinalizeListItems();
                        FinalizeListItems();
                        // HasAtLeastOneFavorite is a plain auto-property that raises no change
                        // itself, so the notification is raised here by hand.
                        RaisePropertyChanged(() => HasAtLeastOneFavorite);
                    },
                    DeclineAction = () => ActionLockCoordinator.UnlockActionWithDelay(actionUri)
                });
            }));

        public bool HasAtLeastOneFavorite { get; set; }
        /// <summary>
        /// Stays null until PreFinalizeListItems has run; ItemSelectedAction skips updating
        /// favorites while it is null.
        /// </summary>
        private List<Favorite> mFavoriteLocations;
        public override void Initialize(Location selectedLocation)
        {
            // Only locations with DoesTrackGases set are kept for this list.
            var locations = LocationDataAccess.SelectAll().Where(loc => loc.DoesTrackGases);

            //Copy enumerable -> array to prevent "mDatabaseLocations" from requerying table on reference.
            mDatabaseLocations = locations.ToArray();

            base.Initialize(selectedLocation);
        }

        protected IFavoritesManager FavoritesManager => mFavoritesManager.Value;
        protected ILocalSettings LocalSettings => mLocalSettings.Value;
        protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;
        
        protected override void ItemSelectedAction()
        {
            var actionUri = BuildActionUri("ItemSelectedAction");
            if (!ActionLockCoordinator.CanActionExecute(actionUri))
                return;
            
            if (mFavoriteLocations != null)
            {
                // The lambda defers building a Favorite from the selected location to the manager,
                // which also receives the location code of the selection.
                FavoritesManager.UpdateFavorites(mFavoriteLocations, () =>
                {
                    return Favorite.FromLocation(SelectedViewModel.Location);
                }, SelectedViewModel.Location.LocationCode);
            }
            
            Back(SelectedViewModel.Location);
        }

        // The method orders the grouped items.
        protected override void PostFinalizationProcessing()
        {
            // These flags record whether a favorite or non-favorite item has already been seen in
            // this pass.
            bool isFavoriteFound = false;
            bool isNonFavoriteFound = false;

            // Go over each item [in order].
            foreach (var item in FinalizedListItems)
            {
                // Determine if the item [in the favorites grouping] is first.
                if (item.IsFavorite)
                {
                    // Example: items in the order [non-favorite, favorite, favorite, non-favorite]
                    // get IsFirstInGrouping values true, true, false, false.
                    item.IsFirstInGrouping = !isFavoriteFound;
                    isFavoriteFound = true;
                }
                else
                {
                    item.IsFirstInGrouping = !isNonFavoriteFound;
                    isNonFavoriteFound = true;
                }
            }

            // Order based on favorites.
            FinalizedListItems.Sort();

            base.PostFinalizationProcessing();
        }

        protected override void PreFinalizeListItems()
        {
            // Reset first so that the flag ends up true only if at least one top favorite is found
            // in ListItems below.
            HasAtLeastOneFavorite = false;

            // Get the location favorites.
            mFavoriteLocations = FavoritesManager.SelectFavorites(FavoriteType.Location);

            // Using the Favorites as the basis, mark the matching ListItems as favorite.
            if (mFavoriteLocations.Any())
            {
                // Use the top favorites for this list.
                foreach (var favoriteLocation in FavoritesManager.GetTopFavorites(mFavoriteLocations))
                {
                    // Only the first list item whose Value matches the favorite's Key is marked; a
                    // favorite with no matching item is skipped.
                    var location = ListItems.FirstOrDefault(loc => loc.Value.Matches(favoriteLocation.Key));
                    if (location != null)
                    {
                        location.IsFavorite = true;
                        location.FavoriteCount = favoriteLocation.SelectedCount;

                        HasAtLeastOneFavorite = true;
                    }
                }
            }
            else
            {
                // Ensure that the favorites are not selected.
                foreach (var location in ListItems)
                {
                    // With no stored favorites, every item is cleared, which is how the list is
                    // reset after the favorites are deleted.
                    location.IsFavorite = false;
                    location.FavoriteCount = 0;
                }
            }
        }
    }
}
