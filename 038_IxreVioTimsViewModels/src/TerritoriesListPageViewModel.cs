/*
 * Loads every territory into a filterable list, marks the one passed in as already chosen, and
 * hands the tapped territory's model back through Back. Initialize must run first. It fills
 * ListItems, selects the match, then calls FinalizeListItems. After that, the base class filters
 * with GetFilteredListItems and reacts to taps with ItemSelectedAction.
 */
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Lists all territories for picking one; the chosen territory is passed back to the page that
    /// opened it.
    /// </summary>
    public class TerritoriesListPageViewModel : BaseListPageViewModel<TerritoryViewModel>
    {
        private readonly LazyDependency<ITerritoryDataAccess> mTerritoryDataAccess = new LazyDependency<ITerritoryDataAccess>();
        protected ITerritoryDataAccess TerritoryDataAccess => mTerritoryDataAccess.Value;

        public override string SearchBarPlaceholderText => "Filter territories";

        public void Initialize(TerritoryViewModel selectedTerritoryViewModel)
        {
            PageTitle = "Territories";

            ListItems = TerritoryDataAccess.SelectAll().Select(territory => new TerritoryViewModel(territory)).ToList();
            if (selectedTerritoryViewModel != null)
            {
                // The earlier choice is matched by territory number, ignoring case. When none
                // matches, Find returns null and that null is what SetSelectedViewModel receives.
                SetSelectedViewModel(ListItems.Find(territoryViewModel => string.Equals(territoryViewModel.TerritoryNumber, selectedTerritoryViewModel.TerritoryNumber, System.StringComparison.CurrentCultureIgnoreCase)));
            }
            FinalizeListItems();
        }

        protected override List<TerritoryViewModel> GetFilteredListItems()
        {
            // A territory stays when the filter text appears, ignoring case, in its number or its
            // description.
            return ListItems.Where(
                    territoryViewModel => territoryViewModel.TerritoryNumber.Contains(FilterText, System.StringComparison.CurrentCultureIgnoreCase) ||
                    territoryViewModel.Description.Contains(FilterText, System.StringComparison.CurrentCultureIgnoreCase))
                    .ToList();
        }

        protected override void ItemSelectedAction()
        {
            if (MobileCore.Core.ActionLockCoordinator.CanActionExecute(BuildActionUri()))
            {
                // Back receives the Territory model itself, not its view model.
                Back(SelectedViewModel.Territory);
            }
        }
    }
}
