/*
 * Builds a list of tasks drawn from the user's customers and prospects, filtered by task state
 * (all, open or completed) and by search text matched against customer name or code. _LoadTasks
 * rebuilds the list from data access only when customers are loaded and the stored customer
 * refresh time differs from the one last used; page appearing, a successful refresh message and a
 * forced refresh all call it. Initialize must run first, since the filtering methods index the
 * clause array it builds. After finalization, each item is flagged if it starts a new due-date
 * group.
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
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.ServiceProxies.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public class MyTasksPageViewModel : BaseRefreshListPageHelperViewModel<ITaskViewModel, CustomersRefreshedMessage, ViewModelHelper>
    {
        public MyTasksPageViewModel()
        {
        }

        private TimsRelayCommand mRightNavBarIconCommand;
        private bool mIsTaskFilterTextVisible;
        /// <summary>
        /// Refresh time of the data the list was last built from; resetting it to default lets
        /// _LoadTasks rebuild on its next call.
        /// </summary>
        private DateTime mSavedCustomerRefreshTime;

        /// <summary>
        /// Indexed by mFilterType; entries 0, 1 and 2 follow the same order as the action sheet
        /// prompts, so the selected prompt index can be stored directly.
        /// </summary>
        private Func<ITaskViewModel, bool>[] mFilterClauses;
        private const int ALL_FILTER = 0;
        private const int COMPLETE_FILTER = 2;
        private int mFilterType;
        private const int OPEN_FILTER = 1;

        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new LazyDependency<ICustomerDataAccess>();
        private readonly LazyDependency<ISalespersonDataAccess> mSalespersonDataAccess = new LazyDependency<ISalespersonDataAccess>();

        public bool IsTaskFilterTextVisible
        {
            get => mIsTaskFilterTextVisible;
            set => Set(ref mIsTaskFilterTextVisible, value);
        }

        public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing, ViewModelHelper.LocalSettings.LastCustomerRefreshTime);

        public override string ResultCountText
        {
            get
            {
                // Reading the count also raises a change for TaskFilterText and hides the filter
                // label when the base text is "No results", keeping both in step with each list
                // update.
                RaisePropertyChanged(() => TaskFilterText);
                string resultCountText = base.ResultCountText;
                IsTaskFilterTextVisible = resultCountText != "No results";
                
                return resultCountText;
            }
        }

        public override string SearchBarPlaceholderText => "Filter tasks";

        public string TaskFilterText => $"Filter: {_FilterToText()}";

        public TimsRelayCommand RightNavBarIconCommand => mRightNavBarIconCommand ?? (mRightNavBarIconCommand = new TimsRelayCommand(
            () =>
            {
                // Acts only while the filter label is visible, so the filter cannot be changed on
                // an empty list; the action lock blocks repeated taps until the delayed unlock.
                if (IsTaskFilterTextVisible && ActionLockCoordinator.CanActionExecute(BuildActionUri(mRightNavBarIconCommand.Name)))
                {
                    DialogManager.Show(new DialogActionSheet
                    {
                        Title = "Tasks Filter",
                        Prompts = new List<string>
                        {
                            "All",
                            "Open",
                            "Completed"
                        },
                        SelectedAction = selectedAction =>
                                         {
                                             // The index of the chosen prompt becomes the filter,
                                             // e.g. tapping "Completed" gives 2, and the list is
                                             // finalized again with that clause.
                                             mFilterType = selectedAction;
                                             FinalizeListItems();
                                         }
                    });
                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mRightNavBarIconCommand.Name));
                }
            }));

        protected IAccountsManager AccountsManager => mAccountsManager.Value;
        protected ICustomerDataAccess CustomerDataAccess => mCustomerDataAccess.Value;
        protected ISalespersonDataAccess SalespersonDataAccess => mSalespersonDataAccess.Value;

        public void Initialize()
        {
            PageTitle = "My Tasks";

            _InitializeFilters();

            // The refreshing state is taken as true for as long as customers have not been loaded.
            CheckRefreshingProperty = () => !ViewModelHelper.LocalSettings.AreCustomersLoaded;

            _LoadTasks();
        }

        protected override List<ITaskViewModel> GetFilteredListItems()
        {
            // A task must pass the current state clause and have FilterText in its customer name
            // or code, ignoring case; with filter Open and text "ab", an open task for customer
            // code "AB12" is kept.
            return ListItems.Where(task => mFilterClauses[mFilterType](task) &&
                                           (task.CustomerName.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) ||
                                            task.CustomerCode.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase))).ToList();
        }

        public override void LoadRefreshedData(CustomersRefreshedMessage message)
        {
            if (message.IsAuthorizationFailure)
            {
                // On an authorization failure the base handler runs and neither the reload nor the
                // error dialog happens.
                base.HandleAuthorizationFailure(NavigateForward);

                return;
            }

            if (message.IsSuccess)
            {
                _LoadTasks();
            }
            else
            {
                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Message = message.Message,
                    Title = "Customer Refresh Failure"
                });
            }
        }

        public override void OnPageAppearing()
        {
            base.OnPageAppearing();
            _LoadTasks();
        }

        protected override void ItemSelectedAction()
        {
            if (!IsRefreshing && ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                // Open tasks go to the edit page and all other states to the inquiry page; the
                // selection is cleared afterwards.
                NavigateForward(SelectedViewModel.Task.TaskStateType == TaskStateTypes.Open
                                    ? DestinationMappings.TaskEditPage
                                    : DestinationMappings.TaskInquiryPage,
                                SelectedViewModel.Task);
                SelectedViewModel.IsSelected = false;
                SelectedViewModel = null;
            }
        }

        public override void Refresh(object data)
        {
            base.Refresh(data);

            if (data is ForceRefreshData)
            {
                // Clearing the saved time makes the time check in _LoadTasks differ unless the
                // stored refresh time is also default.
                mSavedCustomerRefreshTime = default(DateTime);
                _LoadTasks();
            }
        }

        public override async Task RefreshData()
        {
            await AccountsManager.DownloadCustomersForApplicationSalespersons().ConfigureAwait(false);
        }

        protected override void PostFinalizationProcessing()
        {
            // Marks the first item of each run of equal DueDate text, compared ignoring case, so
            // grouping depends on equal dates being adjacent; dates A, A, B give true, false,
            // true. An empty DueDate leaves lastEntryText empty, so the next item always starts a
            // group.
            string lastEntryText = string.Empty;
            foreach (ITaskViewModel model in FinalizedListItems)
            {
                model.IsFirstInGrouping = false;

                if (string.IsNullOrEmpty(lastEntryText) || !string.Equals(lastEntryText, model.DueDate, StringComparison.CurrentCultureIgnoreCase))
                {
                    lastEntryText = model.DueDate;
                    model.IsFirstInGrouping = true;
                }
            }

            base.PostFinalizationProcessing();
        }

        protected override void SortFinalizedListItems()
        {
            // With no search text, the finalized items are replaced by the state-filtered list
            // before the base sort; with search text they are left as they are.
            if (string.IsNullOrEmpty(FilterText))
            {
                FinalizedListItems = ListItems.Where(task => mFilterClauses[mFilterType](task)).ToList();
            }

            base.SortFinalizedListItems();
        }

        private string _FilterToText()
        {
            string text = string.Empty;

            // A value outside 0 to 2 leaves the text empty, giving "Filter: ".
            switch (mFilterType)
            {
                case ALL_FILTER:
                    text = "All";
                    break;
                case OPEN_FILTER:
                    text = "Open";
                    break;
                case COMPLETE_FILTER:
                    text = "Completed";
                    break;
            }

            return text;
        }

        private void _InitializeFilters()
        {
            mFilterType = OPEN_FILTER;
            mFilterClauses = new Func<ITaskViewModel, bool>[]
            {
                model => true,
                model => model.Task.TaskStateType == TaskStateTypes.Open,
                model => model.Task.TaskStateType == TaskStateTypes.Complete
            };
        }

        private void _LoadTasks()
        {
            // Rebuilds only when customers are loaded and their refresh time has changed since the
            // last build, so repeated page appearances reuse the existing list.
            if (ViewModelHelper.LocalSettings.AreCustomersLoaded && mSavedCustomerRefreshTime != ViewModelHelper.LocalSettings.LastCustomerRefreshTime)
            {
                List<Customer> customers = CustomerDataAccess.SelectMyCustomers();
                // Prospects are appended to customers, so their tasks are listed too.
                customers.AddRange(CustomerDataAccess.SelectMyProspects());

                ListItems.Clear();

                // Customers whose Tasks is null or empty add nothing; every other customer adds
                // one view model per task.
                foreach (var cust in customers.Where(cust => cust.Tasks != null && cust.Tasks.Any()))
                {
                    foreach (var note in cust.Tasks)
                    {
                        ListItems.Add(new TaskViewModel(note, cust));
                    }
                }

                // The search text is cleared after each rebuild, and the refresh time is recorded
                // so the next call skips loading until another refresh.
                ClearFilterText();
                mSavedCustomerRefreshTime = ViewModelHelper.LocalSettings.LastCustomerRefreshTime;
            }
        }
    }
}
