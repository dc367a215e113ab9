/*
 * Backs a page that either adds a task built from a task template or edits an existing task note
 * for a customer. Initialize picks the mode from its argument, copies the note into the bindable
 * Title, Body, FollowUpDate and state properties, and records the starting state for change
 * detection. Each edit re-evaluates whether Save is enabled, which needs a non-empty title and
 * body plus either add mode or a real change. Saving first checks in edit mode that the task still
 * exists in the customer's local data, then creates or updates it through the accounts manager. On
 * success it writes the returned task into the locally stored customer and navigates back with a
 * refresh request, and a tasks-refreshed message also sends the page back when the edited task has
 * vanished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class TaskEditPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        protected IAccountsManager AccountsManager => mAccountsManager.Value;
        /// <summary>
        /// Adding always asks for confirmation on back; editing asks only when a field or the state
        /// differs from what was loaded.
        /// </summary>
        protected override bool ConfirmOnBack => mInAddMode || _IsDirty();
        protected ICustomerDataAccess CustomerDataAccess => mCustomerDataAccess.Value;

        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new LazyDependency<ICustomerDataAccess>();
        public string Body
        {
            get => mBody;
            set
            {
                Set(() => Body, ref mBody, value);
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public DateTime FollowUpDate
        {
            get => mFollowUpDate;
            set
            {
                Set(() => FollowUpDate, ref mFollowUpDate, value);
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsComplete
        {
            get => mIsComplete;
            set => Set(() => IsComplete, ref mIsComplete, value);
        }

        public bool IsDismissed
        {
            get => mIsDismissed;
            set => Set(() => IsDismissed, ref mIsDismissed, value);
        }

        public bool IsKeyboardUp
        {
            get => mIsKeyboardUp;
            set => Set(ref mIsKeyboardUp, value);
        }

        /// <summary>
        /// Created on first access, which can be from a property setter during Initialize, so the
        /// command always exists before RaiseCanExecuteChanged is called on it.
        /// </summary>
        public TimsRelayCommand SaveCommand => mSaveCommand ??
                                               (mSaveCommand =
                                                   new TimsRelayCommand(async () =>
                                                   {
                                                       var actionUri = BuildActionUri(mSaveCommand.Name);
                                                       // The save runs only when the action lock
                                                       // coordinator allows this command's action URI.
                                                       if (ActionLockCoordinator.CanActionExecute(actionUri))
                                                       {
                                                           // When editing, the customer's locally stored task
                                                           // list is re-read first; if the task is gone,
                                                           // _DoesTaskStillExist shows a dialog and the page
                                                           // returns with a refresh instead of saving.
                                                           if (!mInAddMode && !_DoesTaskStillExist(CustomerDataAccess.Select(mCustomer.CustomerId).Tasks))
                                                           {
                                                               _Back(true);
                                                           }
                                                           else
                                                           {
                                                               await _Save();
                                                           }                                                           
                                                       }
                                                   }, _CanSave));

        public string SelectedState
        {
            get => mSelectedState;
            set
            {
                Set(() => SelectedState, ref mSelectedState, value);
                // State is held both as the picker string and as two flags. "Open" clears both
                // flags, so _Save makes the task open again.
                IsComplete = SelectedState == COMPLETED_STATE;
                IsDismissed = SelectedState == DISMISSED_STATE;
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public List<string> States
        {
            get => mStates;
            set => Set(() => States, ref mStates, value);
        }

        public string Title
        {
            get => mTitle;
            set
            {
                Set(() => Title, ref mTitle, value);
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public Customer GetCustomer()
        {
            return mCustomer;
        }

        public void Initialize(object data)
        {
            //states
            States = new List<string> { OPEN_STATE, COMPLETED_STATE, DISMISSED_STATE };
            SelectedState = OPEN_STATE;

            //page
            ShowBackIcon = false;
            // Add mode is the default; _LoadData(Note) switches it off and retitles the page when
            // a note is passed.
            mInAddMode = true;
            PageTitle = "Add Task";                   

            //task
            //either data is note for an edit or task template for an add
            switch (data)
            {
                case Note note:
                    _LoadData(note);
                    break;
                // Anything that is not a Note is cast to TaskTemplate, so an argument of any other
                // type makes the cast throw.
                default:
                    _LoadData((TaskTemplate)data);
                    break;
            }

            // Captured after loading so _IsDirty compares the picker against the state the page
            // opened with.
            mOriginalTaskState = SelectedState;
        }

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            Messenger.Register<TasksRefreshedMessage>(this, message =>
            {
                // Only applies when editing and the refresh succeeded; a failed refresh leaves the
                // page open.
                if (!mInAddMode && message.IsSuccess && !_DoesTaskStillExist(message.Value))
                {
                    _Back(true);
                }
            });
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            Messenger.Unregister<TasksRefreshedMessage>(this);
        }

        private void _Back(bool needRefresh)
        {
            // A ForceRefreshData object tells the previous page to reload; null returns without
            // asking for that.
            object refresh = needRefresh ? new ForceRefreshData() : null;
            Back(refresh);
        }

        private bool _CanSave()
        {
            // Example: editing a task titled "call back" and changing only the case to "Call Back"
            // leaves _IsDirty false, so Save stays disabled.
            return !string.IsNullOrEmpty(Title) && !string.IsNullOrEmpty(Body) &&
                   (mInAddMode || _IsDirty());
        }

        private bool _DoesTaskStillExist(List<Note> tasks)
        {
            var result = true;
            // A null list counts as "still exists", but an empty list makes All return true, so
            // the task is reported gone. Example: NoteIds 4 and 7 with the edited task at 9 gives
            // false and the dialog.
            if (tasks != null && tasks.All(task => task.NoteId != mTask.NoteId))
            {
                result = false;
                DialogManager.Show(new DialogMessage
                {
                    Title = "Task Edit",
                    Message = "Task no longer exists in TIMS",
                    ButtonAcceptText = "OK"
                });
            }
            return result;
        }

        private bool _IsDirty()
        {
            // All text comparisons ignore case under the current culture, so case-only edits are
            // not changes; the due date must match exactly.
            return  !string.Equals(mTask.Title, Title, StringComparison.CurrentCultureIgnoreCase) ||
                    !string.Equals(mTask.Text, Body, StringComparison.CurrentCultureIgnoreCase) ||
                    mTask.DueDate != FollowUpDate ||
                    !string.Equals(mOriginalTaskState, SelectedState, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Shared by both load paths once mTask is set; every property setter here also refreshes
        /// SaveCommand's enabled state.
        /// </summary>
        private void _LoadData()
        {
            Title = mTask.Title;
            Body = mTask.Text;
            FollowUpDate = mTask.DueDate;
            IsComplete = mTask.TaskStateType == TaskStateTypes.Complete;
            IsDismissed = mTask.TaskStateType == TaskStateTypes.Dismissed;

            //check for null customer
            mCustomer = CustomerDataAccess.Select(mTask.CustomerId);
            if (mCustomer == null)
            {
                throw new NullReferenceException("Customer null in contact edit page");
            }
        }

        private void _LoadData(TaskTemplate taskTemplate)
        {
            // A new note takes its text, title and template id from the template, is due today, is
            // created by the locally stored user and belongs to the current customer.
            mTask = new Note
            {
                Text = taskTemplate.TaskText,
                Title = taskTemplate.TaskTitle,
                Categories = new List<NoteCategory>(),
                TemplateId = taskTemplate.TaskDefinitionId,
                CreatedBy = ViewModelHelper.LocalSettings.UserName,
                CustomerId = CurrentCustomer.Instance.CustomerId,
                DueDate = DateTime.Today
            };
            _LoadData();
        }

        private void _LoadData(Note note)
        {
            mTask = note;

            // Runs before _LoadData so the picker shows Completed for a completed note; other
            // notes keep the Open value set in Initialize.
            if (mTask.TaskStateType == TaskStateTypes.Complete)
            {
                SelectedState = COMPLETED_STATE;
            }

            mInAddMode = false;
            _LoadData();

            PageTitle = "Edit Task";
        }

        /// <summary>
        /// Turns the two state flags into a TaskStateType, with Complete checked before Dismissed
        /// and Open when neither is set.
        /// </summary>
        private async Task _Save()
        {
            mTask.Title = Title;
            mTask.Text = Body;
            mTask.DueDate = FollowUpDate;
            if (IsComplete)
            {
                mTask.TaskStateType = TaskStateTypes.Complete;
            }
            else if (IsDismissed)
            {
                mTask.TaskStateType = TaskStateTypes.Dismissed;
            }
            else
            {
                mTask.TaskStateType = TaskStateTypes.Open;
            }

            var successfulSave = false;
            // Create and update follow the same pattern: a loading indicator is shown around the
            // awaited call, and authorization errors are handled by TryHandleAuthorizationFailure
            // before the result is inspected.
            if (mInAddMode)
            {
                UserDialogs.ShowLoading("Creating task...");
                var createResult = await AccountsManager.CreateTask(mTask);
                UserDialogs.HideLoading();
                if (!TryHandleAuthorizationFailure(createResult.ErrorCode, NavigateForward))
                {
                    // Success needs a successful result with at least one task; the first returned
                    // task replaces mTask so its server-side values are what get stored locally.
                    if (createResult.Success && createResult.Value != null && createResult.Value.Any())
                    {
                        successfulSave = true;
                        mTask = createResult.Value.First();
                    }
                    else
                    {
                        DialogManager.Show(new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Title = "Create Task",
                            Message = $"Creating task failed with the error: {createResult.Message}",
                            AcceptAction = () =>
                            {
                                _Back(false);
                            }
                        });
                    }
                }
            }
            else
            {
                UserDialogs.ShowLoading("Updating task...");
                var updateResult = await AccountsManager.UpdateTask(mTask);
                UserDialogs.HideLoading();
                if (!TryHandleAuthorizationFailure(updateResult.ErrorCode, NavigateForward))
                {
                    if (updateResult.Success && updateResult.Value != null && updateResult.Value.Any())
                    {
                        successfulSave = true;
                        mTask = updateResult.Value.First();
                    }
                    else
                    {
                        DialogManager.Show(new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Title = "Update Task",
                            Message = $"Updating task failed with the error: {updateResult.Message}",
                            AcceptAction = () =>
                            {
                                _Back(false);
                            }
                        });
                    }
                }
            }

            if (successfulSave)
            {
                // The local customer update runs on the main thread, after a fresh read of the
                // customer so the stored copy is modified rather than the one loaded at start.
                ThreadCoordinator.BeginInvokeOnMainThread(() =>
                {
                    mCustomer = CustomerDataAccess.Select(mCustomer.CustomerId);
                    mTask.CustomerId = mCustomer.CustomerId;
                    // When editing, the old copy with the same NoteId is removed first so the list
                    // does not end up with two entries for one task.
                    if (!mInAddMode)
                    {
                        var taskToRemove = mCustomer.Tasks.Find(task => task.NoteId == mTask.NoteId);
                        if (taskToRemove != null)
                        {
                            mCustomer.Tasks.Remove(taskToRemove);
                        }
                    }
                    else
                    {
                        // A newly created task is flagged as local to the app before being stored.
                        mTask.IsLocalToApp = true;
                    }

                    mCustomer.Tasks.Add(mTask);
                    CustomerDataAccess.Save(mCustomer);
                    // CurrentCustomer is replaced only when one is already set, keeping it in step
                    // with the saved customer.
                    if (CurrentCustomer.Instance != null)
                    {
                        CurrentCustomer.Instance = mCustomer;
                    }

                    _Back(true);
                });
            }          
        }

        private string mBody;

        private DateTime mFollowUpDate;

        private bool mIsComplete;

        private bool mIsDismissed;

        private bool mIsKeyboardUp;

        private TimsRelayCommand mSaveCommand;

        private string mSelectedState;

        private List<string> mStates;

        private string mTitle;

        /// <summary>
        /// True for a template-based add, false once a Note is loaded for editing.
        /// </summary>
        private bool mInAddMode;

        private Customer mCustomer;

        /// <summary>
        /// The note being edited or created; after a successful save it holds the task returned by
        /// the accounts manager.
        /// </summary>
        private Note mTask;

        private const string COMPLETED_STATE = "Completed";

        private const string DISMISSED_STATE = "Dismissed";

        /// <summary>
        /// Picker value at the end of Initialize, the baseline for detecting a state change.
        /// </summary>
        private string mOriginalTaskState;

        private const string OPEN_STATE = "Open";
    }
}
