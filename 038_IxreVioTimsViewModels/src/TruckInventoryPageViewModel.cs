/*
 * Fills the shared truck detail list from the current truck's Inventory and downloads inventory
 * through the trucks manager on refresh. Each row is built through TruckInventoryViewModelFactory,
 * so rows can be different ITruckInventoryViewModel types. A tapped row opens its item page only
 * when the conditions in ItemSelectedAction hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Inventory on the current truck; an item with tracking information opens its tracking list.
    /// </summary>
    public class TruckInventoryPageViewModel : BaseTruckDetailListPageViewModel<ITruckInventoryViewModel, Inventory, TruckInventoryRefreshedMessage>
    {
        #region Constructors

        public TruckInventoryPageViewModel() : base(RefreshType.RefreshInventory, "Inventory")
        {
        }

        #endregion

        #region Overrides

        protected override List<Inventory> CurrentTruckItems => CurrentTruck.Instance.Inventory;

        protected override ITruckInventoryViewModel CreateItemViewModel(Inventory item) => TruckInventoryViewModelFactory.CreateInventoryItemViewModel(item);

        protected override Task RetrieveTruckItems(Guid truckId) => TrucksManager.RetrieveTruckInventory(truckId);

        protected override List<ITruckInventoryViewModel> GetFilteredListItems()
        {
            // Uses the shared supplier, part and description filter clause on each row's own
            // properties.
            return ListItems.Where(item => CoreListViewFilterer.StandardItemFilterClause(item.Supplier, item.Part, item.Description, FilterText)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            // Only items with tracking entries have a detail list to open.
            if (!IsRefreshing && SelectedViewModel.HasTrackingInformation && ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                // The selected row's view model itself is passed to the item page.
                NavigateForward(DestinationMappings.TruckInventoryItemPage, SelectedViewModel);
            }

            // The selection is cleared whether or not navigation happened. This way the same row
            // can be tapped again, and a row without tracking does not stay selected.
            SelectedViewModel.IsSelected = false;
            SelectedViewModel = null;
        }

        #endregion
    }
}
