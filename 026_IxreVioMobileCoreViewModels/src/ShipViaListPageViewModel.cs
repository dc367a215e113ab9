/*
 * Shows the available ship vias with the current one preselected and returns the tapped one
 * through Back. The tuple's first item is the full array, and the second is the current ship via,
 * which is matched to the list by key. A current value that is not in the list is added and
 * selected when it has a ShipViaId or is not defined, so it still appears as the selection.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Tuple = System.Tuple<IxreVio.MobileCore.Models.ShipVia[], IxreVio.MobileCore.Models.ShipVia>;

namespace IxreVio.MobileCore.ViewModels
{
    public class ShipViaListPageViewModel : BaseListPageViewModel<ShipViaViewModel>
    {
        public ShipViaListPageViewModel(Tuple shipViaTuple)
        {
            {
                PageTitle = "Ship Vias";
                ListItems = shipViaTuple.Item1.Select(via => new ShipViaViewModel(via)).ToList();
                var selectedShipVia = shipViaTuple.Item2;

                // A null current ship via means nothing is preselected and nothing is added.
                var selectedViewModel = (selectedShipVia == null) ? null : ListItems.Find(via => via.ShipVia.Key.Matches(selectedShipVia.Key));

                if (selectedViewModel != null)
                {
                    SetSelectedViewModel(selectedViewModel);
                }
                else if (selectedShipVia?.ShipViaId != null || selectedShipVia?.IsDefined == false)
                {
                    selectedViewModel = new ShipViaViewModel(selectedShipVia);
                    ListItems.Add(selectedViewModel);
                    SetSelectedViewModel(selectedViewModel);
                }
            }
            FinalizeListItems();
        }

        public override string SearchBarPlaceholderText => "Filter ship vias";

        protected override List<ShipViaViewModel> GetFilteredListItems()
        {
            // The single-argument string.Contains is ordinal, so this filter is case-sensitive.
            return ListItems.Where(shipVia => shipVia.Description.Contains(FilterText)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                // Any other item still flagged as selected, with a key different from the new
                // selection, is cleared first. Only the tapped item stays selected before its
                // ShipVia is returned.
                var viaWithPreviouslySelectedIsDefault =
                    ListItems.FirstOrDefault(via => via.IsSelected && !via.ShipVia.Key.Matches(SelectedViewModel.ShipVia.Key));

                if (viaWithPreviouslySelectedIsDefault != null)
                {
                    viaWithPreviouslySelectedIsDefault.IsSelected = false;
                }

                Back(SelectedViewModel.ShipVia);
            }
        }
    }
}
