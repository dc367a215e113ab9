/*
 * Shows every stored salesperson as a single-select list and returns the chosen model to the
 * previous page. Initialize replaces ListItems, preselects the row whose Identity matches the
 * passed view model, and then finalizes the list. Tapping a row sends that row's Salesperson back
 * through Back, gated by the action lock.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;
using System;
using System.Linq;

namespace IxreVio.Tims.ViewModels
{
    public class SalespersonsListPageViewModel : BaseListPageViewModel<SalespersonViewModel>
    {
        #region Members

        private readonly LazyDependency<ISalespersonDataAccess> mSalespersonDataAccess = new LazyDependency<ISalespersonDataAccess>();

        #endregion

        #region Methods

        /// <summary>
        /// Passing null skips preselection. If no row's Identity (its Number) matches, Find returns
        /// null and that null is passed to SetSelectedViewModel.
        /// </summary>
        public void Initialize(SalespersonViewModel selectedSalespersonViewModel)
        {
            PageTitle = "Salesperson";

            // The list is replaced rather than appended to, and rows are built as single-select.
            ListItems = SalespersonDataAccess.SelectAll()
                .Select(salesperson => new SalespersonViewModel(salesperson, false))
                .ToList();

            if (selectedSalespersonViewModel != null)
            {
                SetSelectedViewModel(
                    ListItems.Find(
                        salespersonViewModel => string.Equals(
                            salespersonViewModel.Identity,
                            selectedSalespersonViewModel.Identity)));
            }

            FinalizeListItems();
        }
        #endregion

        #region Properties

        protected ISalespersonDataAccess SalespersonDataAccess
        {
            get
            {
                return mSalespersonDataAccess.Value;
            }
        }
        #endregion

        #region Protected Methods

        protected override System.Collections.Generic.List<SalespersonViewModel> GetFilteredListItems()
        {
            // Case-insensitive substring match on number or name. For example, "10" matches
            // numbers 101 and 210.
            return ListItems.Where(
                    viewModel => viewModel.Number.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                 || viewModel.Name.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase))
                .ToList();
        }

        protected override void ItemSelectedAction()
        {
            // Navigation happens only when the action lock for this method's URI allows it. Back
            // receives the Salesperson model rather than the view model.
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                Back(SelectedViewModel.Salesperson);
            }
        }

        #endregion
    }
}
