/*
 * Backs a customer detail page. It holds the current customer's summary and exposes commands that
 * open related pages or start a delivery, order or quote. Each gated command first asks
 * ActionLockCoordinator whether its action URI may run, and the decline, email and phone paths
 * hand that same URI back to be unlocked. Eight of the page-opening helpers follow one pattern:
 * ask DataSynchronizationManager whether a refresh type is stale, record that on
 * CurrentCustomer.Instance.RefreshTypes, navigate, then await the fetch. Initialize must run
 * before any command, because the commands read CustomerViewModel and mCustomerId, which it sets.
 */
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Pagination;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    public class CustomerDetailPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        /// <summary>
        /// Managers and data access are wrapped in LazyDependency and reached only through the
        /// protected properties further down. Each one is obtained through Value only when a
        /// command path first uses it.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
        private readonly LazyDependency<IDataSynchronizationManager> mDataSynchronizationManager = new LazyDependency<IDataSynchronizationManager>();
        private readonly LazyDependency<IOrdersManager> mOrdersManager = new LazyDependency<IOrdersManager>();

        //Private Fields

        private bool mAllowContactsSelection;
        /// <summary>
        /// Backing fields for the commands. Each getter below creates its command on first read
        /// with ?? and returns that same instance afterwards.
        /// </summary>
        private TimsRelayCommand mArDocumentCommand;
        private TimsRelayCommand mContactsCommand;
        private TimsRelayCommand mContractsCommand;
        private TimsRelayCommand mCylinderBalancesCommand;
        private TimsRelayCommand mDeliveryCommand;
        private TimsRelayCommand mEisCommand;
        private TimsRelayCommand mEmailCommand;
        private TimsRelayCommand mInteractionHistoryCommand;
        private TimsRelayCommand mInventoryCommand;
        private TimsRelayCommand mNotesCommand;
        private TimsRelayCommand mOpenOrdersCommand;
        private TimsRelayCommand mOrderCommand;
        private TimsRelayCommand mOrderHistoryCommand;
        private TimsRelayCommand mPhoneCallCommand;
        private TimsRelayCommand mQuoteCommand;
        private TimsRelayCommand mRecordInteractionCommand;
        /// <summary>
        /// Toggled by ShowHideCustomerDetailsCommand and written through Set in the property, so
        /// bindings are told of the change.
        /// </summary>
        private bool mShowCustomerDetails;
        private TimsRelayCommand mShowHideCustomerDetailsCommand;
        private TimsRelayCommand mTasksCommand;
        /// <summary>
        /// Snapshot of the customer id taken in Initialize and used to build requests. _CreateOrder
        /// instead reads CurrentCustomer.Instance.CustomerId directly, so the two ids can differ if
        /// the current customer is replaced after Initialize.
        /// </summary>
        private Guid mCustomerId;

        //Public Properties

        public bool AllowContactsSelection
        {
            // Written only by Initialize. There is no setter and no change notification, so
            // bindings see only the value present when they first read it.
            get { return mAllowContactsSelection; }
        }

        public TimsRelayCommand ArDocumentCommand
        {
            get
            {
                // The lambda reads mArDocumentCommand.Name only when the command runs, which is
                // after the ?? assignment has stored it, so the field is set by then. Every
                // command in this class passes the same name string, so BuildActionUri gets the
                // same argument for each of them.
                return mArDocumentCommand ?? (mArDocumentCommand = new TimsRelayCommand(async () =>
                {
                    // When CanActionExecute refuses the URI, the command does nothing at all.
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mArDocumentCommand.Name)))
                    {
                        await _GetArDocuments().ConfigureAwait(false);
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand ContactsCommand
        {
            get
            {
                // Contacts opens as soon as the lock check passes. mAllowContactsSelection is not
                // consulted on this path.
                return mContactsCommand ?? (mContactsCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mContactsCommand.Name)))
                    {
                        _ProcessContacts();
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand ContractsCommand
        {
            get
            {
                return mContractsCommand ?? (mContractsCommand = new TimsRelayCommand(async () =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mContractsCommand.Name)))
                    {
                        await _RetrieveCustomerContracts().ConfigureAwait(false);
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        /// <summary>
        /// Assigned in Initialize from CurrentCustomer.Instance. The order, delivery and quote
        /// commands compare its CustomerCode with the saved order's code, and email reads its
        /// FormattedEmailAddress, so it must be set before those run.
        /// </summary>
        public ICustomerViewModel CustomerViewModel { get; set; }

        public TimsRelayCommand CylinderBalancesCommand
        {
            get
            {
                return mCylinderBalancesCommand ?? (mCylinderBalancesCommand = new TimsRelayCommand(async () =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mCylinderBalancesCommand.Name)))
                    {
                        // The helper decides between cached and freshly fetched cylinder data. The
                        // command only applies the lock check first.
                        await _RetrieveCustomerCylindersummaries().ConfigureAwait(false);
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand DeliveryCommand
        {
            get
            {
                // Delivery flow. When a pending order is saved, the user is asked whether to
                // resume it or replace it. Otherwise the continuation-warning check runs, and then
                // a new delivery is created.
                return mDeliveryCommand ?? (mDeliveryCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mDeliveryCommand.Name)))
                    {
                        var savedOrder = ApplicationDataAccess.SelectPendingOrder();
                        if (savedOrder != null)
                        {
                            // orderType is used as written in the dialog title and lowercased
                            // inside the message text.
                            var orderType = savedOrder.ToSpecificType();
                            var orderTypeLower = orderType.ToLower();
                            var customerType = savedOrder.Customer.ToSpecificType().ToLower();
                            // isSameCustomer decides both the wording of the message and whether
                            // resuming the saved order is offered.
                            var isSameCustomer = savedOrder.CustomerCode.StringsNullTrimMatchIgnoreCase(CustomerViewModel.CustomerCode);
                            // Example: for the same customer the text is "this " followed by the
                            // lowercased customer type. For another customer with code C100, it is
                            // the lowercased type followed by C100.
                            var customersText = isSameCustomer ? $"this {customerType}" : $"{customerType} {savedOrder.CustomerCode}";
                            // Resuming is offered only for a saved delivery of this same customer.
                            // A saved order, a saved quote, or any saved order for another
                            // customer leads to the replace question instead.
                            var canResumeSavedOrder = savedOrder.MobileOrderMode == MobileOrderMode.Delivery && isSameCustomer;
                            var message = canResumeSavedOrder
                                              ? $"There is a saved {orderTypeLower} for {customersText}. Would you like to resume creating the saved {orderTypeLower}?"
                                              : $"There is a saved {orderTypeLower} for {customersText}. Would you like to delete the saved {orderTypeLower} and start creating a new delivery for this customer?";

                            // Delivery asks with IsYesNoAlert. The order and quote commands set
                            // YES and NO button texts explicitly instead.
                            DialogManager.Show(new DialogQuestion
                            {
                                IsYesNoAlert = true,
                                Title = $"Saved {orderType} Exists",
                                Message = message,
                                DeclineAction = () => { ActionLockCoordinator.UnlockAction(BuildActionUri(mDeliveryCommand.Name)); },
                                AcceptAction = async () =>
                                {
                                    // canResumeSavedOrder was captured when the dialog was built,
                                    // so accepting acts on the decision made at that moment.
                                    if (canResumeSavedOrder)
                                    {
                                        // The saved order becomes the current order. The page
                                        // model differs from the one built in _CreateOrder only by
                                        // KeepExistingOrder being true.
                                        CurrentOrder.Instance = savedOrder;
                                        NavigateForward(DestinationMappings.OrderPage, new OrderPageModel { IsEditMode = false, KeepExistingOrder = true });
                                    }
                                    else
                                    {
                                        // Replacing calls _CreateOrder(true), which overwrites
                                        // CurrentOrder.Instance with a new delivery for the
                                        // current customer.
                                        await _CreateOrder(true).ConfigureAwait(false);
                                    }
                                }
                            });
                        }
                        else if (!AccountsManager.ContinuationWarningDisplayed(CurrentCustomer.Instance, async () => { await _CreateOrder(true).ConfigureAwait(false); },
                                                                               () => { ActionLockCoordinator.UnlockAction(BuildActionUri(mDeliveryCommand.Name)); }))
                        {
                            // Reached only when ContinuationWarningDisplayed returns false.
                            // Otherwise creation is left to the first callback passed to it, and
                            // its second callback unlocks the delivery action.
                            _CreateOrder(true);
                        }
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand EisCommand
        {
            get
            {
                return mEisCommand ?? (mEisCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mEisCommand.Name)))
                    {
                        // EIS navigation takes no data and performs no refresh check.
                        NavigateForward(DestinationMappings.EisListPage);
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand EmailCommand
        {
            get
            {
                return mEmailCommand ?? (mEmailCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mEmailCommand.Name)))
                    {
                        _AttemptEmail();
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand InteractionHistoryCommand
        {
            get
            {
                return mInteractionHistoryCommand ?? (mInteractionHistoryCommand = new TimsRelayCommand(async () =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mInteractionHistoryCommand.Name)))
                    {
                        // Unlike the other awaits in this class, this one has no
                        // ConfigureAwait(false), so it resumes on the captured context.
                        await _InteractionHistory();
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand InventoryCommand
        {
            get
            {
                return mInventoryCommand ?? (mInventoryCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mInventoryCommand.Name)))
                    {
                        // Inventory passes true as the navigation data and performs no refresh
                        // check.
                        NavigateForward(DestinationMappings.CustomerInventoryPage, true);
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand NotesCommand
        {
            get
            {
                return mNotesCommand ?? (mNotesCommand = new TimsRelayCommand(async () =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mNotesCommand.Name)))
                    {
                        // The helper opens the notes page and fetches notes only when they are
                        // stale.
                        await _RetrieveNotes().ConfigureAwait(false);
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand OpenOrdersCommand
        {
            get
            {
                return mOpenOrdersCommand ?? (mOpenOrdersCommand = new TimsRelayCommand(async () =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mOpenOrdersCommand.Name)))
                    {
                        // The helper may refresh open orders, auto-pays, or both before the page
                        // shows them.
                        await _RetrieveOpenOrders().ConfigureAwait(false);
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand OrderCommand
        {
            get
            {
                return mOrderCommand ?? (mOrderCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mOrderCommand.Name)))
                    {
                        // Same saved-order flow as DeliveryCommand. Only the resume condition, the
                        // button texts and the final wording differ.
                        var savedOrder = ApplicationDataAccess.SelectPendingOrder();
                        if (savedOrder != null)
                        {
                            var orderType = savedOrder.ToSpecificType();
                            var orderTypeLower = orderType.ToLower();
                            var customerType = savedOrder.Customer.ToSpecificType().ToLower();
                            var isSameCustomer = savedOrder.CustomerCode.StringsNullTrimMatchIgnoreCase(CustomerViewModel.CustomerCode);
                            var customersText = isSameCustomer ? $"this {customerType}" : $"{customerType} {savedOrder.CustomerCode}";
                            // Example: a saved quote for this customer has IsQuote true, so
                            // canResumeSavedOrder is false. Accepting the dialog then starts a new
                            // order through _CreateOrder(false).
                            var canResumeSavedOrder = savedOrder.MobileOrderMode == MobileOrderMode.Order && !savedOrder.IsQuote && isSameCustomer;
                            var message = canResumeSavedOrder
                                              ? $"There is a saved {orderTypeLower} for {customersText}. Would you like to resume creating the saved {orderTypeLower}?"
                                              : $"There is a saved {orderTypeLower} for {customersText}. Would you like to delete the saved {orderTypeLower} and start creating a new order for this customer?";

                            DialogManager.Show(new DialogQuestion
                            {
                                ButtonAcceptText = "YES",
                                ButtonDeclineText = "NO",
                                Title = $"Saved {orderType} Exists",
                                Message = message,
                                DeclineAction = () => { ActionLockCoordinator.UnlockAction(BuildActionUri(mOrderCommand.Name)); },
                                AcceptAction = async () =>
                                {
                                    if (canResumeSavedOrder)
                                    {
                                        CurrentOrder.Instance = savedOrder;
                                        NavigateForward(DestinationMappings.OrderPage, new OrderPageModel { IsEditMode = false, KeepExistingOrder = true });
                                    }
                                    else
                                    {
                                        // The non-delivery call leaves MobileOrderMode at the
                                        // Order type's default.
                                        await _CreateOrder(false).ConfigureAwait(false);
                                    }
                                }
                            });
                        }
                        else if (!AccountsManager.ContinuationWarningDisplayed(CurrentCustomer.Instance, async () => { await _CreateOrder(false).ConfigureAwait(false); },
                                                                               () => { ActionLockCoordinator.UnlockAction(BuildActionUri(mOrderCommand.Name)); }))
                        {
                            // As in the delivery path, a direct call happens only when no
                            // continuation warning was reported.
                            _CreateOrder(false);
                        }
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand OrderHistoryCommand
        {
            get
            {
                return mOrderHistoryCommand ?? (mOrderHistoryCommand = new TimsRelayCommand(async () =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mOrderHistoryCommand.Name)))
                    {
                        // The helper opens order history and fetches it only when it is stale.
                        await _RetrieveOrderHistory().ConfigureAwait(false);
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand PhoneCallCommand
        {
            get
            {
                return mPhoneCallCommand ?? (mPhoneCallCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mPhoneCallCommand.Name)))
                    {
                        // The helper unlocks the action itself, because no navigation follows a
                        // phone call.
                        _AttemptPhoneCall();
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand QuoteCommand
        {
            get
            {
                return mQuoteCommand ?? (mQuoteCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mQuoteCommand.Name)))
                    {
                        // Quote flow. It mirrors OrderCommand but creates the new document with
                        // _CreateQuote.
                        var savedOrder = ApplicationDataAccess.SelectPendingOrder();
                        if (savedOrder != null)
                        {
                            var orderType = savedOrder.ToSpecificType();
                            var orderTypeLower = orderType.ToLower();
                            var customerType = savedOrder.Customer.ToSpecificType().ToLower();
                            var isSameCustomer = savedOrder.CustomerCode.StringsNullTrimMatchIgnoreCase(CustomerViewModel.CustomerCode);
                            var customersText = isSameCustomer ? $"this {customerType}" : $"{customerType} {savedOrder.CustomerCode}";
                            // A saved order is resumed here only when it is in Order mode with
                            // IsQuote set. A saved delivery or a plain order triggers the replace
                            // question.
                            var canResumeSavedOrder = savedOrder.MobileOrderMode == MobileOrderMode.Order && savedOrder.IsQuote && isSameCustomer;
                            var message = canResumeSavedOrder
                                              ? $"There is a saved {orderTypeLower} for {customersText}. Would you like to resume creating the saved {orderTypeLower}?"
                                              : $"There is a saved {orderTypeLower} for {customersText}. Would you like to delete the saved {orderTypeLower} and start creating a new quote for this customer?";

                            DialogManager.Show(new DialogQuestion
                            {
                                ButtonAcceptText = "YES",
                                ButtonDeclineText = "NO",
                                Title = $"Saved {orderType} Exists",
                                Message = message,
                                DeclineAction = () => { ActionLockCoordinator.UnlockAction(BuildActionUri(mQuoteCommand.Name)); },
                                AcceptAction = async () =>
                                {
                                    if (canResumeSavedOrder)
                                    {
                                        CurrentOrder.Instance = savedOrder;
                                        NavigateForward(DestinationMappings.OrderPage, new OrderPageModel { IsEditMode = false, KeepExistingOrder = true });
                                    }
                                    else
                                    {
                                        // Accepting the replace question builds a new quote, which
                                        // overwrites CurrentOrder.Instance.
                                        await _CreateQuote().ConfigureAwait(false);
                                    }
                                }
                            });
                        }
                        else if (!AccountsManager.ContinuationWarningDisplayed(CurrentCustomer.Instance, async () => { await _CreateQuote().ConfigureAwait(false); },
                                                                               () => { ActionLockCoordinator.UnlockAction(BuildActionUri(mQuoteCommand.Name)); }))
                        {
                            // A direct call happens only when no continuation warning was
                            // reported. Otherwise creation runs through the callback.
                            _CreateQuote();
                        }
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand RecordInteractionCommand
        {
            get
            {
                return mRecordInteractionCommand ?? (mRecordInteractionCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mRecordInteractionCommand.Name)))
                    {
                        // Recording an interaction opens its page with no data and no refresh
                        // check.
                        NavigateForward(DestinationMappings.RecordCustomerInteractionPage);
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public bool ShowAccountActions
        {
            // Both visibility flags are computed from CurrentCustomer.Instance on every read and
            // are false for warehouse customers. No change notification is raised here when the
            // customer changes.
            get { return !CurrentCustomer.Instance.IsWarehouseCustomer(); }
        }

        public bool ShowAccountInquiry
        {
            get { return !CurrentCustomer.Instance.IsWarehouseCustomer(); }
        }

        public bool ShowCustomerDetails
        {
            get { return mShowCustomerDetails; }
            // The final false argument is passed to Set unchanged.
            set { Set(nameof(ShowCustomerDetails), ref mShowCustomerDetails, value, false); }
        }

        public TimsRelayCommand ShowHideCustomerDetailsCommand
        {
            get
            {
                return mShowHideCustomerDetailsCommand ?? (mShowHideCustomerDetailsCommand = new TimsRelayCommand(() =>
                {
                    // This toggle is the only command not gated by ActionLockCoordinator, so
                    // repeated taps each flip the value.
                    ShowCustomerDetails = !ShowCustomerDetails;
                }, "DefaultTimsRelayCommandName"));
            }
        }

        public TimsRelayCommand TasksCommand
        {
            get
            {
                return mTasksCommand ?? (mTasksCommand = new TimsRelayCommand(async () =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mTasksCommand.Name)))
                    {
                        // The helper opens the task page and fetches tasks only when they are
                        // stale.
                        await _RetrieveTasks().ConfigureAwait(false);
                    }
                }, "DefaultTimsRelayCommandName"));
            }
        }
        /// <summary>
        /// Each read goes through Value, so a manager is resolved the first time any command path
        /// needs it.
        /// </summary>
        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;

        protected IDataSynchronizationManager DataSynchronizationManager => mDataSynchronizationManager.Value;

        protected IOrdersManager OrdersManager => mOrdersManager.Value;

        //Public Methods

        public void Initialize(bool allowContactsSelection)
        {
            // Stored for the AllowContactsSelection getter. Nothing else in this class reads it.
            mAllowContactsSelection = allowContactsSelection;
            // Wraps the current customer as it is at this moment. A later change to
            // CurrentCustomer.Instance does not rebuild this view model.
            CustomerViewModel = new CustomerViewModel(CurrentCustomer.Instance);
            // Captured once here and reused by the open-orders, AR-document, cylinder-summary and
            // order-history requests.
            mCustomerId = CurrentCustomer.Instance.CustomerId;
            // Example: a customer code of C100 gives the title "Customer C100 Detail".
            PageTitle = $"Customer {CurrentCustomer.Instance.CustomerCode} Detail";
        }

        //Overrides

        protected override void Back(object data = null)
        {
            // In Shortcut mode the current customer is cleared before navigating back. In other
            // modes it stays set for the previous page.
            if (ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.Shortcut)
            {
                CurrentCustomer.Instance = null;
            }

            // The base navigation runs after the customer has been cleared, whatever the mode.
            base.Back(data);
        }

        private void _AttemptEmail()
        {
            // errorMessage stays empty on success. Any non-blank value after the attempt causes
            // the error dialog to be shown.
            var errorMessage = string.Empty;
            // The loading indicator is shown before the messaging plugin is queried and is hidden
            // on every path below.
            UserDialogs.ShowLoading("Loading email app...");

            var emailTask = Plugin.Messaging.CrossMessaging.Current.EmailMessenger;
            if (emailTask.CanSendEmail)
            {
                try
                {
                    // The recipient comes from the view model's formatted address, not straight
                    // from the customer record.
                    emailTask.SendEmail(CustomerViewModel.FormattedEmailAddress);
                }
                catch (Exception exc)
                {
                    // The whole exception text becomes the dialog message.
                    errorMessage = exc.ToString();
                }
            }
            else
            {
                // This fixed message covers devices that report they cannot send email.
                errorMessage = "Unable to send email";
            }

            // The loading indicator is hidden before any dialog appears, so the two never show at
            // once.
            UserDialogs.HideLoading();

            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = "Email",
                    Message = errorMessage,
                    ButtonAcceptText = "OK"
                });
            }

            // The email action is unlocked on every path, after a delay, because no navigation
            // follows.
            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mEmailCommand.Name));
        }

        private void _AttemptPhoneCall()
        {
            // The phone number is read straight from CurrentCustomer.Instance, not from
            // CustomerViewModel.
            UserDialogs.ShowLoading("Loading dialer...");

            var phoneCallTask = Plugin.Messaging.CrossMessaging.Current.PhoneDialer;
            // When the dialer cannot place a call, nothing is shown to the user. Exceptions from
            // MakePhoneCall are caught and dropped.
            if (phoneCallTask.CanMakePhoneCall)
            {
                try
                {
                    phoneCallTask.MakePhoneCall(CurrentCustomer.Instance.PhoneNumber);
                }
                catch (Exception)
                {
                }
            }

            // Here the unlock happens before the loading indicator is hidden, which is the reverse
            // of the email path.
            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mPhoneCallCommand.Name));
            UserDialogs.HideLoading();
        }

        /// <summary>
        /// Builds a new order for the current customer, makes it current and opens the order page.
        /// Cylinder summaries and auto-pays are fetched afterwards only if they are stale.
        /// </summary>
        private async Task _CreateOrder(bool isDelivery)
        {
            var order = new Order
            {
                Customer = CurrentCustomer.Instance
            };
            // Only deliveries set MobileOrderMode. A plain order keeps the Order type's default
            // mode.
            if (isDelivery)
            {
                order.MobileOrderMode = MobileOrderMode.Delivery;
            }
            // The header is filled after Customer has been assigned on the new order.
            OrdersManager.OrderHeaderFill(order, CurrentCustomer.Instance);

            // The new order replaces any order previously held in CurrentOrder.Instance, including
            // a saved one the user chose to replace.
            CurrentOrder.Instance = order;

            var orderListModel = new OrderPageModel
            {
                IsEditMode = false
            };

            // Both staleness checks run before navigation, so their results decide which flags to
            // set and which fetches to await.
            var isCylinderExchangeRefreshRequired = DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeCylinderBalanceSummaries);
            var isCylinderExchangeAutoPayRefreshRequired = DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeAutoPays);

            //If needed retrieve cylinder summaries or auto pays.
            if (isCylinderExchangeRefreshRequired || isCylinderExchangeAutoPayRefreshRequired)
            {
                // Both flags are written, true or false, before navigating, so the order page
                // finds current values on CurrentCustomer.Instance when it opens.
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeCylinderBalanceSummaries] = isCylinderExchangeRefreshRequired;
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeAutoPays] = isCylinderExchangeAutoPayRefreshRequired;

                NavigateForward(DestinationMappings.OrderPage, orderListModel);

                // Example: stale summaries and fresh auto-pays give the flags true and false, and
                // only RetrieveCylinderSummaries is awaited.
                if (isCylinderExchangeRefreshRequired)
                {
                    await AccountsManager.RetrieveCylinderSummaries(CurrentCustomer.Instance.CustomerId).ConfigureAwait(false);
                }

                if (isCylinderExchangeAutoPayRefreshRequired)
                {
                    await AccountsManager.RetrieveAutoPays(CurrentCustomer.Instance).ConfigureAwait(false);
                }
            }
            else
            {
                // With both kinds of data fresh, the page opens and the RefreshTypes flags keep
                // whatever values they already had.
                NavigateForward(DestinationMappings.OrderPage, orderListModel);
            }
        }

        /// <summary>
        /// Unlike _CreateOrder, this always navigates first and sets no RefreshTypes flag.
        /// </summary>
        private async Task _CreateQuote()
        {
            var order = new Order
            {
                Customer = CurrentCustomer.Instance,
                IsQuote = true
            };
            OrdersManager.OrderHeaderFill(order, CurrentCustomer.Instance);

            CurrentOrder.Instance = order;
            NavigateForward(DestinationMappings.OrderPage, new OrderPageModel { IsEditMode = false });

            // Open orders are refreshed only when the quote system is active and order data is
            // stale. The request asks for page 0 with the open-orders page size.
            if (StaticConfiguration.Order.IsQuoteSystemActivated && DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeOrders))
            {
                await OrdersManager.RetrieveOpenOrders(new OpenOrdersRequest(mCustomerId, 0, PaginatedPageSize.TiaOpenOrders)).ConfigureAwait(false);
            }
        }

        private async Task _GetArDocuments()
        {
            //Check if the customer details object has the ardocuments field populated and is recent enough to use
            if (DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeArDocuments))
            {
                // The flag is set only when a refresh is needed. When the cached data is fresh,
                // the flag keeps its previous value.
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeArDocuments] = true;

                NavigateForward(DestinationMappings.AccountsReceivablePage);

                // Requests start at page 0 with the receivables page size. The customer code comes
                // from ResolveArDocumentCustomerCode rather than from the customer record
                // directly.
                var request = new CustomerArDocumentRequest(mCustomerId, 0, PaginatedPageSize.TiaAccountsReceivable)
                {
                    CustomerCode = AccountsManager.ResolveArDocumentCustomerCode(CurrentCustomer.Instance)
                };
                // The fetch is awaited after navigation, so the receivables page is already open
                // while the documents load.
                await AccountsManager.RetrieveCustomerArDocuments(request).ConfigureAwait(false);
            }
            else
            {
                NavigateForward(DestinationMappings.AccountsReceivablePage);
            }
        }

        private async Task _InteractionHistory()
        {
            // Interaction history has no separate fetch here. A stale history is refreshed by
            // reloading the full customer record.
            if (DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshCustomerInteractionHistory))
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshCustomerInteractionHistory] = true;

                NavigateForward(DestinationMappings.InteractionHistoryPage);
                // The list holds only the current customer's id, so exactly one customer is
                // requested.
                await AccountsManager.RetrieveFullCustomers(new List<Guid> { CurrentCustomer.Instance.CustomerId }).ConfigureAwait(false);
            }
            else
            {
                NavigateForward(DestinationMappings.InteractionHistoryPage);
            }
        }

        private void _ProcessContacts()
        {
            // No refresh check is made; contacts come from whatever the customer already holds.
            NavigateForward(DestinationMappings.ContactsPage);
        }

        private async Task _RetrieveCustomerContracts()
        {
            //Check if we can use the stored contracts on the current customer to save bandwidth
            if (DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RetrieveCustomerContracts))
            {
                // The flag is raised before navigating, so the contracts page can see that a fetch
                // is on its way.
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RetrieveCustomerContracts] = true;

                NavigateForward(DestinationMappings.ContractsListPage);
                // Contracts are fetched for the whole current customer object, not just by id.
                await AccountsManager.RetrieveCustomerContracts(CurrentCustomer.Instance).ConfigureAwait(false);
            }
            else
            {
                NavigateForward(DestinationMappings.ContractsListPage);
            }
        }

        private async Task _RetrieveCustomerCylindersummaries()
        {
            var isBalanceRefreshRequired = DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeCylinderBalanceSummaries);
            // The inventory check applies only to customers tracked by CustomerInventory. For
            // other customers, && short-circuits, so DataSynchronizationManager is not asked and
            // the value is false.
            var isInventoryRefreshRequired = CurrentCustomer.Instance.CylinderTrackingMethod == CylinderTrackingMethod.CustomerInventory &&
                                             DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshCylinders);

            //Check if we can use the stored cylinder summaries on the current customer to save bandwidth
            if (isInventoryRefreshRequired || isBalanceRefreshRequired)
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeCylinderBalanceSummaries] = isBalanceRefreshRequired;
                // Both flags are written, true or false, before navigating, so the summary page
                // sees which data is being reloaded.
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshCylinders] = isInventoryRefreshRequired;

                NavigateForward(DestinationMappings.CylinderSummaryPage);
                // Either stale flag triggers the same summaries fetch. Example: a
                // CustomerInventory customer with stale cylinders but fresh balances gets the
                // flags false and true and still calls RetrieveCylinderSummaries.
                await AccountsManager.RetrieveCylinderSummaries(mCustomerId).ConfigureAwait(false);
            }
            else
            {
                NavigateForward(DestinationMappings.CylinderSummaryPage);
            }
        }

        private async Task _RetrieveNotes()
        {
            if (DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeNotes))
            {
                // Marked only when notes are stale. Otherwise the page opens on cached notes with
                // the flag left unchanged.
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
            var isAutoPayRefreshRequired = DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeAutoPays);
            // Open-order staleness is checked second, but its fetch runs first below.
            var isOpenOrderListRefreshRequired = DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeOrders);

            //Check if the customer details object has the openorder list populated and is recent enough to use
            if (isAutoPayRefreshRequired || isOpenOrderListRefreshRequired)
            {
                // Both flags are written before navigation, so a false value clears any earlier
                // request for that data.
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrders] = isOpenOrderListRefreshRequired;
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeAutoPays] = isAutoPayRefreshRequired;

                NavigateForward(DestinationMappings.OpenOrdersPage);

                // Each fetch runs only for its own stale flag, open orders first and then
                // auto-pays. The open-orders request asks for page 0.
                if (isOpenOrderListRefreshRequired)
                {
                    await OrdersManager.RetrieveOpenOrders(new OpenOrdersRequest(mCustomerId, 0, PaginatedPageSize.TiaOpenOrders)).ConfigureAwait(false);
                }

                if (isAutoPayRefreshRequired)
                {
                    await AccountsManager.RetrieveAutoPays(CurrentCustomer.Instance).ConfigureAwait(false);
                }
            }
            else
            {
                NavigateForward(DestinationMappings.OpenOrdersPage);
            }
        }

        private async Task _RetrieveOrderHistory()
        {
            if (DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeOrderHistory))
            {
                // Marked only when history is stale. Otherwise the flag keeps its previous value.
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrderHistory] = true;
                
                NavigateForward(DestinationMappings.OrderHistoryPage);
                // History is fetched by the customer id captured in Initialize.
                await OrdersManager.RetrieveOrderHistory(mCustomerId).ConfigureAwait(false);
            }
            else
            {
                NavigateForward(DestinationMappings.OrderHistoryPage);
            }
        }

        private async Task _RetrieveTasks()
        {
            if (DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeTasks))
            {
                // Marked only when tasks are stale, before the task page opens.
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeTasks] = true;

                NavigateForward(DestinationMappings.TaskPage);
                // Tasks are fetched after navigation, so the page is already showing while they
                // load.
                await AccountsManager.RetrieveTasks(CurrentCustomer.Instance).ConfigureAwait(false);
            }
            else
            {
                NavigateForward(DestinationMappings.TaskPage);
            }
        }
    }
}
