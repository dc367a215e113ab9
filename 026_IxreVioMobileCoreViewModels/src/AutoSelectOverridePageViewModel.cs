/*
 * Shows a filterable list of selection overrides and returns the one the user picks. The
 * constructor wraps each model in an item view model, pre-selects the first item whose model is
 * flagged selected, then builds the visible list; tapping an item goes back with its model.
 */
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels
{
    public class AutoSelectOverridePageViewModel : BaseListPageViewModel<AutoSelectOverrideViewModel>
    {
        public AutoSelectOverridePageViewModel(List<AutoSelectOverride> autoSelectOverrides)
        {
            PageTitle = "Selection Overrides";

            ListItems = autoSelectOverrides.Select(autoSelectOverride => new AutoSelectOverrideViewModel(autoSelectOverride)).ToList();

            SetSelectedViewModel(ListItems.Find(vm => vm.Selected));

            FinalizeListItems();
        }

        public override string SearchBarPlaceholderText => "Filter overrides";

        /// <summary>
        /// Keeps items whose code or description contains the filter text anywhere, ignoring case
        /// under the current culture.
        /// </summary>
        protected override List<AutoSelectOverrideViewModel> GetFilteredListItems() { return ListItems.Where(vm => vm.Code.Contains(FilterText, System.StringComparison.CurrentCultureIgnoreCase) || vm.Description.Contains(FilterText, System.StringComparison.CurrentCultureIgnoreCase)).ToList(); }
        protected override void ItemSelectedAction()
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction)), true))
                Back(SelectedViewModel.AutoSelectOverride);
        }
    }
}
