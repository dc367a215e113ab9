/*
 * Builds the truck picker from every stored truck, marks favourites from the saved truck
 * favourites, and returns the chosen Truck. After sorting and filtering, the first favourite row
 * and the first non-favourite row are flagged so each group can show a heading. Initialize must
 * run before use: it loads trucks, restores the previous selection, runs _InitializeFavorites and
 * then FinalizeListItems. Clearing favourites deletes them and repeats the same favourite and
 * finalize steps. mFavoriteTrucks holds the favourites last read, and a pick updates that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Lets the user pick a truck, with favourite trucks grouped before the others; the chosen truck
    /// is passed back to the page that opened the list.
    /// </summary>
    public class TruckListPageViewModel : BaseListPageViewModel<TruckViewModel>
    {
        #region Instance Variables

        private readonly LazyDependency<IFavoritesManager> mFavoritesManager = new LazyDependency<IFavoritesManager>();
        private readonly LazyDependency<ITruckDataAccess> mTruckDataAccess = new LazyDependency<ITruckDataAccess>();

        /// <summary>
        /// Created on first access of ClearFavoritesCommand. The handler reads this field's Name to
        /// build its lock key.
        /// </summary>
        private TimsRelayCommand mClearFavoritesCommand;
        private List<Favorite> mFavoriteTrucks;

        #endregion Instance Variables

        #region Properties

        public TimsRelayCommand ClearFavoritesCommand
        {
            get
            {
                // The command first asks a yes/no question. On Yes, favourites are deleted and the
                // flags, the list and HasAtLeastOneFavorite are refreshed. On No, the action lock
                // is released after a delay.
                return mClearFavoritesCommand ?? (mClearFavoritesCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mClearFavoritesCommand.Name)))
                    {
                        DialogManager.Show(new DialogQuestion
                        {
                            Title = TextLibrary.ClearFavoritesTitleMessage.Item1,
                            Message = TextLibrary.ClearFavoritesTitleMessage.Item2,
                            IsYesNoAlert = true,
                            AcceptAction = () =>
                            {
                                FavoritesManager.DeleteFavorites(FavoriteType.Truck);

                                _InitializeFavorites();
                                FinalizeListItems();

                                // HasAtLeastOneFavorite has a plain setter that raises nothing, so
                                // its change is raised here by hand.
                                RaisePropertyChanged(() => HasAtLeastOneFavorite);
                            },
                            DeclineAction = () => ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mClearFavoritesCommand.Name))
                        });
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public bool HasAtLeastOneFavorite { get; set; }

        public override string SearchBarPlaceholderText => "Filter trucks";

        protected IFavoritesManager FavoritesManager => mFavoritesManager.Value;

        protected ITruckDataAccess TruckDataAccess => mTruckDataAccess.Value;

        #endregion Properties

        public void Initialize(Truck selectedTruck)
        {
            PageTitle = "Trucks";

            ListItems = TruckDataAccess.SelectAll().Select(truck => new TruckViewModel(truck)).ToList();

            // The previous choice is found by id, so a truck loaded separately still matches.
            if (selectedTruck != null)
            {
                var selectedTruckViewModel = ListItems.Find(truck => truck.TruckId == selectedTruck.TruckId);
                if (selectedTruckViewModel != null)
                {
                    SetSelectedViewModel(selectedTruckViewModel);
                }
            }

            _InitializeFavorites();
            FinalizeListItems();
        }

        #region Private Functions

        private void _InitializeFavorites()
        {
            // Every flag is reset first, so a cleared or shorter favourites list leaves no truck
            // marked from an earlier pass.
            HasAtLeastOneFavorite = false;

            mFavoriteTrucks = FavoritesManager.SelectFavorites(FavoriteType.Truck);

            // Favourites are keyed by truck number; only the top ones are flagged.
            foreach (var truck in ListItems)
            {
                truck.IsFavorite = false;
                truck.FavoriteCount = 0;
            }

            // GetTopFavorites decides which saved favourites count. Each one is matched to a
            // loaded truck by number with Matches, and a favourite with no loaded truck is
            // skipped.
            foreach (var favoriteTruck in FavoritesManager.GetTopFavorites(mFavoriteTrucks))
            {
                var truck = ListItems.Find(truckViewModel => truckViewModel.Number.Matches(favoriteTruck.Key));
                if (truck != null)
                {
                    truck.IsFavorite = true;
                    truck.FavoriteCount = favoriteTruck.SelectedCount;

                    // Set only when a favourite truck is actually in the list, so saved favourites
                    // for trucks not loaded leave it false.
                    HasAtLeastOneFavorite = true;
                }
            }
        }

        #endregion Private Functions

        #region Overrides

        protected override List<TruckViewModel> GetFilteredListItems()
        {
            // A truck stays when the filter text appears in its number or description, ignoring
            // case.
            return ListItems.Where(
                    truck => truck.Number.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) || truck.Description.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                // Record this pick in the favourites before going back with the chosen truck.
                FavoritesManager.UpdateFavorites(mFavoriteTrucks, () => Favorite.FromTruck(SelectedViewModel.Truck), SelectedViewModel.Number);

                // Back hands the Truck model, not its view model, to the opening page.
                Back(SelectedViewModel.Truck);
            }
        }

        protected override void PostFinalizationProcessing()
        {
            // Walks the final list in display order; only the first favourite and the first
            // non-favourite get IsFirstInGrouping. Example: rows F1, F2, T1, T2, where F marks a
            // favourite, give true, false, true, false.
            var firstFavoriteFound = false;
            var firstNonFavoriteFound = false;

            foreach (var truck in FinalizedListItems)
            {
                if (truck.IsFavorite)
                {
                    truck.IsFirstInGrouping = !firstFavoriteFound;
                    firstFavoriteFound = true;
                }
                else
                {
                    truck.IsFirstInGrouping = !firstNonFavoriteFound;
                    firstNonFavoriteFound = true;
                }
            }

            // The base post-processing runs only after every grouping flag is set.
            base.PostFinalizationProcessing();
        }

        #endregion Overrides
    }
}
