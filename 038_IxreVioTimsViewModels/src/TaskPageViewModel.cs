/*
 * Shows the current customer's tasks as a filterable list. Items come from a refreshed message's
 * Value, or else from the customer's stored tasks, and each is wrapped in a TaskViewModel. The
 * shown list passes two filters: a state clause picked by mFilterType, and, in
 * GetFilteredListItems, the filter text matched against title or body. Pull to refresh sets the
 * customer's shared tasks refresh flag and asks the accounts manager to download the tasks; the
 * result comes back through LoadRefreshedData. Tapping a task opens the edit page for an open task
 * and the inquiry page for any other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// The current customer's tasks, filtered by state (all, open, completed); a task opens for
    /// editing while open, read-only otherwise, and the add button starts from a task template.
    /// </summary>
    public class TaskPageViewModel : BaseRefreshListPageViewModel<ITaskViewModel, TasksRefreshedMessage>
    {
        #region Fields

        /// <summary>
        /// Indexed by the selected prompt of the filter sheet: All, Open, Completed.
        /// </summary>
        private static readonly string[] mFilterNames = { "All", "Open", "Completed" };
        /// <summary>
        /// Each clause sits at the same index as its name in mFilterNames, so mFilterType picks
        /// both; index 0 keeps every task.
        /// </summary>
        private static readonly Func<ITaskViewModel, bool>[] mFilterClauses =
        {
            task => true,
            task => task.Task.TaskStateType == TaskStateTypes.Open,
            task => task.Task.TaskStateType == TaskStateTypes.Complete
        };

        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();

        private TimsRelayCommand mAddTaskCommand;
        /// <summary>
        /// Starts at 1, so the page first shows open tasks and TaskFilterText reads "Filter: Open".
        /// </summary>
        private int mFilterType = 1;

        #endregion

        #region Properties

        /// <summary>
        /// Built on first read; the lambda reads mAddTaskCommand.Name only when it runs, after the
        /// field is assigned.
        /// </summary>
        public TimsRelayCommand AddTaskCommand => mAddTaskCommand ?? (mAddTaskCommand = new TimsRelayCommand(() =>
        {
            // Navigates only when the action lock coordinator lets this command's action uri run.
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mAddTaskCommand.Name)))
            {
                NavigateForward(DestinationMappings.TaskTemplatePage);
            }
        }));

        /// <summary>
        /// The filter label shows only when there is a result to filter.
        /// </summary>
        public bool IsTaskFilterTextVisible => GetListItemsCount() > 0;

        public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing, CurrentCustomer.Instance.LastRefreshDates[RefreshType.RefreshTypeTasks]);

        public override string SearchBarPlaceholderText => "Filter tasks";

        public string TaskFilterText => $"Filter: {mFilterNames[mFilterType]}";

        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        #endregion

        #region Functions

        public void Initialize()
        {
            PageTitle = "Tasks";

            ExecuteTapToRefresh = true;
            // Reads the same flag that RefreshData sets, which tells the base whether a tasks
            // download is under way.
            CheckRefreshingProperty = () => CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeTasks];

            // A new message carries no Value, so the first fill comes from the current customer.
            _LoadRefreshedData(new TasksRefreshedMessage());
        }

        /// <summary>
        /// Opens the state filter sheet; the chosen prompt's index is the filter.
        /// </summary>
        public override async Task ExecuteRightNavBarIcon()
        {
            DialogManager.Show(new DialogActionSheet
            {
                Title = "Tasks Filter",
                Prompts = mFilterNames.ToList(),
                SelectedAction = selectedAction =>
                {
                    // The chosen prompt's index serves both arrays; for example, choosing
                    // "Completed" gives 2.
                    mFilterType = selectedAction;
                    // Rebuilds the shown list with the new state clause before the label change is
                    // raised.
                    FinalizeListItems();
                    RaisePropertyChanged(() => TaskFilterText);
                }
            });
        }

        public override void LoadRefreshedData(TasksRefreshedMessage message)
        {
            if (message.IsAuthorizationFailure)
            {
                HandleAuthorizationFailure(NavigateForward);
                return;
            }

            if (message.IsSuccess)
            {
                _LoadRefreshedData(message);
            }
            else
            {
                DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = message.Message, Title = "Tasks Refresh Failure" });
            }

            RaiseRefreshProperties();
        }

        /// <summary>
        /// A saved task comes back with ForceRefreshData; the edit page has already stored it on the
        /// current customer.
        /// </summary>
        public override void Refresh(object data)
        {
            base.Refresh(data);

            if (data is ForceRefreshData)
            {
                // A new message has no Value, so the list is rebuilt from
                // CurrentCustomer.Instance.Tasks.
                _LoadRefreshedData(new TasksRefreshedMessage());
                RaiseRefreshProperties();
            }
        }

        public override async Task RefreshData()
        {
            if (!CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeTasks])
            {
                // Set before the await, so a second refresh while this one runs starts no
                // download.
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeTasks] = true;
                await AccountsManager.RetrieveTasks(CurrentCustomer.Instance).ConfigureAwait(false);
            }
        }

        private void _LoadRefreshedData(TasksRefreshedMessage refreshedMessage)
        {
            // Fallback order is the message's tasks, then the customer's stored tasks, then an
            // empty list, so Select never gets null.
            var tasks = refreshedMessage.Value ?? CurrentCustomer.Instance.Tasks ?? new List<Note>();

            ListItems = tasks.Select(task => (ITaskViewModel)new TaskViewModel(task)).ToList();

            FinalizeListItems();
            // The label's visibility depends on the item count, so it is raised after the list is
            // finalized.
            RaisePropertyChanged(() => IsTaskFilterTextVisible);
        }

        #endregion

        #region Overrides

        protected override List<ITaskViewModel> GetFilteredListItems()
        {
            // A task must pass the state clause and contain the filter text in its title or body,
            // ignoring case under the current culture.
            return ListItems.Where(task => mFilterClauses[mFilterType](task)
                                           && (task.Title.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                               || task.Body.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase))).ToList();
        }

        /// <summary>
        /// The state filter applies with or without filter text.
        /// </summary>
        protected override List<ITaskViewModel> GetListItems() => ListItems.Where(mFilterClauses[mFilterType]).ToList();

        protected override void ItemSelectedAction()
        {
            // While a refresh runs, a tap opens nothing, but the selection is still cleared below.
            if (!IsRefreshing && ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                NavigateForward(SelectedViewModel.Task.TaskStateType == TaskStateTypes.Open
                                    ? DestinationMappings.TaskEditPage
                                    : DestinationMappings.TaskInquiryPage,
                                SelectedViewModel.Task);
            }

            // The selection is cleared whether or not navigation ran.
            SelectedViewModel.IsSelected = false;
            SelectedViewModel = null;
        }

        #endregion
    }
}
