/*
 * Lets the user choose a US state from a fixed, built-in list and returns the choice to the
 * previous page. Initialize builds the list with _CreateEveryStateViewModel, preselects the entry
 * whose Name equals the passed view model's Name, and then finalizes the list. The filter matches
 * either the abbreviation or the name, and a tapped row's State is passed back through Back, gated
 * by the action lock.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.Tims.ViewModels
{
    public class StatesListPageViewModel : BaseListPageViewModel<StateViewModel>
    {
        #region Public Methods

        public override string SearchBarPlaceholderText => "Filter states";

        /// <summary>
        /// A null argument skips preselection. string.Equals is ordinal and case-sensitive, so the
        /// passed Name must be upper-case like the entries. For example, "Ohio" selects nothing
        /// while "OHIO" selects the Ohio row, and a miss passes null to SetSelectedViewModel.
        /// </summary>
        public void Initialize(StateViewModel selectedStateViewModel)
        {
            PageTitle = "States";

            // A fresh list is built on each call, so no selection state carries over from an
            // earlier page.
            ListItems = _CreateEveryStateViewModel();

            if (selectedStateViewModel != null)
            {
                SetSelectedViewModel(
                    ListItems.Find(
                        stateViewModel => string.Equals(
                            stateViewModel.Name,
                            selectedStateViewModel.Name)));
            }

            FinalizeListItems();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Holds fifty entries in alphabetical order, each an upper-case full name with its
        /// two-letter postal abbreviation. The list covers the states only, with no District of
        /// Columbia or territories, so only those names can be preselected or returned.
        /// </summary>
        private List<StateViewModel> _CreateEveryStateViewModel()
        {
            return new List<StateViewModel>
                       {
                           new StateViewModel("ALABAMA", "AL"),
                           new StateViewModel("ALASKA", "AK"),
                           new StateViewModel("ARIZONA", "AZ"),
                           new StateViewModel("ARKANSAS", "AR"),
                           new StateViewModel("CALIFORNIA", "CA"),
                           new StateViewModel("COLORADO", "CO"),
                           new StateViewModel("CONNECTICUT", "CT"),
                           new StateViewModel("DELAWARE", "DE"),
                           new StateViewModel("FLORIDA", "FL"),
                           new StateViewModel("GEORGIA", "GA"),
                           new StateViewModel("HAWAII", "HI"),
                           new StateViewModel("IDAHO", "ID"),
                           new StateViewModel("ILLINOIS", "IL"),
                           new StateViewModel("INDIANA", "IN"),
                           new StateViewModel("IOWA", "IA"),
                           new StateViewModel("KANSAS", "KS"),
                           new StateViewModel("KENTUCKY", "KY"),
                           new StateViewModel("LOUISIANA", "LA"),
                           new StateViewModel("MAINE", "ME"),
                           new StateViewModel("MARYLAND", "MD"),
                           new StateViewModel("MASSACHUSETTS", "MA"),
                           new StateViewModel("MICHIGAN", "MI"),
                           new StateViewModel("MINNESOTA", "MN"),
                           new StateViewModel("MISSISSIPPI", "MS"),
                           new StateViewModel("MISSOURI", "MO"),
                           new StateViewModel("MONTANA", "MT"),
                           new StateViewModel("NEBRASKA", "NE"),
                           new StateViewModel("NEVADA", "NV"),
                           new StateViewModel("NEW HAMPSHIRE", "NH"),
                           new StateViewModel("NEW JERSEY", "NJ"),
                           new StateViewModel("NEW MEXICO", "NM"),
                           new StateViewModel("NEW YORK", "NY"),
                           new StateViewModel("NORTH CAROLINA", "NC"),
                           new StateViewModel("NORTH DAKOTA", "ND"),
                           new StateViewModel("OHIO", "OH"),
                           new StateViewModel("OKLAHOMA", "OK"),
                           new StateViewModel("OREGON", "OR"),
                           new StateViewModel("PENNSYLVANIA", "PA"),
                           new StateViewModel("RHODE ISLAND", "RI"),
                           new StateViewModel("SOUTH CAROLINA", "SC"),
                           new StateViewModel("SOUTH DAKOTA", "SD"),
                           new StateViewModel("TENNESSEE", "TN"),
                           new StateViewModel("TEXAS", "TX"),
                           new StateViewModel("UTAH", "UT"),
                           new StateViewModel("VERMONT", "VT"),
                           new StateViewModel("VIRGINIA", "VA"),
                           new StateViewModel("WASHINGTON", "WA"),
                           new StateViewModel("WEST VIRGINIA", "WV"),
                           new StateViewModel("WISCONSIN", "WI"),
                           new StateViewModel("WYOMING", "WY")
                       };
        }

        protected override List<StateViewModel> GetFilteredListItems()
        {
            // Case-insensitive substring match on either field. For example, "ne" matches NE by
            // abbreviation and names such as MAINE, NEVADA and TENNESSEE.
            return ListItems.Where(
                    stateViewModel => stateViewModel.Abbreviation.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                      || stateViewModel.Name.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase))
                .ToList();
        }

        protected override void ItemSelectedAction()
        {
            // The lock check keyed on this method's name gates navigation. Back receives the
            // StateViewModel's State value rather than the view model itself.
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                Back(SelectedViewModel.State);
            }
        }
        #endregion
    }
}
