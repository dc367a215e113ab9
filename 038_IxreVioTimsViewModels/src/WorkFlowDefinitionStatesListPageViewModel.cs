/*
 * Lists the prospects configuration's workflow states for picking one and returns the choice to
 * the previous page. When the prospects configuration or its state array is missing, the list
 * starts empty. A previously chosen state, if one is passed in, is preselected by matching
 * WorkflowStateId. Selecting a row passes its underlying WorkflowDefinitionState back through
 * Back, behind the action lock.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Linq;
namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Class containing view model logic for the workflow list page.
    /// </summary>
    public class WorkFlowDefinitionStatesListPageViewModel : BaseListPageHelperViewModel<WorkFlowDefinitionStateViewModel, ViewModelHelper>
    {
        public override string SearchBarPlaceholderText
        {
            get { return "Filter workflow states"; }
        }

        public void Initialize(WorkFlowDefinitionStateViewModel selectedWorkFlowViewModel)
        {
            PageTitle = "Workflow Definition States";
            // The prospects configuration's workflow states.
            ListItems = (StaticConfiguration.Prospects?.ProspectWorkflowStates ?? new WorkflowDefinitionState[0]).Select(state => new WorkFlowDefinitionStateViewModel(state)).ToList();

            if (selectedWorkFlowViewModel != null)
            {
                var viewModel = ListItems.Find(
                    workFlowViewModel =>
                        workFlowViewModel.WorkflowStateId == selectedWorkFlowViewModel.WorkflowStateId);
                // If the passed-in state is not in the configuration, it is appended and marked
                // selected directly. This keeps the current choice visible even after its state
                // has been removed from the configuration.
                if (viewModel == null)
                {
                    selectedWorkFlowViewModel.IsSelected = true;
                    ListItems.Add(selectedWorkFlowViewModel);
                }
                else
                {
                    SetSelectedViewModel(viewModel);
                }
            }

            FinalizeListItems();
        }

        /// <summary>
        /// StatusId is matched as its decimal text, so the filter "1" matches statuses 1, 10 and
        /// 21, as well as any description containing "1".
        /// </summary>
        protected override List<WorkFlowDefinitionStateViewModel> GetFilteredListItems()
        {
            return
                ListItems.Where(
                    viewModel =>
                        viewModel.StatusId.ToString().Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) ||
                        viewModel.StateDescription.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction)), true))
            {
                return;
            }

            Back(SelectedViewModel.WorkFlowDefinitionState);
        }
    }
}
