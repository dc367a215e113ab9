/*
 * Shows every stored task template as a filterable list and, on a pick, opens the task edit page
 * with that template. Initialize must run before the list is used. It loads all templates through
 * the lazily resolved data access, wraps each in a TaskTemplateViewModel and calls
 * FinalizeListItems. After that, the base list uses GetFilteredListItems for the filter text and
 * ItemSelectedAction for a tap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Lists the downloaded task templates; picking one opens a new task built from it in place of
    /// this page, so saving the task returns to the task list.
    /// </summary>
    public class TaskTemplatePageViewModel : BaseListPageViewModel<TaskTemplateViewModel>
    {
        private readonly LazyDependency<ITaskTemplateDataAccess> mTaskTemplateDataAccess = new LazyDependency<ITaskTemplateDataAccess>();
        protected ITaskTemplateDataAccess TaskTemplateDataAccess => mTaskTemplateDataAccess.Value;

        public override string SearchBarPlaceholderText => "Filter task templates";

        public void Initialize()
        {
            PageTitle = "Task Templates";

            ListItems = TaskTemplateDataAccess.SelectAll().Select(template => new TaskTemplateViewModel(template)).ToList();
            FinalizeListItems();
        }

        protected override List<TaskTemplateViewModel> GetFilteredListItems()
        {
            // A template stays when the filter text appears in its title or in its body, compared
            // under current-culture rules and ignoring case.
            return ListItems.Where(template => template.Title.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                               || template.Body.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            // Navigation happens only when the action lock coordinator grants the lock keyed by
            // this page and action name.
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                NavigateForwardRemoveFromStack(DestinationMappings.TaskEditPage, SelectedViewModel.TaskTemplate);
            }
        }
    }
}
