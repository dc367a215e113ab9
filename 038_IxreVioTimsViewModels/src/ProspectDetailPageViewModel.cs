/*
 * Drives a prospect detail page: its commands open related pages (contacts, contracts, notes,
 * tasks, open quotes, interaction history, recording an interaction), launch the email app or
 * dialer, create or resume a quote, and open the prospect for editing. Each command except the
 * show/hide toggle first asks ActionLockCoordinator whether the action named by that command may
 * run, and only some paths release that lock again. State is shared through
 * CurrentCustomer.Instance and CurrentOrder.Instance. Initialize must run before the quote and
 * email commands, since they read CustomerViewModel. _SetRetrieveFullProspectTaskType must run
 * right before _RetrieveFullProspectTask, which switches on the field it sets.
 */
using IxreVio.MobileCore.Interfaces.Connectivity;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using GalaSoft.MvvmLight.Command;
using Plugin.Messaging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public class ProspectDetailPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        #region Fields

        /// <summary>
        /// Each dependency is resolved through its Value only when the matching protected property
        /// below is first read.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
        private readonly LazyDependency<IConnectivity> mConnectivity = new LazyDependency<IConnectivity>();
        private readonly LazyDependency<IDataSynchronizationManager> mDataSynchronizationManager = new LazyDependency<IDataSynchronizationManager>();
        private readonly LazyDependency<IOrdersManager> mOrdersManager = new LazyDependency<IOrdersManager>();
        private readonly LazyDependency<MobileCore.Interfaces.RefreshData.IRefreshDataServiceProxy> mRefreshDataServiceProxy = new LazyDependency<MobileCore.Interfaces.RefreshData.IRefreshDataServiceProxy>();

        /// <summary>
        /// Set only by Initialize and exposed read-only through AllowContactsSelection.
        /// </summary>
        private bool mAllowContactsSelection = false;

        private TimsRelayCommand mContactsCommand;
        private TimsRelayCommand mContractsCommand;
        private TimsRelayCommand mEditProspectCommand;
        private TimsRelayCommand mEmailCommand;
        private TimsRelayCommand mInteractionHistoryCommand;
        private TimsRelayCommand mNotesCommand;
        private TimsRelayCommand mOpenQuotesCommand;
        private TimsRelayCommand mPhoneCallCommand;
        private TimsRelayCommand mQuoteCommand;
        private TimsRelayCommand mRecordInteractionCommand;
        private RelayCommand mShowHideProspectDetailsCommand;
        private bool mShowProspectDetails = false;
        private TimsRelayCommand mTasksCommand;

        /// <summary>
        /// Latched to true by Refresh when ForceRefreshData arrives; nothing shown resets it, and
        /// Back reads it.
        /// </summary>
        private bool mRefreshDataOnBackNavigation = false;

        /// <summary>
        /// Shared instance state written by _SetRetrieveFullProspectTaskType and read by the edit
        /// command, _InteractionHistory and _RetrieveFullProspectTask, so the set must come just
        /// before each read.
        /// </summary>
        private RetrieveFullProspectTaskType mRetrieveFullProspectTaskType;

        #endregion //Fields

        #region Properties

        protected IAccountsManager AccountsManager => mAccountsManager.Value;
        protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;
        protected IConnectivity Connectivity => mConnectivity.Value;
        protected IDataSynchronizationManager DataSynchronizationManager => mDataSynchronizationManager.Value;
        protected IOrdersManager OrdersManager => mOrdersManager.Value;
        protected MobileCore.Interfaces.RefreshData.IRefreshDataServiceProxy RefreshDataServiceProxy => mRefreshDataServiceProxy.Value;

        public bool AllowContactsSelection => mAllowContactsSelection;

        public TimsRelayCommand ContactsCommand
        {
            // Commands are built lazily on first read. The lambda reads mContactsCommand.Name only
            // when it executes, by which time the field is assigned. The action runs only when the
            // coordinator allows the URI built from the command name.
            get { return mContactsCommand ?? (mContactsCommand = new TimsRelayCommand(() => { if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mContactsCommand.Name))) { _ProcessContacts(); } })); }
        }

        public TimsRelayCommand ContractsCommand
        {
            get { return mContractsCommand ?? (mContractsCommand = new TimsRelayCommand(async () => { if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mContractsCommand.Name))) { await _RetrieveCustomerContracts(); } })); }
        }

        public ICustomerViewModel CustomerViewModel { get; set; }

        public TimsRelayCommand EditProspectCommand
        {
            get { return mEditProspectCommand ?? (mEditProspectCommand = new TimsRelayCommand(async () => { if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mEditProspectCommand.Name))) {
                        // Starts as success so that, when no retrieval is needed, the code goes
                        // straight on to navigation.
                        Result result = new Result() { Success = true };

                        // Passing false selects the edit path, where a missing salesperson alone
                        // is enough to force a retrieval.
                        _SetRetrieveFullProspectTaskType(false);
                        if (mRetrieveFullProspectTaskType != RetrieveFullProspectTaskType.NotNeeded)
                        {
                            // The loading indicator covers only the network retrieval and is
                            // hidden before either outcome is handled.
                            UserDialogs.ShowLoading("Refreshing prospect...");
                            result = await _RetrieveFullProspectTask(false);
                            UserDialogs.HideLoading();
                        }

                        // On success the lock is not released here. On failure the dialog's accept
                        // action releases it so the command can run again.
                        if (result != null && result.Success)
                        {
                            NavigateForward(DestinationMappings.AddProspectPage, CurrentCustomer.Instance);
                        }
                        else
                        {
                            // The message comes from the failed result, for example the
                            // no-connectivity text built in _RetrieveFullProspectTask.
                            DialogManager.Show(new DialogMessage() { Title = "Refresh Failed", Message = result.Message, ButtonAcceptText = "OK", AcceptAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mEditProspectCommand.Name)) });
                        }
                    }
                })); }
        }

        public TimsRelayCommand EmailCommand
        {
            get { return mEmailCommand ?? (mEmailCommand = new TimsRelayCommand(() => { if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mEmailCommand.Name))) { _AttemptEmail(); }})); }
        }

        public TimsRelayCommand InteractionHistoryCommand
        {
            get { return mInteractionHistoryCommand ?? (mInteractionHistoryCommand = new TimsRelayCommand(async () => { if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mInteractionHistoryCommand.Name))) { await _InteractionHistory(); } })); }
        }

        public TimsRelayCommand NotesCommand
        {
            get { return mNotesCommand ?? (mNotesCommand = new TimsRelayCommand(async () => { if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mNotesCommand.Name))) { await _RetrieveNotes().ConfigureAwait(false); } })); }
        }

        public TimsRelayCommand OpenQuotesCommand
        {
            get { return mOpenQuotesCommand ?? (mOpenQuotesCommand = new TimsRelayCommand(async () => { if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mOpenQuotesCommand.Name))) { await _RetrieveOpenOrders();} })); }
        }

        public TimsRelayCommand PhoneCallCommand
        {
            get { return mPhoneCallCommand ?? (mPhoneCallCommand = new TimsRelayCommand(() => { if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mPhoneCallCommand.Name))) { _AttemptPhoneCall(); } })); }
        }

        public TimsRelayCommand QuoteCommand
        {
            get { return mQuoteCommand ?? (mQuoteCommand = new TimsRelayCommand(async () =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mQuoteCommand.Name)))
                    {
                        // Wrapped as an Action so that both the no-saved-order branch and the
                        // dialog's accept branch call _CreateQuote the same way.
                        var creatQuoteAction = new Action(_CreateQuote);
                        var savedOrder = ApplicationDataAccess.SelectPendingOrder();
                        if (savedOrder != null)
                        {
                            var orderType = savedOrder.ToSpecificType();
                            var orderTypeLower = orderType.ToLower();
                            var customerType = savedOrder.Customer.ToSpecificType().ToLower();
                            // Decides whether the saved order belongs to the prospect shown.
                            // CustomerViewModel must already be set by Initialize.
                            var sameCustomer = StringExtensions.StringsNullTrimMatchIgnoreCase(savedOrder.CustomerCode, CustomerViewModel.CustomerCode);
                            // For the same customer the text reads "this " plus the lowercased
                            // type. Otherwise it shows the type and the saved order's code, for
                            // example the type followed by "C100".
                            var customerTypeAndCode = sameCustomer ? $"this {customerType}" : $"{customerType} {savedOrder.CustomerCode}";
                            // Resuming is offered only when the saved order is in Order mode, is a
                            // quote, and belongs to this customer. A saved non-quote order for the
                            // same customer, for example, gets the start-a-new-quote prompt
                            // instead.
                            var canResumeSavedOrder = savedOrder.MobileOrderMode == MobileOrderMode.Order && savedOrder.IsQuote && sameCustomer;
                            var dialogMessage = canResumeSavedOrder
                                ? $"There is a saved {orderTypeLower} for {customerTypeAndCode}. Would you like to resume creating the saved {orderTypeLower}?"
                                : $"There is a saved {orderTypeLower} for {customerTypeAndCode}. Would you like to delete the saved {orderTypeLower} and start creating a new quote for this prospect?";

                            // Declining releases the command lock. Accepting either resumes the
                            // saved order or calls _CreateQuote, without unlocking here.
                            DialogManager.Show(new DialogQuestion()
                            {
                                IsYesNoAlert = true,
                                Title = $"Saved {orderType} Exists",
                                Message = dialogMessage,
                                DeclineAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mQuoteCommand.Name)),
                                AcceptAction = () =>
                                {
                                    if (canResumeSavedOrder)
                                    {
                                        // The saved order becomes the current order. The page
                                        // model sets KeepExistingOrder, which _CreateQuote's model
                                        // leaves unset.
                                        CurrentOrder.Instance = savedOrder;

                                        NavigateForward(DestinationMappings.OrderPage, new OrderPageModel()
                                        {
                                            IsEditMode = false,
                                            KeepExistingOrder = true
                                        });
                                    }
                                    else
                                    {
                                        // The shown code does nothing else to the saved order
                                        // here. _CreateQuote replaces CurrentOrder.Instance with a
                                        // fresh quote.
                                        creatQuoteAction();
                                    }
                                }
                            });
                        }
                        else
                        {
                            creatQuoteAction();
                        }
                    }
                })); }
        }

        public TimsRelayCommand RecordInteractionCommand
        {
            // Navigates without releasing the lock in this code.
            get { return mRecordInteractionCommand ?? (mRecordInteractionCommand = new TimsRelayCommand(() => { if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mRecordInteractionCommand.Name))) { NavigateForward(DestinationMappings.RecordCustomerInteractionPage); } })); }
        }

        public RelayCommand ShowHideProspectDetailsCommand
        {
            // Can always execute. Toggling goes through the ShowProspectDetails setter, so Set
            // raises the change notification.
            get { return mShowHideProspectDetailsCommand ?? (mShowHideProspectDetailsCommand = new RelayCommand(() => { ShowProspectDetails = !ShowProspectDetails; }, () => { return true; }, false)); }
        }

        public bool ShowProspectDetails
        {
            get { return mShowProspectDetails; }
            set { Set(() => ShowProspectDetails, ref mShowProspectDetails, value); }
        }

        public TimsRelayCommand TasksCommand
        {
            get { return mTasksCommand ?? (mTasksCommand = new TimsRelayCommand(async () => { if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mTasksCommand.Name))) { await _RetrieveTasks().ConfigureAwait(false); }})); }
        }

        #endregion //Properties

        #region Public Methods

        /// <summary>
        /// CurrentCustomer.Instance must be non-null here. The second PageTitle assignment
        /// overwrites the first with one that includes the customer code.
        /// </summary>
        public void Initialize(bool allowContactsSelection)
        {
            mAllowContactsSelection = allowContactsSelection;

            PageTitle = "Prospect Detail";
            // Wraps the current customer; the quote and email commands read CustomerViewModel
            // later.
            CustomerViewModel = new CustomerViewModel(CurrentCustomer.Instance);
            PageTitle = $"Prospect {CurrentCustomer.Instance.CustomerCode} Detail";
        }

        /// <summary>
        /// Runs the base refresh first and then latches the force-refresh flag. Other data types
        /// leave the flag as it was, so once set it stays set.
        /// </summary>
        public override void Refresh(object data)
        {
            base.Refresh(data);

            if (data is ForceRefreshData)
            {
                mRefreshDataOnBackNavigation = true;
            }
        }

        #endregion //Public Methods

        #region Helper Methods

        /// <summary>
        /// Gathers error text instead of showing it right away, so the loading indicator is hidden
        /// before any dialog opens.
        /// </summary>
        private void _AttemptEmail()
        {
            string emailError = string.Empty;

            UserDialogs.ShowLoading("Loading email app...");

            // An exception from SendEmail is reported by its full ToString text. A device that
            // cannot send email gets a fixed message.
            var emailMessenger = CrossMessaging.Current.EmailMessenger;
            if (emailMessenger.CanSendEmail)
            {
                try
                {
                    emailMessenger.SendEmail(CustomerViewModel.FormattedEmailAddress);
                }
                catch (Exception ex)
                {
                    emailError = ex.ToString();
                }
            }
            else
            {
                emailError = "Unable to send email";
            }

            UserDialogs.HideLoading();

            if (!string.IsNullOrWhiteSpace(emailError))
            {
                DialogManager.Show(new DialogMessage() { Title = "Email", Message = emailError, ButtonAcceptText = "OK" });
            }

            // The lock is released after a delay on every path, whether or not an error was shown.
            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mEmailCommand.Name));
        }

        /// <summary>
        /// Failures are silent: when the device cannot call, or MakePhoneCall throws, no message is
        /// shown. The lock is still released with a delay.
        /// </summary>
        private void _AttemptPhoneCall()
        {
            UserDialogs.ShowLoading("Loading dialer...");

            var phoneDialer = CrossMessaging.Current.PhoneDialer;
            if (phoneDialer.CanMakePhoneCall)
            {
                try
                {
                    phoneDialer.MakePhoneCall(CurrentCustomer.Instance.PhoneNumber);
                }
                catch (Exception)
                { }
            }

            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mPhoneCallCommand.Name));

            UserDialogs.HideLoading();
        }

        /// <summary>
        /// Builds a new quote for the current customer, lets OrdersManager fill its header from
        /// that customer, and makes it the current order, replacing any earlier
        /// CurrentOrder.Instance.
        /// </summary>
        private void _CreateQuote()
        {
            var order = new Order()
            {
                Customer = CurrentCustomer.Instance,
                IsQuote = true
            };

            OrdersManager.OrderHeaderFill(order, CurrentCustomer.Instance);

            CurrentOrder.Instance = order;

            NavigateForward(DestinationMappings.OrderPage, new OrderPageModel()
            {
                IsEditMode = false
            });
        }

        /// <summary>
        /// There are three outcomes. No retrieval means plain navigation. Offline shows a dialog
        /// whose accept releases the lock. Otherwise the history refresh flag is set and the page
        /// opens before the await, so the retrieval finishes after navigation.
        /// </summary>
        private async Task _InteractionHistory()
        {
            // Passing true selects the history path, where the refresh requirement for interaction
            // history counts instead of the salesperson check.
            _SetRetrieveFullProspectTaskType(true);
            if (mRetrieveFullProspectTaskType == RetrieveFullProspectTaskType.NotNeeded)
            {
                NavigateForward(DestinationMappings.InteractionHistoryPage);
            }
            else if (mRetrieveFullProspectTaskType == RetrieveFullProspectTaskType.NotConnected)
            {
                DialogManager.Show(new DialogMessage() { ButtonAcceptText = "OK", Message = "Unable to connect to the network. Please connect to a wireless network and try again.", Title = "Refresh Failure", AcceptAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mInteractionHistoryCommand.Name)) });
            }
            else
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshCustomerInteractionHistory] = true;
                NavigateForward(DestinationMappings.InteractionHistoryPage);

                await _RetrieveFullProspectTask(true).ConfigureAwait(false);
            }
        }

        private void _ProcessContacts()
        {
            NavigateForward(DestinationMappings.ContactsPage);
        }

        /// <summary>
        /// The same pattern serves notes, open orders and tasks: when a refresh is required, flag
        /// it on the customer, navigate first, then fetch. Otherwise just navigate.
        /// </summary>
        private async Task _RetrieveCustomerContracts()
        {
            if (DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RetrieveCustomerContracts))
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RetrieveCustomerContracts] = true;
                NavigateForward(DestinationMappings.ContractsListPage);
                await AccountsManager.RetrieveCustomerContracts(CurrentCustomer.Instance).ConfigureAwait(false);
            }
            else
            {
                NavigateForward(DestinationMappings.ContractsListPage);
            }
        }

        /// <summary>
        /// Maps the chosen task type to a Result. NotNeeded succeeds at once, NotConnected fails
        /// with NoConnectivity, and the other types await AccountsManager.
        /// </summary>
        private async Task<Result> _RetrieveFullProspectTask(bool isForInteractionHistoryRetreival)
        {
            Result result = null;

            switch (mRetrieveFullProspectTaskType)
            {
                case RetrieveFullProspectTaskType.NotNeeded:
                    result = new Result() { Success = true };
                    break;
                case RetrieveFullProspectTaskType.NotConnected:
                    result = new Result() { ErrorCode = ErrorCode.NoConnectivity, Message = "Unable to connect to the network. Please connect to a wireless network and try again.", Success = false };
                    break;
                case RetrieveFullProspectTaskType.RetrieveFullCustomers:
                    result = await AccountsManager.RetrieveFullCustomers(new List<Guid>() { CurrentCustomer.Instance.CustomerId }).ConfigureAwait(false);
                    break;
                case RetrieveFullProspectTaskType.RetrieveFullProspects:
                   result = await AccountsManager.RetrieveFullProspects(CurrentCustomer.Instance.CustomerId).ConfigureAwait(false);
                    break;
                case RetrieveFullProspectTaskType.SearchTimsProspects:
                    result = new Result() { Success = true };

                    // In the history case the search outcome is forwarded to
                    // RefreshDataServiceProxy.LoadData. An ErrorCode of LoginFailure is marked as
                    // an authorization failure.
                    Result<List<Customer>> timsProspectSearchResult = await AccountsManager.SearchTimsProspects(CurrentCustomer.Instance.CustomerId).ConfigureAwait(false);
                    if (isForInteractionHistoryRetreival)
                    {
                        FullCustomerRefreshMessage fullCustomerRefreshMessage = new FullCustomerRefreshMessage() {
                            IsSuccess = timsProspectSearchResult.Success,
                            IsAuthorizationFailure = timsProspectSearchResult.ErrorCode == ErrorCode.LoginFailure,
                            Message = timsProspectSearchResult.Message,
                            Value = timsProspectSearchResult.Value };

                        RefreshDataServiceProxy.LoadData(fullCustomerRefreshMessage);
                    }

                    // A successful search counts as failure when HasData is false for the returned
                    // value, so the edit command then shows "Refresh Failed".
                    result.Success = timsProspectSearchResult.Success && timsProspectSearchResult.Value.HasData();
                    result.Message = timsProspectSearchResult.Message;

                    break;
            }

            return result;
        }

        private async Task _RetrieveNotes()
        {
            if (DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeNotes))
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeNotes] = true;
                NavigateForward(DestinationMappings.NotePage);
                await AccountsManager.RetrieveNotes(CurrentCustomer.Instance).ConfigureAwait(false);
            }
            else
            {
                NavigateForward(DestinationMappings.NotePage);
            }
        }

        private async Task _RetrieveOpenOrders()
        {
            // Stored so the same value decides the branch and is written into the customer's
            // refresh flags.
            bool isOpenOrdersRefreshRequired = DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeOrders);

            if (isOpenOrdersRefreshRequired)
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrders] = isOpenOrdersRefreshRequired;
                NavigateForward(DestinationMappings.OpenOrdersPage);
                // Requests page index 0 with the TiaOpenOrders page size.
                await OrdersManager.RetrieveOpenOrders(new OpenOrdersRequest(CurrentCustomer.Instance.CustomerId, 0, MobileCore.Models.Pagination.PaginatedPageSize.TiaOpenOrders)).ConfigureAwait(false);
            }
            else
            {
                NavigateForward(DestinationMappings.OpenOrdersPage);
            }
        }

        private async Task _RetrieveTasks()
        {
            if (DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeTasks))
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeTasks] = true;
                NavigateForward(DestinationMappings.TaskPage);
                await AccountsManager.RetrieveTasks(CurrentCustomer.Instance).ConfigureAwait(false);
            }
            else
            {
                NavigateForward(DestinationMappings.TaskPage);
            }
        }

        /// <summary>
        /// For example, editing while online, with a lookup already done, no salesperson and a
        /// prospect that is not the user's own gives RetrieveFullProspects. On the history path
        /// with a required refresh and a salesperson set, it gives SearchTimsProspects.
        /// </summary>
        private void _SetRetrieveFullProspectTaskType(bool isForInteractionHistoryRetreival)
        {
            // Starting at NotConnected means every offline call ends with that value.
            mRetrieveFullProspectTaskType = RetrieveFullProspectTaskType.NotConnected;
            if (Connectivity.IsConnected)
            {
                mRetrieveFullProspectTaskType = RetrieveFullProspectTaskType.NotNeeded;
                var hasSalesperson = CurrentCustomer.Instance.Salesperson != null;
                var isDataUnknown = !CurrentCustomer.Instance.HasProspectLookupOccurred;
                var isForEdit   = !isForInteractionHistoryRetreival && !hasSalesperson;
                // Only the history path asks DataSynchronizationManager. On the edit path this is
                // false without that call.
                var isForHistory =  isForInteractionHistoryRetreival && DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshCustomerInteractionHistory);

                if (isDataUnknown || isForEdit || isForHistory)
                {
                    // Prospects owned by the user, or with a salesperson, are searched; all others
                    // get a full prospect retrieval.
                    if (CurrentCustomer.Instance.IsMyCustomer || hasSalesperson)
                    {
                        mRetrieveFullProspectTaskType = RetrieveFullProspectTaskType.SearchTimsProspects;
                    }
                    else
                    {
                        mRetrieveFullProspectTaskType = RetrieveFullProspectTaskType.RetrieveFullProspects;
                    }
                }
            }
        }

        #endregion //Helper Methods

        #region Base Method Overrides

        /// <summary>
        /// Once the flag is latched, any data passed in is replaced by a new ForceRefreshData, so
        /// the previous page is also told to refresh.
        /// </summary>
        protected override void Back(object data = null)
        {
            if (mRefreshDataOnBackNavigation)
            {
                base.Back(new ForceRefreshData());
            }
            else
            {
                base.Back(data);
            }
        }

        #endregion //Base Method Overrides

        #region RetrieveFullProspectTaskType

        /// <summary>
        /// The retrieval path picked for the current prospect. _RetrieveFullProspectTask turns each
        /// value into its Result.
        /// </summary>
        private enum RetrieveFullProspectTaskType
        {
            NotNeeded,
            RetrieveFullCustomers,
            RetrieveFullProspects,
            SearchTimsProspects,
            NotConnected
        }

        #endregion //RetrieveFullProspectTaskType
    }
}
