/*
 * Fills a branch picker from every stored branch and preselects the entry whose code matches the
 * passed branch, ignoring case. The list filters on a code or description substring, and a
 * selection hands the chosen Branch back to the previous page.
 */
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public class BranchesListPageViewModel : BaseListPageViewModel<BranchViewModel>
    {
        private readonly LazyDependency<IBranchDataAccess> mBranchDataAccess = new LazyDependency<IBranchDataAccess>();
        protected IBranchDataAccess BranchDataAccess => mBranchDataAccess.Value;

        public override string SearchBarPlaceholderText => "Filter branches";

        public void Initialize(BranchViewModel selectedBranchViewModel)
        {
            PageTitle = "Branches";

            ListItems = BranchDataAccess.SelectAll().Select(branch => new BranchViewModel(branch)).ToList();
            if (selectedBranchViewModel != null)
            {
                // Find returns null when no code matches, so SetSelectedViewModel then receives
                // null.
                SetSelectedViewModel(ListItems.Find(branchViewModel => string.Equals(branchViewModel.BranchCode, selectedBranchViewModel.BranchCode, System.StringComparison.CurrentCultureIgnoreCase)));
            }
            FinalizeListItems();
        }


        public BranchesListPageViewModel()
        {
        }

        protected override List<BranchViewModel> GetFilteredListItems()
        {
            // An item stays when its code or its description contains the filter text, ignoring
            // case. For example, the filter "no" keeps code "NOR1" and also the description
            // "Monroe".
            return ListItems.Where(
                    branchViewModel => branchViewModel.BranchCode.Contains(FilterText, System.StringComparison.CurrentCultureIgnoreCase) ||
                    branchViewModel.Description.Contains(FilterText, System.StringComparison.CurrentCultureIgnoreCase))
                    .ToList();
        }

        protected override void ItemSelectedAction()
        {
            // Back runs only when the action lock grants this page's action URI, so a repeated tap
            // cannot navigate twice.
            if (MobileCore.Core.ActionLockCoordinator.CanActionExecute(BuildActionUri()))
            {
                Back(SelectedViewModel.Branch);
            }
        }
    }
}
