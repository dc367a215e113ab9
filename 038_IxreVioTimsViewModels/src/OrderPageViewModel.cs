/*
 * Runs the page for creating or editing an order, quote or warehouse transfer, wrapping the shared
 * CurrentOrder.Instance in an OrderViewModel and reading customer rules from
 * CurrentCustomer.Instance. Most commands first pass ActionLockCoordinator.CanActionExecute with a
 * URI built from the command name, and each path then releases that action through a dialog
 * callback, a delayed unlock or a failure branch. Pages opened from here send their results back
 * through Refresh, which routes on the data's runtime type and then calls Save to store a pending
 * copy of a new order. Submitting runs SaveCommand, then the line checks and a confirmation
 * question, then _TryPlaceOrder and _IsOrderVerified, and finally CreateOrder or UpdateOrder on
 * the orders manager. Purchase-order warnings and selection lists all come from one shared
 * mPurchaseOrderHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.Tims.Managers.Contracts;
using Xamarin.Forms;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.Interfaces.Connectivity;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Sqlite;
using System.Text;
using IxreVio.MobileCore.ViewModels.PurchaseOrder;
using IxreVio.MobileCore.Core.PurchaseOrder;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Page view model whose state is split between its own fields and the global CurrentOrder and
    /// CurrentCustomer singletons, which it reads and overwrites.
    /// </summary>
    public class OrderPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        private TimsRelayCommand mAddLineCommand;
        private TimsRelayCommand mCommentCommand;
        private TimsRelayCommand mGasPurchaseOrderInvalidCommand;
        private double mGasPurchaseOrderWarningImageOpacity;
        private TimsRelayCommand mNoteCommand;
        private TimsRelayCommand mPickupReasonsCommand;
        private TimsRelayCommand mPurchaseOrderInvalidCommand;
        private double mPurchaseOrderWarningImageOpacity;
        private DateTime mQuoteExpirationDate;
        private TimsRelayCommand mQuoteExpirationDateCommand;
        private TimsRelayCommand mQuoteIsExpiredCommand;
        private TimsRelayCommand mSaveCommand;
        private TimsRelayCommand mSelectGasPurchaseOrderCommand;
        private TimsRelayCommand mSelectPurchaseOrderCommand;
        private TimsRelayCommand mSelectTaxCodeCommand;
        private DateTime mShipDate;
        private TimsRelayCommand mShipDateCommand;
        private bool mShowHeader;
        private TimsRelayCommand mStageCylindersCommand;
        private TimsRelayCommand mTotalDisclaimerCommand;
        /// <summary>
        /// Set only after _TryPlaceOrder succeeds; from then on SaveCommand does nothing, so the
        /// same order cannot be submitted twice from this page.
        /// </summary>
        private bool mOrderHasBeenSuccesfullySubmitted;
        /// <summary>
        /// True only until the first OnUserInterfaceReadyForInteraction, so customer notes open
        /// automatically at most once per page instance, and never for warehouse transfers.
        /// </summary>
        private bool mShowNotes;
        /// <summary>
        /// Starts with no blanket POs and an empty number, so CanSelectPurchaseOrder and
        /// CanSelectGasPurchaseOrder are false unless _InitializePos replaces it.
        /// </summary>
        private PurchaseOrderHelper mPurchaseOrderHelper = new PurchaseOrderHelper(new BlanketPoInformation[0], string.Empty);
        /// <summary>
        /// Null stands for the default tax code, which TaxCodeButtonText shows as "Tax Code:
        /// Default".
        /// </summary>
        private TaxCode mCurrentlySelectedTaxCode;

        /// <summary>
        /// Setup order matters here: the order view model must exist before the tax code, title,
        /// dates and PO helper are read from it, and _InitializePos must run before the two opacity
        /// calls, because those calls query mPurchaseOrderHelper.
        /// </summary>
        public OrderPageViewModel(OrderPageModel orderPageModel)
        {
            ShowBackIcon = false;
            ShowMenuIcon = true;
            ConfirmOnBack = true;

            OrderViewModel = new OrderViewModel(CurrentOrder.Instance, true);

            // Only the Code is known when editing an existing order, so the tax code list receives
            // a TaxCode with just that field filled in.
            if (!string.IsNullOrWhiteSpace(OrderViewModel.Order.TaxCode))
            {
                mCurrentlySelectedTaxCode = new TaxCode { Code = OrderViewModel.Order.TaxCode};
            }

            // Removes any pending order stored by an earlier Save unless the caller asked to
            // resume it.
            if (!orderPageModel.KeepExistingOrder)
            {
                ApplicationDataAccess.Delete(ApplicationDataAccessKeyType.Order);
            }

            if (orderPageModel.IsEditMode)
            {
                PageTitle = $"{OrderViewModel.Type} {OrderViewModel.FormattedOrderNumber}";
                ViewModelHelper.LocalSettings.IsNewOrderMode = false;
            }
            else
            {
                ViewModelHelper.LocalSettings.IsNewOrderMode = true;
                PageTitle = $"New {OrderViewModel.Type}";

                // Marking the order New lets Save persist pending copies, enables tax code changes
                // and makes _TryPlaceOrder call CreateOrder instead of UpdateOrder.
                CurrentOrder.Instance.OrderState = ObjectStateType.New;
            }

            // Requires Order.ShipDate to have a value; the ShipDate setter also writes the date
            // back through OrderViewModel.SetShipDate.
            ShipDate = OrderViewModel.Order.ShipDate.Value;
            // Without a stored expiration date, mQuoteExpirationDate keeps DateTime's default and
            // the order is not updated.
            if (OrderViewModel.Order?.QuoteExpirationDate != null)
            {
                QuoteExpirationDate = OrderViewModel.Order.QuoteExpirationDate.Value;
            }

            ShowHeader = true;

            _InitializePos();

            _SetPurchaseOrderWarningImageOpacity();
            _SetGasPurchaseOrderWarningImageOpacity();

            mShowNotes = !OrderViewModel.IsWarehouseTransfer;
        }

        #region Protected Properties

        /// <summary>
        /// These properties resolve their LazyDependency on first use, not when the view model is
        /// built.
        /// </summary>
        protected IAccountsManager AccountsManager { get { return mAccountsManager.Value; } }
        protected IApplicationDataAccess ApplicationDataAccess { get { return mApplicationDataAccess.Value; } }

        /// <summary>
        /// Shown because the constructor sets ConfirmOnBack; the text follows the order type, for
        /// example "quote".
        /// </summary>
        protected override string ConfirmBackMessage
        {
            get { return $"Are you sure you want to abort all changes to this {OrderViewModel.Type.ToLower()}?"; }
        }

        protected override string ConfirmBackTitle
        {
            get { return "Abort Changes"; }
        }

        protected IConnectivity Connectivity { get { return mConnectivity.Value; } }
        protected IDataSynchronizationManager DataSynchronizationManager { get { return mDataSynchronizationManager.Value; } }
        protected IInventoryManager InventoryManager { get { return mInventoryManager.Value; } }
        protected IOrderDataAccess OrderDataAccess { get { return mOrderDataAccess.Value; } }
        protected IOrdersManager OrdersManager { get { return mOrdersManager.Value; } }
        protected ITrucksManager TrucksManager { get { return mTrucksManager.Value; } }

        #endregion

        #region Public Properties

        public TimsRelayCommand AddLineCommand
        {
            get
            {
                // The command is created on first read and cached, so its Name stays the same for
                // the lock URI across calls.
                return mAddLineCommand ??
                    (mAddLineCommand = new TimsRelayCommand(async () =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mAddLineCommand.Name)))
                        {
                            // Navigation happens before the history refresh, so the search page
                            // opens without waiting on the network call.
                            NavigateForward(DestinationMappings.OrderLineItemSearchPage, OrderViewModel.Order);

                            // Order history is fetched only for a real customer whose history the
                            // synchronization manager reports as stale; the refresh flag is set
                            // before the await.
                            if (!CurrentCustomer.Instance.IsGenericCashCustomer() &&
                                DataSynchronizationManager.IsRefreshRequired(
                                    CurrentCustomer.Instance, RefreshType.RefreshTypeOrderHistory))
                            {
                                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrderHistory] = true;

                                await OrdersManager.RetrieveOrderHistory(
                                                        CurrentCustomer.Instance.CustomerId).ConfigureAwait(false);
                            }
                        }
                    }));
            }
        }

        /// <summary>
        /// Staging needs advanced cylinder tracking, ACM configured, a mode other than plain Order,
        /// and not a new warehouse transfer; a suspended customer is allowed only when the
        /// suspension handling is the no-warning kind.
        /// </summary>
        public bool AllowCylinderStaging
        {
            get
            {
                return OrderViewModel.Customer.CylinderTrackingMethod ==
                                                    CylinderTrackingMethod.AdvancedCylinderTracking &&
                       StaticConfiguration.Application.IsAcmConfigured &&
                       OrderViewModel.Order.MobileOrderMode != MobileOrderMode.Order && 
                       !OrderViewModel.Order.IsNewWarehouseTransfer() &&
                       (!CurrentCustomer.Instance.IsCustomerSuspended || 
                         CurrentCustomer.Instance.IsCustomerSuspended &&
                         AccountsManager.IsCustomerSuspendedHandlingNoWarning(CurrentCustomer.Instance));
            }
        }

        public bool CanEnterPurchaseOrder
        {
            get { return !OrderViewModel.Order.IsWarehouseTransfer; }
        }

        public bool CanSelectGasPurchaseOrder
        {
            // The helper splits the customer's blanket POs into gas and non-gas lists, and each
            // selection command uses one of them.
            get { return mPurchaseOrderHelper.GasBlanketPos.Any(); }
        }

        public bool CanSelectPurchaseOrder
        {
            get { return mPurchaseOrderHelper.NonGasBlanketPos.Any(); }
        }

        public bool CanViewNotes
        {
            get { return !OrderViewModel.IsWarehouseTransfer; }
        }

        public TimsRelayCommand CommentCommand
        {
            get
            {
                return mCommentCommand ??
                (mCommentCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mCommentCommand.Name)))
                    {
                        // "000" marks order-level comments; _LoadData uses the same tie line to
                        // split the edited list back between order and lines.
                        var orderComments = new Tuple<string, List<OrderComment>>("000",
                            OrderViewModel.Order.GetAllComments().ToList());

                        NavigateForward(DestinationMappings.OrderCommentListPage, orderComments);
                    }
                }));
            }
        }

        public int CommentCount
        {
            // Counts order and line comments together, as GetAllComments returns them.
            get { return OrderViewModel.Order.GetAllComments().ToList().Count; }
        }

        public List<OrderComment> Comments
        {
            get { return OrderViewModel.Comments ?? new List<OrderComment>(); }
        }

        public string EstimatedLineTotal
        {
            // Formats with the current culture's currency, for example 12.5 shows as "Total:
            // $12.50" under en-US.
            get { return "Total: " + string.Format("{0:C}", OrderViewModel.TotalExtendedPrice); }
        }

        /// <summary>
        /// The view must assign these two delegates before the date commands run, because the
        /// commands invoke them without a null check.
        /// </summary>
        public Action FocusQuoteExpirationDate { get; set; }
        public Action FocusShipDate { get; set; }

        public string GasPurchaseOrder
        {
            get { return OrderViewModel.GasPurchaseOrder; }
            // After the value is stored the warning opacity is recomputed on the main thread, so
            // GasPurchaseOrderWarningImageOpacity may change slightly after this setter returns.
            set
            {
                OrderViewModel.GasPurchaseOrder = value;
                _SetGasPurchaseOrderWarningImageOpacity();

                RaisePropertyChanged(() => GasPurchaseOrder);
            }
        }

        public TimsRelayCommand GasPurchaseOrderInvalidCommand
        {
            get
            {
                // Can execute only while the warning image opacity is exactly 1; the dialog's
                // callback releases the action lock once it is dismissed.
                return mGasPurchaseOrderInvalidCommand ??
                (mGasPurchaseOrderInvalidCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mGasPurchaseOrderInvalidCommand.Name)))
                    {
                        DialogManager.Show(mPurchaseOrderHelper.GetInvalidPurchaseOrderDialog
                        (
                            GasPurchaseOrder,
                            () => ActionLockCoordinator.UnlockAction(BuildActionUri(mGasPurchaseOrderInvalidCommand.Name)),
                            true
                        ));
                    }
                }, () => GasPurchaseOrderWarningImageOpacity == 1));
            }
        }

        public double GasPurchaseOrderWarningImageOpacity
        {
            get { return mGasPurchaseOrderWarningImageOpacity; }
            // Raising CanExecuteChanged here keeps GasPurchaseOrderInvalidCommand in step with the
            // warning it explains.
            set
            {
                Set(() => GasPurchaseOrderWarningImageOpacity, ref mGasPurchaseOrderWarningImageOpacity, value);

                GasPurchaseOrderInvalidCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Compares dates only, so a quote expiring today is not expired and one that expired
        /// yesterday is; non-quotes and quotes without a date are never expired.
        /// </summary>
        public bool IsQuoteExpired
        {
            get
            {
                if (OrderViewModel.IsQuote)
                {
                    if (OrderViewModel.Order.QuoteExpirationDate.HasValue)
                    {
                        return OrderViewModel.Order.QuoteExpirationDate.Value.Date < DateTime.Today.Date;
                    }
                }

                return false;
            }
        }

        public bool IsTaxCodeChangingActivated
        {
            get { return !OrderViewModel.IsWarehouseTransfer; }
        }

        public bool IsTaxCodeChangingEnabled
        {
            // The tax code can change only on an order that has not been submitted yet.
            get { return OrderViewModel.Order.OrderState == ObjectStateType.New; }
        }

        public TimsRelayCommand NoteCommand
        {
            get
            {
                return mNoteCommand ??
                (mNoteCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mNoteCommand.Name)))
                    {
                        NavigateForward(DestinationMappings.NotePage);
                    }
                }));
            }
        }

        public int NoteCount
        {
            get 
            {
                // Counts only notes flagged for the mobile app or created locally; a customer with
                // no note data gives 0, which OnUserInterfaceReadyForInteraction relies on.
                return CurrentCustomer.Instance.Notes.HasData()
                    ? CurrentCustomer.Instance.Notes.Count(note => note.ShowOnMobileApplication || note.IsLocalToApp)
                    : 0;
            }
        }

        public OrderViewModel OrderViewModel { get; set; }

        public TimsRelayCommand PickupReasonsCommand
        {
            get
            {
                return mPickupReasonsCommand ??
                (mPickupReasonsCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mPickupReasonsCommand.Name)))
                    {
                        NavigateForward(DestinationMappings.PickupReasonListPage, new PickupReasonListPageModel
                        {
                            PickupReasons = _GetPickupReasonsForOrder()
                        });
                    }
                }));
            }
        }

        /// <summary>
        /// Recomputed from the local repository and the order lines on every read.
        /// </summary>
        public int PickupReasonsCount { get { return _GetPickupReasonsForOrder().Count; } }

        public string PurchaseOrder
        {
            get { return OrderViewModel.PurchaseOrder; }
            set
            {
                OrderViewModel.PurchaseOrder = value;
                _SetPurchaseOrderWarningImageOpacity();

                RaisePropertyChanged(() => PurchaseOrder);
            }
        }

        public TimsRelayCommand PurchaseOrderInvalidCommand
        {
            get
            {
                return mPurchaseOrderInvalidCommand ??
                (mPurchaseOrderInvalidCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mPurchaseOrderInvalidCommand.Name)))
                    {
                        DialogManager.Show(mPurchaseOrderHelper.GetInvalidPurchaseOrderDialog
                        (
                            PurchaseOrder,
                            () => ActionLockCoordinator.UnlockAction(BuildActionUri(mPurchaseOrderInvalidCommand.Name)),
                            false
                        ));
                    }
                }, () => PurchaseOrderWarningImageOpacity == 1));
            }
        }

        public double PurchaseOrderWarningImageOpacity
        {
            get { return mPurchaseOrderWarningImageOpacity; }
            set
            {
                Set(() => PurchaseOrderWarningImageOpacity, ref mPurchaseOrderWarningImageOpacity, value);

                PurchaseOrderInvalidCommand.RaiseCanExecuteChanged();
            }
        }

        public DateTime QuoteExpirationDate
        {
            get { return mQuoteExpirationDate; }
            // Besides storing the date on the order, the setter raises IsQuoteExpired so the
            // expired indicator updates; it does not raise its own property.
            set
            {
                mQuoteExpirationDate = value;
                OrderViewModel.SetQuoteExpirationDate(mQuoteExpirationDate);

                RaisePropertyChanged(() => IsQuoteExpired);
            }
        }

        public TimsRelayCommand QuoteExpirationDateCommand
        {
            get
            {
                return mQuoteExpirationDateCommand ??
                (mQuoteExpirationDateCommand = new TimsRelayCommand(() =>
                {
                    // Focusing the date picker finishes at once, so the lock is released with a
                    // delay to absorb repeated taps.
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mQuoteExpirationDateCommand.Name)))
                    {
                        FocusQuoteExpirationDate();
                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mQuoteExpirationDateCommand.Name));
                    }
                }));
            }
        }

        public TimsRelayCommand QuoteIsExpiredCommand
        {
            get
            {
                return mQuoteIsExpiredCommand ??
                (mQuoteIsExpiredCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mQuoteIsExpiredCommand.Name)))
                    {
                        DialogManager.Show(new DialogMessage
                        {
                            Title = "Quote Expired",
                            Message = $"This quote is currently expired",
                            ButtonAcceptText = "OK"
                        });
                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mQuoteIsExpiredCommand.Name));
                    }
                }));
            }
        }

		public TimsRelayCommand SaveCommand
        {
            get
            {
                return mSaveCommand ??
                (mSaveCommand = new TimsRelayCommand(() =>
                {
                    // The submitted flag is checked before the lock, so once the order is placed
                    // the command is ignored without taking the lock.
                    if (!mOrderHasBeenSuccesfullySubmitted &&
                        ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name)))
                    {
                        // Each line saves before validation so that ValidationState reflects the
                        // latest edits.
                        var orderLineViewModels = OrderViewModel.GetOrderLineViewModels();

                        foreach (var vm in orderLineViewModels)
                        {
                            vm.Save();
                        }

                        // Any invalid line stops submission; the lock is released only when the
                        // user accepts the dialog.
                        if (orderLineViewModels.Any(vm => vm.ValidationState == OrderLineValidationState.Invalid))
                        {
                            var dialog = new DialogMessage
                            {
                                Title = $"{OrderViewModel.Type} Validation",
                                Message = $"One or more lines is in an invalid state.  Fix the invalid lines and submit the " +
                                    $"{OrderViewModel.Type.ToLower()} again.",
                                ButtonAcceptText = "OK",
                                AcceptAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mSaveCommand.Name))
                            };

                            DialogManager.Show(dialog);
                            return;
                        }

                        // Accepting goes on to _TryPlaceOrder, which releases the lock on
                        // verification or server failure; declining releases it here.
                        var question = new DialogQuestion
                        {
                            Title = $"Submit {OrderViewModel.Type}",
                            Message = $"Are you sure you want to submit this {OrderViewModel.Type.ToLower()}?",
                            IsYesNoAlert = true,
                            AcceptAction = async () => await _TryPlaceOrder().ConfigureAwait(false),
                            DeclineAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mSaveCommand.Name))
                        };

                        DialogManager.Show(question);
                    }
                }));
            }
        }

        public TimsRelayCommand SelectGasPurchaseOrderCommand
        {
            get
            {
                return mSelectGasPurchaseOrderCommand ??
                (mSelectGasPurchaseOrderCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSelectGasPurchaseOrderCommand.Name)))
                    {
                        // The tuple carries a gas flag, the choices wrapped as
                        // PurchaseOrderViewModel, and the current value for preselection; the
                        // choice comes back through Refresh as BlanketPoInformation.
                        var data = new Tuple<bool, PurchaseOrderViewModel[], string>
                        (
                            true,
                            mPurchaseOrderHelper.GasBlanketPos.Select(blanketPo => new PurchaseOrderViewModel(blanketPo)).ToArray(),
                            GasPurchaseOrder
                        );

                        NavigateForward(DestinationMappings.PurchaseOrderListPage, data);

                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSelectGasPurchaseOrderCommand.Name));
                    }
                }));
            }
        }

        public TimsRelayCommand SelectPurchaseOrderCommand
        {
            get
            {
                return mSelectPurchaseOrderCommand ??
                (mSelectPurchaseOrderCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSelectPurchaseOrderCommand.Name)))
                    {
                        var data = new Tuple<bool, PurchaseOrderViewModel[], string>
                        (
                            false,
                            mPurchaseOrderHelper.NonGasBlanketPos.Select(blanketPo => new PurchaseOrderViewModel(blanketPo)).ToArray(),
                            PurchaseOrder
                        );

                        NavigateForward(DestinationMappings.PurchaseOrderListPage, data);

                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSelectPurchaseOrderCommand.Name));
                    }
                }));
            }
        }

        public TimsRelayCommand SelectTaxCodeCommand
        {
            get
            {
                return mSelectTaxCodeCommand ??
                (mSelectTaxCodeCommand = new TimsRelayCommand(() =>
                {
                    // This command takes no action lock; an empty context is sent as null, and the
                    // chosen code returns through Refresh as a TaxCode.
                    var context = new Dictionary<string, TaxCode>();

                    if (mCurrentlySelectedTaxCode != null)
                    {
                        context.Add("CurrentTaxCode", mCurrentlySelectedTaxCode);
                    }

                    NavigateForward(DestinationMappings.TaxCodesListPage, context.Any() ? context : null);
                }));
            }
        }

		public DateTime ShipDate
        {
            get { return mShipDate; }
            // Writes the date to the order through SetShipDate but raises no property change.
            set
            {
                mShipDate = value;
                OrderViewModel.SetShipDate(mShipDate);
            }
        }

        public TimsRelayCommand ShipDateCommand
        {
            get
            {
                return mShipDateCommand ??
                (mShipDateCommand = new TimsRelayCommand(() =>
                {
                    // The ship date cannot be changed in read-only mode or on a new warehouse
                    // transfer, so the picker is not focused then.
                    if (OrderViewModel.Order.MobileOrderMode != MobileOrderMode.ReadOnly &&
                        !OrderViewModel.IsNewWarehouseTransfer &&
                        ActionLockCoordinator.CanActionExecute(BuildActionUri(mShipDateCommand.Name)))
                    {
                        FocusShipDate();
                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mShipDateCommand.Name));
                    }
                }));
            }
        }

        public bool ShowHeader
        {
            get { return mShowHeader; }
            set { Set(() => ShowHeader, ref mShowHeader, value); }
        }

        public TimsRelayCommand StageCylindersCommand
        {
            get
            {
                return mStageCylindersCommand ??
                (mStageCylindersCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mStageCylindersCommand.Name)))
                    {
                        NavigateForward(DestinationMappings.CylinderStagingPage);
                    }
                }));
            }
        }

        public bool SuspendedCustomerStopEntry
        {
            get
            {
                // True only for a suspended customer whose suspension handling is the stop kind,
                // as the accounts manager reports it.
                return CurrentCustomer.Instance.IsCustomerSuspended &&
                    AccountsManager.IsCustomerSuspendedHandlingStop(CurrentCustomer.Instance);
            }
        }

        public string TaxCodeButtonText
        {
            get
            {
                if (mCurrentlySelectedTaxCode != null)
                {
                    return $"Tax Code: {mCurrentlySelectedTaxCode.Code}";
                }

                return "Tax Code: Default";
            }
        }

        public TimsRelayCommand TotalDisclaimerCommand
        {
            get
            {
                return mTotalDisclaimerCommand ??
                (mTotalDisclaimerCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mTotalDisclaimerCommand.Name)))
                    {
                        var dialog = new DialogMessage
                        {
                            Title = "Estimated Total",
                            Message = $"The total displayed is just an estimated {OrderViewModel.Type.ToLower()} total and does not include " +
                                    $"taxes, fees or other charges.",
                            ButtonAcceptText = "OK"
                        };

                        DialogManager.Show(dialog);
                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mTotalDisclaimerCommand.Name));
                    }
                }));
            }
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// While notes are still to be shown, the default command action is locked so no other
        /// command runs before the note page opens.
        /// </summary>
        public override void OnPageAppearing()
        {
            base.OnPageAppearing();

            if (mShowNotes)
            {
                ActionLockCoordinator.LockAction(BuildActionUri(CoreConstants.DEFAULT_TIMS_RELAY_COMMAND_NAME));
            }

            // Every line view model present when the page appears gets _LineTapped as its tap
            // handler.
            foreach (var vm in OrderViewModel.GetOrderLineViewModels())
            {
                vm.OrderLineTapped = _LineTapped;
            }
        }

        public override void OnUserInterfaceReadyForInteraction()
        {
            // With notes to show, the note page opens; otherwise the default action locked in
            // OnPageAppearing is released after a delay.
            if (mShowNotes && NoteCount > 0)
            {
                NavigateForward(DestinationMappings.NotePage);
            }
            else
            {
                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(CoreConstants.DEFAULT_TIMS_RELAY_COMMAND_NAME));
            }
            mShowNotes = false;
        }

        /// <summary>
        /// Routes on the data's runtime type: a comment list from the comment page, a TaxCode from
        /// the tax code list, a BlanketPoInformation from the PO list, or ForceRefreshData after
        /// line changes; anything else, null included, only reaches Save.
        /// </summary>
        public override void Refresh(object data)
        {
            base.Refresh(data);

            var comments = data as List<OrderComment>;

            if (comments != null)
            {
                _LoadData(comments);
            }
            else
            {
                var taxCode = data as TaxCode;

                if (taxCode != null)
                {
                    _UpdateSelectedTaxCode(taxCode);
                }
                else
                {
                    var blanketPo = data as BlanketPoInformation;

                    if (blanketPo != null)
                    {
                        _SetBlanketPurchaseOrder(blanketPo);
                    }
                    else if (data is ForceRefreshData)
                    {
                        OrderViewModel.RefreshLines();
                        RaisePropertyChanged(() => EstimatedLineTotal);

                        // Points the order at the current customer again so counts and customer
                        // rules read from the same instance.
                        CurrentOrder.Instance.Customer = CurrentCustomer.Instance;

                        RaisePropertyChanged(() => NoteCount);
                        RaisePropertyChanged(() => CommentCount);
                    }
                }
            }

            // Runs after every refresh so a new order's pending copy follows each change made on a
            // child page.
            Save();
        }

        /// <summary>
        /// Stores a pending copy only for a new order that is not a warehouse transfer and has at
        /// least one line or comment; an empty new order is not stored.
        /// </summary>
        public void Save()
        {
            if (!CurrentOrder.Instance.IsWarehouseTransfer &&
                CurrentOrder.Instance.OrderState == ObjectStateType.New)
            {
                if (CurrentOrder.Instance.OrderLines.Any() ||
                    CurrentOrder.Instance.OrderComments.Any())
                {
                    ApplicationDataAccess.InsertPendingOrder(OrderViewModel.Order);
                }
            }
        }

        /// <summary>
        /// Public, synchronous counterpart of _SetPurchaseOrderWarningImageOpacity for callers
        /// outside this class.
        /// </summary>
        public void SetPurchaseOrderWarningImageOpacity()
        {
            PurchaseOrderWarningImageOpacity = _GetPoWarningImageOpacity(false);
        }

        #endregion

        #region Private Interface

        /// <summary>
        /// Fetches locations for one line's item, then prices the line and opens the line page; it
        /// returns false on authorization failure, lookup failure or failed pricing.
        /// </summary>
        private async Task<bool> _GetItemLocations(OrderLine line)
        {
            UserDialogs.ShowLoading("Retrieving locations...");

            var result = await InventoryManager.RetrieveInventoryLocations(new List<InventoryLocation>
            {
                new InventoryLocation
                {
                    InventoryId = line.ItemId.Value
                }
            }).ConfigureAwait(false);

            // The loading indicator is hidden before the authorization failure is handled, since
            // that path returns without reaching any other HideLoading call.
            if (result.ErrorCode == ErrorCode.AuthorizationFailure)
            {
                UserDialogs.HideLoading();
            }

            if (TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
            {
                return false;
            }

            if (!result.Success)
            {
                UserDialogs.HideLoading();

                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Title = "Inventory Locations Failed",
                    Message = $"Locations failed with error: {result.Message}."
                });

                return false;
            }

            // A null location list becomes an empty one, and the missing-location flag is cleared
            // so the next tap goes straight to the line page.
            line.Item.Locations = result.Value ?? new List<InventoryLocation>();
            line.IsMissingLocationInformation = false;

            // _PriceItem hides the loading indicator started above, whether pricing succeeds or
            // fails.
            var isSuccess = await _PriceItem(line).ConfigureAwait(false);
            if (isSuccess)
            {
                NavigateForward(DestinationMappings.OrderLinePage, ModelCopier.Copy(line));
            }

            return isSuccess;
        }

        /// <summary>
        /// Keeps the stored pickup reasons whose code appears on an inventory line or a line with
        /// returned cylinders; codes match case-insensitively, so a line code "dmg" selects reason
        /// "DMG", and null reasons are skipped.
        /// </summary>
        private List<PickupReason> _GetPickupReasonsForOrder()
        {
            var repo = ApplicationDataAccess.SelectPickupReasons().Where(reason => reason != null);

            var distinctCodesOnOrder = OrderViewModel.Order.OrderLines
                                                           .Where(line => (line.ItemType == ItemType.InventoryItem ||
                                                                                line.CylindersReturned > 0) &&
                                                                                    !string.IsNullOrWhiteSpace(line.PickupReasonCode))
                                                           .Select(line => line.PickupReasonCode).Distinct();

            return repo.Where(reason => distinctCodesOnOrder.Any(code => code.Equals(reason.Code, StringComparison.OrdinalIgnoreCase))).ToList();
        }

        /// <summary>
        /// Picks the gas or non-gas PO value and requirement flag, and passes the requirement as a
        /// function so the helper evaluates it only when it needs it.
        /// </summary>
        private double _GetPoWarningImageOpacity(bool isGasPo)
        {
            var enteredPo = isGasPo 
                ? GasPurchaseOrder
                : PurchaseOrder;

            var isPoRequired = isGasPo 
                ? CurrentCustomer.Instance.GasPurchaseOrderRequired
                : CurrentCustomer.Instance.IsPurchaseOrderRequired;

            Func<bool> isPoEnabledAndRequired = () => OrderViewModel.IsPurchaseOrderTrackingActivated && isPoRequired;

            return mPurchaseOrderHelper.GetPoWarningImageOpacity(enteredPo, isPoEnabledAndRequired, isGasPo);
        }

        /// <summary>
        /// Replaces the default empty helper only when PO tracking is on and the customer has at
        /// least one blanket PO.
        /// </summary>
        private void _InitializePos()
        {
            if (OrderViewModel.IsPurchaseOrderTrackingActivated &&
                CurrentCustomer.Instance.BlanketPos != null &&
                CurrentCustomer.Instance.BlanketPos.Any())
            {
                mPurchaseOrderHelper =
                    new PurchaseOrderHelper(CurrentCustomer.Instance.BlanketPos?.ToArray(),
                                                    CurrentCustomer.Instance.BlanketPoNumber);
            }
        }

        /// <summary>
        /// Collects every check that fails into one dialog; for example, no lines and a missing PO
        /// give two messages, while being offline replaces all messages with the network one.
        /// </summary>
        private bool _IsOrderVerified()
        {
            var errorMessages = new List<string>();
            var noErrors = true;

            if (!OrderViewModel.OrderLines.HasData() &&
                !OrderViewModel.Comments.HasData())
            {
                noErrors = false;
                errorMessages.Add("No line items or comments");
            }

            if (OrderViewModel.IsPurchaseOrderRequired && string.IsNullOrEmpty(OrderViewModel.PurchaseOrder))
            {
                noErrors = false;
                errorMessages.Add("Purchase order required");
            }

            if (OrderViewModel.IsGasPurchaseOrderRequired && string.IsNullOrEmpty(OrderViewModel.GasPurchaseOrder))
            {
                noErrors = false;
                errorMessages.Add("Gas purchase order required");
            }

            if (!Connectivity.IsConnected)
            {
                noErrors = false;
                errorMessages.Clear();

                errorMessages.Add("Unable to connect to the network. Please connect to a wireless network and try again.");
            }

            // The dialog is shown only when a check failed; the caller then releases the save
            // lock.
            if (!noErrors)
            {
                var dialogMessage = new StringBuilder();
                dialogMessage.AppendLine($"{OrderViewModel.Type} has the following errors");
                dialogMessage.AppendLine(string.Empty);

                foreach (var item in errorMessages)
                {
                    dialogMessage.AppendLine(item);
                }

                DialogManager.Show(new DialogMessage
                {
                    Title = "Verification Error",
                    Message = dialogMessage.ToString(),
                    ButtonAcceptText= "OK"
                });
            }

            return noErrors;
        }

        /// <summary>
        /// Async void because it is assigned as the lines' tap handler; fee, special and non-stock
        /// special lines only show a message and stay unchanged.
        /// </summary>
        private async void _LineTapped(OrderLine orderLine)
        {
            if (orderLine.IsFeeLine)
            {
                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Message = "Fee lines cannot be edited/deleted",
                    Title = "Fee line"
                });

                return;
            }

            if (orderLine.IsSpecial)
            {
                DialogManager.Show(new DialogMessage
                {
                        ButtonAcceptText = "OK",
                        Message = "Special lines cannot be edited/deleted",
                        Title = "Special line"
                });

                return;
            }

            if (orderLine.IsNonStockSpecial)
            {
                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Message = "Non-stock special lines cannot be edited/deleted",
                    Title = "Non-stock special line"
                });

                return;
            }

            // A stock item without location data, or flagged as missing it, first goes through
            // _GetItemLocations, which opens the line page itself.
            if (orderLine.ItemId != null &&
                (!orderLine.Item.Locations.HasData() || orderLine.IsMissingLocationInformation))
            {
                await _GetItemLocations(orderLine);

                return;
            }

            // The line page receives the result of ModelCopier.Copy rather than the order's line
            // object.
            NavigateForward(DestinationMappings.OrderLinePage, ModelCopier.Copy(orderLine));
        }

        /// <summary>
        /// Splits the edited comment list by tie line: "000" goes to the order, a tie line equal to
        /// a line's LineNumber goes to that line, and a comment matching neither is dropped.
        /// </summary>
        private void _LoadData(List<OrderComment> comments)
        {
            OrderViewModel.Order.OrderComments = comments.Where(comment => comment.OrderTieLine == "000").ToList();

            foreach (var line in OrderViewModel.Order.OrderLines)
            {
                line.OrderComments = comments.Where(comment => comment.OrderTieLine == line.LineNumber).ToList();
            }

            RaisePropertyChanged(() => Comments);
            RaisePropertyChanged(() => CommentCount);
        }

        private async Task<bool> _PriceItem(OrderLine line)
        {
            var isSuccess = false;
            // Prices the line against an empty list of other lines, at the line's location, for
            // the current customer.
            var result = await InventoryManager.PriceOrderLine(line,
                new List<OrderLine>(), line.Location, CurrentCustomer.Instance.CustomerId);

            UserDialogs.HideLoading();

            if (result.Success)
            {
                // Only a successfully priced line is saved into the current order.
                CurrentOrder.SaveLineToOrder(line);
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// Shows an action sheet for an assembly or component; choice 0 edits the line returned by
        /// getOrderLine(true), choice 1 opens the add-component page with getOrderLine(false), and
        /// other indices do nothing.
        /// </summary>
        private void _SelectAssembly(Func<bool, OrderLine> getOrderLine, bool wasComponentLineTapped)
        {
            DialogManager.Show(new DialogActionSheet
            {
                Title = wasComponentLineTapped ? "Component Action" : "Assembly Action",
                Prompts = wasComponentLineTapped
                        ? new List<string> { "Edit Component", "Add New Component" }
                        : new List<string> { "Edit Assembly", "Add Component" },
                SelectedAction = async (index) =>
                {
                    switch (index)
                    {
                        case 0:
                            var line = getOrderLine(true);

                            // Same rule as _LineTapped: a line missing locations fetches them
                            // first, and that path opens the line page itself.
                            if (line.ItemId != null &&
                                (!line.Item.Locations.HasData() || line.IsMissingLocationInformation))
                            {
                                await _GetItemLocations(line);
                            }
                            else
                            {
                                NavigateForward(DestinationMappings.OrderLinePage, line);
                            }

                            break;
                        case 1:
                            NavigateForward(DestinationMappings.AddComponentPage, getOrderLine(false));
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Writes the chosen blanket PO number into the gas or hardgood field by its type; other PO
        /// types are ignored.
        /// </summary>
        private void _SetBlanketPurchaseOrder(BlanketPoInformation blanketPo)
        {
            switch (blanketPo.PurchaseOrderType)
            {
                case PurchaseOrderType.Gas:
                    GasPurchaseOrder = blanketPo.PoNumber;
                    _SetGasPurchaseOrderWarningImageOpacity();
                    break;

                case PurchaseOrderType.Hardgood:
                    PurchaseOrder = blanketPo.PoNumber;
                    _SetPurchaseOrderWarningImageOpacity();
                    break;
            }
        }

        private void _SetGasPurchaseOrderWarningImageOpacity()
        {
            // Gas opacity is assigned on the main thread, so the update runs later, while the
            // non-gas version below assigns at once on the calling thread.
            ThreadCoordinator.BeginInvokeOnMainThread(() => GasPurchaseOrderWarningImageOpacity = _GetPoWarningImageOpacity(true));
        }

        private void _SetPurchaseOrderWarningImageOpacity()
        {
            PurchaseOrderWarningImageOpacity = _GetPoWarningImageOpacity(false);
        }

        /// <summary>
        /// Checks the order, prepares the object returned by ModelCopier.Copy for sending, creates
        /// or updates it, then either moves to confirmation or reports the error.
        /// </summary>
        private async Task _TryPlaceOrder()
        {
            if (!_IsOrderVerified())
            {
                // Verification failed and _IsOrderVerified has already shown why, so only the save
                // lock is released.
                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSaveCommand.Name));
                return;
            }

            UserDialogs.ShowLoading($"Submitting {OrderViewModel.Type.ToLower()}...");

            var order = ModelCopier.Copy(OrderViewModel.Order);

            // Submitting in delivery mode marks the order's handheld status as Completed.
            if (order.MobileOrderMode == MobileOrderMode.Delivery)
            {
                order.HandheldStatus = HandheldOrderStatus.Completed;
            }

            // New lines are sent without a price.
            foreach (var line in order.OrderLines.Where(line => line.OrderLineState == ObjectStateType.New))
            {
                line.Price = null;
            }

            // New orders get default values, cash payment when the customer requires COD, and no
            // delivery charge.
            if (order.OrderState == ObjectStateType.New)
            {
                order.SetDefaultValues();

                if (CurrentCustomer.Instance.IsCodRequired)
                {
                    order.PaymentType = OrderPaymentType.Cash;
                }

                order.DeliveryCharge = null;
            }

            // The expiration date is sent only for quotes.
            if (!order.IsQuote)
            {
                order.QuoteExpirationDate = null;
            }

            Result<Order> result;
            // The order's New state chooses create or update, and the flag tells the manager
            // whether this is a delivery submission.
            if (order.OrderState == ObjectStateType.New)
            {
                result = await OrdersManager.CreateOrder(order, order.MobileOrderMode == MobileOrderMode.Delivery).ConfigureAwait(false);
            }
            else
            {
                result = await OrdersManager.UpdateOrder(order, order.MobileOrderMode == MobileOrderMode.Delivery).ConfigureAwait(false);
            }

            if (result.Success)
            {
                // On success the stored pending order is removed and the flag blocks further
                // submits; the save lock stays held since the page moves on.
                ApplicationDataAccess.Delete(ApplicationDataAccessKeyType.Order);
                mOrderHasBeenSuccesfullySubmitted = true;
                UserDialogs.HideLoading();
                var orderResult = result.Value;
                // Fields the server result may not carry are copied from the submitted order,
                // including whether any line was deleted.
                orderResult.HasDeletedLines = order.OrderLines.Any(line => line.OrderLineState == ObjectStateType.Deleted);
                orderResult.OrderState = order.OrderState;
                orderResult.Customer = CurrentCustomer.Instance;
                orderResult.MobileOrderMode = order.MobileOrderMode;

                // Clearing refresh times makes the customer's orders, and the truck's data when a
                // truck is set, count as stale for the next sync.
                AccountsManager.ClearLastRefreshTime(CurrentCustomer.Instance, RefreshType.RefreshTypeOrders);
                if (CurrentTruck.Instance != null)
                {
                    TrucksManager.ClearLastRefreshTimes(CurrentTruck.Instance);
                }

                CurrentOrder.Instance = orderResult;
                NavigateForward(DestinationMappings.OrderConfirmationPage, orderResult);

            }
            else if (result.ErrorCode == ErrorCode.AuthorizationFailure)
            {
                UserDialogs.HideLoading();
                HandleAuthorizationFailure(NavigateForward);
            }
            else
            {
                UserDialogs.HideLoading();

                DialogManager.Show(new DialogMessage
                {
                    Title = $"Submit {OrderViewModel.Type}",
                    Message = $"{OrderViewModel.Type} submission failed: {result.Message}",
                    ButtonAcceptText = "OK"
                });

                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSaveCommand.Name));
            }
        }

        /// <summary>
        /// A TaxCode with no code, no description and an empty Guid resets to the default; any
        /// other value becomes the selection, and only its Code is written to the order.
        /// </summary>
        private void _UpdateSelectedTaxCode(TaxCode taxCode)
        {
            if (string.IsNullOrEmpty(taxCode.Code) && string.IsNullOrEmpty(taxCode.Description) &&
                taxCode.TaxCodeId == default(Guid))
            {
                mCurrentlySelectedTaxCode = null;
                OrderViewModel.Order.TaxCode = null;
            }
            else
            {
                mCurrentlySelectedTaxCode = taxCode;
                OrderViewModel.Order.TaxCode = mCurrentlySelectedTaxCode.Code;
            }

            RaisePropertyChanged(() => TaxCodeButtonText);
        }

        #endregion

        #region Inherited Methods

        /// <summary>
        /// Always removes the stored pending order, so going back discards unsubmitted work.
        /// </summary>
        protected override async void Back(object data = null)
        {
            ApplicationDataAccess.Delete(ApplicationDataAccessKeyType.Order);

            if (OrderViewModel.Order.MobileOrderMode == MobileOrderMode.Delivery &&
                OrderViewModel.Order.OrderState != ObjectStateType.New)
            {
                //this is in read only mode and we need to unlock the order
                UserDialogs.ShowLoading($"Unlocking {OrderViewModel.Type.ToLower()}...");
                // The order's handheld status is set back to Pending on the server, then locally
                // with mode Order, saved, and handed to the previous page.
                await OrdersManager.UpdateOrderHeaderStatus(new OrderHandheldStatusUpdateRequest
                {
                    HandheldStatus = HandheldOrderStatus.Pending,
                    OrderIds = new Guid[] { OrderViewModel.OrderId }
                });
                UserDialogs.HideLoading();

                OrderViewModel.Order.MobileOrderMode = MobileOrderMode.Order;
                OrderViewModel.Order.HandheldStatus = HandheldOrderStatus.Pending;
                OrderDataAccess.Save(OrderViewModel.Order);

                base.Back(OrderViewModel.Order);
            }
            else
            {
                // Other orders return with no data.
                base.Back(null);
            }
        }

        #endregion

        #region Dependencies

        /// <summary>
        /// Each dependency is resolved on first use through the matching protected property.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
        private readonly LazyDependency<IConnectivity> mConnectivity = new LazyDependency<IConnectivity>();
        private readonly LazyDependency<IDataSynchronizationManager> mDataSynchronizationManager = new LazyDependency<IDataSynchronizationManager>();
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
        private readonly LazyDependency<IOrderDataAccess> mOrderDataAccess = new LazyDependency<IOrderDataAccess>();
        private readonly LazyDependency<IOrdersManager> mOrdersManager = new LazyDependency<IOrdersManager>();
        private readonly LazyDependency<ITrucksManager> mTrucksManager = new LazyDependency<ITrucksManager>();

        #endregion
    }
}
