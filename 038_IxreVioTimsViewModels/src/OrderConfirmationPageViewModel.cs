/*
 * Drives the confirmation screen for an order, quote or warehouse transfer, and everything here
 * works on one shared `mOrder`. `Initialize` stores that order, then builds the payment types, the
 * receipt and confirmation email lists, the fax list, the ship via and the default printer, and
 * saves the order locally as pending. Pages opened from this screen hand their results back
 * through `Refresh`, which routes them by type: override reason, signature, printer, ship via or
 * card payment. Save runs `_Confirm`, which updates the server only when something changed, prints
 * and emails or faxes in the background, then prints and stores a receipt before returning to the
 * master detail page. Each server update replaces `mOrder` through `_HandleUpdatedOrder`, which
 * carries the local-only fields across to the new object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.Interfaces.Email;
using IxreVio.MobileCore.Interfaces.ZebraPrinting;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Order;
using IxreVio.MobileCore.Models.Payment;
using IxreVio.MobileCore.Models.PickingTicket;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.MobileCore.Models.ZebraPrinting;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts;
using IxreVio.MobileCore.ViewModels.PickingTicket;
using IxreVio.MobileCore.ViewModels.SelectListPopup;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Every locked command first asks `ActionLockCoordinator.CanActionExecute` with its own action
    /// URI, and the lock is released only on a decline, a failure or a completed dialog. Any new
    /// path that returns early must release the lock too, or the command stays blocked.
    /// </summary>
    public class OrderConfirmationPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        /// <summary>
        /// Each service is resolved on first use through the protected properties at the end of the
        /// class.
        /// </summary>
        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
        private readonly LazyDependency<IBranchDataAccess> mBranchDataAccess = new LazyDependency<IBranchDataAccess>();
        private readonly LazyDependency<IConfigurationManager> mConfigurationManager = new LazyDependency<IConfigurationManager>();
        private readonly LazyDependency<IEmail> mEmail = new LazyDependency<IEmail>();
        private readonly LazyDependency<IOrdersManager> mOrdersManager = new LazyDependency<IOrdersManager>();
        private readonly LazyDependency<IPrintManager> mPrintManager = new LazyDependency<IPrintManager>();
        /// <summary>
        /// `PaymentType` holds one of these description strings rather than the enum. `_Confirm`
        /// and `SetDefaultPaymentType` translate between the two by comparing against these four
        /// values.
        /// </summary>
        private readonly string mCashPayment = OrderPaymentType.Cash.ToDescription();
        private readonly string mChargePayment = OrderPaymentType.Charge.ToDescription();
        private readonly string mCheckPayment = OrderPaymentType.Check.ToDescription();
        private readonly string mCreditCardPayment = OrderPaymentType.CreditCard.ToDescription();
        /// <summary>
        /// `Initialize` writes this field directly, so no change notification is raised for that
        /// first value.
        /// </summary>
        private bool mAllowCancel;
        private TimsRelayCommand mAutoSelectOverrideInvalidCommand;
        private AutoSelectOverrideViewModel mAutoSelectOverrideViewModel;
        private TimsRelayCommand mCancelCommand;
        private TimsRelayCommand mChangeShipViaCommand;
        private TimsRelayCommand mChooseAutoSelectOverrideCommand;
        private TimsRelayCommand mChoosePrinterCommand;
        private TimsRelayCommand mConfirmationEmailInvalidCommand;
        /// <summary>
        /// These opacities double as validity flags: 1 means the warning icon is shown, so the
        /// matching "invalid" command can run, and 0 means the entry is valid. `_CanSaveExecute`
        /// reads them.
        /// </summary>
        private double mConfirmationEmailWarningImageOpacity;
        private TimsRelayCommand mConfirmationFaxInvalidCommand;
        private double mConfirmationFaxWarningImageOpacity;
        private TimsRelayCommand mConvertQuoteToInvoiceCommand;
        private string mDeliveryCharge;
        private bool mEmailOrderConfirmation;
        private TimsRelayCommand mFaxInvalidCommand;
        private bool mFaxOrderConfirmation;
        private double mFaxWarningImageOpacity;
        private TimsRelayCommand mGetSignatureCommand;
        private bool mIsEmailReceiptDesired;
        private bool mIsOrderSelected;
        private bool mIsPaymentAllowed;
        private bool mIsPrintPickingTicketDesired;
        private bool mIsPrintReceiptDesired;
        /// <summary>
        /// Set to true through the `DeliveryChargeHelper` callback and reset after each delivery
        /// charge update. `GetSignatureCommand` does nothing while this is false.
        /// </summary>
        private bool mNotEditingDeliveryCharge;
        private string mOrderConfirmationEmail;
        private string mOrderConfirmationFax;
        private ObservableCollection<OrderLinePaymentDetailsGroup> mOrderLinePaymentDetailsGroups;
        private decimal mPaymentAmount;
        private string mPaymentReferenceNumber;
        private string mPaymentType;
        private List<string> mPaymentTypes;
        private int mPrintCopyIndex;
        private PrinterViewModel mPrinterViewModel;
        private string mReceiptEmailAddress;
        private TimsRelayCommand mReceiptEmailInvalidCommand;
        private double mReceiptEmailWarningImageOpacity;
        private TimsRelayCommand mSaveCommand;
        private TimsRelayCommand mSelectConfirmationEmailsCommand;
        private PickingTicketPriceType mSelectedPriceType;
        private ShipVia mSelectedShipVia;
        private TimsRelayCommand mSelectFaxNumbersCommand;
        private TimsRelayCommand mSelectReceiptEmailsCommand;
        private RelayCommand mShowHideItemsCommand;
        private bool mShowItems;
        /// <summary>
        /// Raw signature image bytes. `IsSignatureSet` treats both null and an empty array as "no
        /// signature".
        /// </summary>
        private byte[] mSignature;
        private string mSigneeName;
        /// <summary>
        /// Loaded once in `Initialize`. It is searched for the origination branch to pick the
        /// default printer, and for the destination branch to find the card merchant.
        /// </summary>
        private Branch[] mBranches;
        /// <summary>
        /// Rebuilt on every `_LoadData`; `_HandleUpdatedOrder` points it at each replacement order.
        /// </summary>
        private DeliveryChargeHelper mDeliveryChargeHelper;
        /// <summary>
        /// The three popups are supplied by `Initialize`, and their `ApplySelectedItems` callbacks
        /// are set in the `_Initialize*Emails`/`_InitializeConfirmationFaxes` methods.
        /// </summary>
        private ISelectListPopupViewModel mConfirmationEmailPopupViewModel;
        private ISelectListPopupViewModel mFaxPopupViewModel;
        private ISelectListPopupViewModel mReceiptEmailPopupViewModel;
        /// <summary>
        /// Ship via options from local data. `_InitalizeShipVia` appends the order's own ship via
        /// when it is missing, and `_UpdateShipVia` may remove an undefined entry again.
        /// </summary>
        private List<ShipVia> mShipVias;
        /// <summary>
        /// The order being confirmed. It is replaced by the server's copy after every successful
        /// update, so do not cache references to the old instance.
        /// </summary>
        private Order mOrder;
        /// <summary>
        /// Markup kept from a successful receipt print; `_GetReceiptMarkup` prefers it over
        /// building a new label.
        /// </summary>
        private ReceiptMarkup mReceiptMarkup;

        public bool AllowCancel
        {
            get => mAllowCancel;
            set => Set(ref mAllowCancel, value);
        }

        /// <summary>
        /// Delivery charge edits are offered only for orders that are not warehouse transfers, and
        /// only when configuration allows an override.
        /// </summary>
        public bool AllowDeliveryChargeChange
        {
            get { return !mOrder.IsWarehouseTransfer && StaticConfiguration.Order.AllowDeliveryChargeOverride; }
        }

        public bool AllowEmailFax { get; set; }

        /// <summary>
        /// Enabled only while an override reason is required and none is chosen; it shows a dialog
        /// asking for a valid reason.
        /// </summary>
        public TimsRelayCommand AutoSelectOverrideInvalidCommand =>
            mAutoSelectOverrideInvalidCommand ?? (mAutoSelectOverrideInvalidCommand = new TimsRelayCommand(
                      () =>
                      {
                          if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mAutoSelectOverrideInvalidCommand.Name)))
                          {
                              DialogManager.Show(new DialogMessage
                              {
                                  Title = "Invalid Selection Override",
                                  Message = "Select valid override reason",
                                  ButtonAcceptText = "OK",
                                  AcceptAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri("DefaultTimsRelayCommandName"))
                              });
                          }
                      }, () => AutoSelectOverrideIsInvalid));

        /// <summary>
        /// True when the order must carry an override reason, because it defaults to selected but
        /// the user unchecked it, and no reason has been picked.
        /// </summary>
        public bool AutoSelectOverrideIsInvalid
        {
            get { return IsAutoSelectOverrideReasonRequired && AutoSelectOverrideViewModel == null; }
        }

        public AutoSelectOverrideViewModel AutoSelectOverrideViewModel
        {
            get => mAutoSelectOverrideViewModel;
            set
            {
                // `_CanSaveExecute` and the override-related bindings depend on this value, so
                // everything is re-evaluated after it changes.
                Set(() => AutoSelectOverrideViewModel, ref mAutoSelectOverrideViewModel, value);
                _RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The command has no can-execute predicate; it asks for confirmation through
        /// `_ConfirmCancel`, which either cancels or releases the lock.
        /// </summary>
        public TimsRelayCommand CancelCommand =>
            mCancelCommand ?? (mCancelCommand = new TimsRelayCommand(() => { if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mCancelCommand.Name))) _ConfirmCancel(); }));

        public bool CanChangeShipVia { get; set; }

        /// <summary>
        /// Reads `HasDeletedLines` from the shared `CurrentOrder`, so an order with deleted lines
        /// cannot be selected here. `_Confirm` deliberately calls `_CanSelectOrder(false)` to test
        /// the other conditions on their own.
        /// </summary>
        public bool CanSelectOrder
        {
            get { return _CanSelectOrder(CurrentOrder.Instance.HasDeletedLines); }
        }

        public TimsRelayCommand ChangeShipViaCommand
        {
            get
            {
                return mChangeShipViaCommand ?? (mChangeShipViaCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mChangeShipViaCommand.Name)))
                    {
                        // Passes every option together with the current selection; the chosen
                        // `ShipVia` comes back through `Refresh`.
                        NavigateForward(DestinationMappings.ShipViaListPage, new Tuple<ShipVia[], ShipVia>(mShipVias.ToArray(), SelectedShipVia));
                    }
                }));
            }
        }

        public TimsRelayCommand ChooseAutoSelectOverrideCommand
        {
            get
            {
                var timsRelayCommand = mChooseAutoSelectOverrideCommand ?? (mChooseAutoSelectOverrideCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mChooseAutoSelectOverrideCommand.Name)))
                    {
                        var overrideReasons = ApplicationDataAccess.SelectAutoSelectOverrides();
                        // When no override reasons are stored, the list falls back to a single
                        // placeholder reason described as "Undefined Reason".
                        var autoSelectOverrides = overrideReasons.HasData() ? overrideReasons : new List<AutoSelectOverride> { new AutoSelectOverride { Description = "Undefined Reason" } };

                        // The previously chosen reason is pre-marked, matched by code, so the list
                        // page opens with it selected.
                        if (AutoSelectOverrideViewModel != null)
                        {
                            var matchingReason = autoSelectOverrides.Find(ride => ride.Code.Matches(AutoSelectOverrideViewModel.Code));

                            if (matchingReason != null)
                            {
                                matchingReason.IsSelected = true;
                            }
                        }

                        // The chosen reason returns through `Refresh` as an `AutoSelectOverride`
                        // and becomes `AutoSelectOverrideViewModel`.
                        NavigateForward(DestinationMappings.AutoSelectOverridesPage, autoSelectOverrides.ToList());
                    }
                }));

                return timsRelayCommand;
            }
        }

        public TimsRelayCommand ChoosePrinterCommand
        {
            get
            {
                return mChoosePrinterCommand ?? (mChoosePrinterCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mChoosePrinterCommand.Name)))
                    {
                        // Opens the printer list with the current printer pre-selected; the choice
                        // returns through `Refresh` as a `Printer`.
                        NavigateForward(
                            DestinationMappings.PrinterListPage,
                            new PickingTicketPrinterInfo { Printers = ApplicationDataAccess.SelectTimsPrinters().ToArray(), SelectedPrinter = PrinterViewModel?.Printer });
                    }
                }));
            }
        }

        /// <summary>
        /// Enabled only while the confirmation email warning is visible (opacity 1).
        /// </summary>
        public TimsRelayCommand ConfirmationEmailInvalidCommand =>
            mConfirmationEmailInvalidCommand ?? (mConfirmationEmailInvalidCommand = new TimsRelayCommand(
                      () =>
                      {
                          if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mConfirmationEmailInvalidCommand.Name)))
                          {
                              _ShowInvalidEmailDialog();
                          }
                      },
                      () => ConfirmationEmailWarningImageOpacity == 1));

        public double ConfirmationEmailWarningImageOpacity
        {
            get => mConfirmationEmailWarningImageOpacity;
            set
            {
                // Setting the opacity changes whether the invalid-email command can run, so its
                // can-execute is raised right after.
                Set(() => ConfirmationEmailWarningImageOpacity, ref mConfirmationEmailWarningImageOpacity, value);
                ConfirmationEmailInvalidCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Enabled only while the confirmation fax warning is visible.
        /// </summary>
        public TimsRelayCommand ConfirmationFaxInvalidCommand =>
            mConfirmationFaxInvalidCommand ?? (mConfirmationFaxInvalidCommand = new TimsRelayCommand(() =>
                                                                                                     {
                                                                                                         if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mConfirmationFaxInvalidCommand.Name)))
                                                                                                         {
                                                                                                             _ShowInvalidFaxDialog();
                                                                                                         }
                                                                                                     },
                                                                                                     () => ConfirmationFaxWarningImageOpacity == 1));

        public double ConfirmationFaxWarningImageOpacity
        {
            get => mConfirmationFaxWarningImageOpacity;
            set
            {
                Set(() => ConfirmationFaxWarningImageOpacity, ref mConfirmationFaxWarningImageOpacity, value);
                ConfirmationFaxInvalidCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Asks whether to convert the quote. On yes it calls the server, then reloads the whole
        /// screen from the returned order. The lock is released with a delay once the call returns,
        /// whatever the outcome.
        /// </summary>
        public TimsRelayCommand ConvertQuoteToInvoiceCommand
        {
            get
            {
                return mConvertQuoteToInvoiceCommand ?? (mConvertQuoteToInvoiceCommand = new TimsRelayCommand(
                    async () =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mConvertQuoteToInvoiceCommand.Name)))
                        {
                            DialogManager.Show(new DialogQuestion
                            {
                                IsYesNoAlert = true,
                                Title = "Convert to Order",
                                Message = "Convert this quote to an order?",
                                DeclineAction = () => ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mConvertQuoteToInvoiceCommand.Name)),
                                AcceptAction = async () =>
                                {
                                    UserDialogs.ShowLoading("Converting quote...");

                                    // `_LoadData` calls `_InitializePaymentTypes`, which resets
                                    // `PaymentType` to the default. The user's choice is kept here
                                    // so it can be restored after the reload.
                                    var existingPaymentType = PaymentType;
                                    var convertResult = await OrdersManager.ConvertQuoteToInvoice(OrderViewModel.OrderId, CurrentCustomer.Instance);
                                    UserDialogs.HideLoading();
                                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mConvertQuoteToInvoiceCommand.Name));

                                    // A success flag with no returned order is treated as a
                                    // failure as well.
                                    if (!convertResult.Success || convertResult.Value == null)
                                    {
                                        DialogManager.Show(new DialogMessage
                                        {
                                            Title = "Convert Failure",
                                            Message = $"Error converting quote: {convertResult.Message}",
                                            ButtonAcceptText = "OK"
                                        });
                                    }
                                    else
                                    {
                                        // UI-bound state is rebuilt on the main thread. The order
                                        // is replaced first, because `_SetDefaultOrderSelectState`
                                        // and `_LoadData` read `mOrder`, which is no longer a
                                        // quote after conversion.
                                        ThreadCoordinator.BeginInvokeOnMainThread(
                                            () =>
                                            {
                                                _HandleUpdatedOrder(convertResult.Value);

                                                _SetDefaultOrderSelectState();
                                                _LoadData();
                                                PaymentType = existingPaymentType;

                                                // `AllowEmailFax` is a plain auto-property, and the
                                                // icon depends on `IsQuote`, so both need explicit
                                                // notifications.
                                                RaisePropertyChanged(() => AllowEmailFax);
                                                RaisePropertyChanged(() => ShowLowerRightQuoteConvertIcon);
                                            });
                                    }
                                }
                            });
                        }
                    }));
            }
        }

        /// <summary>
        /// True until a card payment result has been stored on the order by
        /// `_LoadCreditCardPaymentInformation`.
        /// </summary>
        public bool CreditCardHasNotBeenProcessed
        {
            get { return mOrder.CreditCardPaymentInformation == null; }
        }

        public bool CreditCardPaymentTypeSelected
        {
            // Compared case-insensitively, unlike the plain `==` comparisons elsewhere on
            // `PaymentType`.
            get { return string.Equals(PaymentType, mCreditCardPayment, StringComparison.CurrentCultureIgnoreCase); }
        }

        public string DeliveryCharge
        {
            get => mDeliveryCharge;
            set => Set(() => DeliveryCharge, ref mDeliveryCharge, value);
        }

        /// <summary>
        /// Singular only for exactly one: index 1 gives "Copy", while 0 or 2 give "Copies".
        /// </summary>
        public string Descriptor
        {
            get { return PrintCopyIndex != 1 ? "Copies" : "Copy"; }
        }

        public bool EmailOrderConfirmation
        {
            get => mEmailOrderConfirmation;
            set
            {
                // Changing the flag changes whether the current addresses count as invalid, so the
                // warning is recomputed before save is re-evaluated.
                Set(() => EmailOrderConfirmation, ref mEmailOrderConfirmation, value);
                _SetConfirmationEmailWarningImageOpacity();
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public string ExtendedPriceType
        {
            get { return PickingTicketPriceType.Extended.ToDescription(); }
        }

        /// <summary>
        /// Enabled only while `FaxWarningImageOpacity` is 1. That opacity is also one of the save
        /// conditions in `_CanSaveExecute`.
        /// </summary>
        public TimsRelayCommand FaxInvalidCommand =>
            mFaxInvalidCommand ?? (mFaxInvalidCommand = new TimsRelayCommand(() =>
                                                                             {
                                                                                 if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mFaxInvalidCommand.Name)))
                                                                                 {
                                                                                     _ShowInvalidFaxDialog();
                                                                                 }
                                                                             },
                                                                             () => FaxWarningImageOpacity == 1));

        public bool FaxOrderConfirmation
        {
            get => mFaxOrderConfirmation;
            set
            {
                // As with email, the fax warning depends on the checkbox, so it is recomputed
                // before save is re-evaluated.
                Set(() => FaxOrderConfirmation, ref mFaxOrderConfirmation, value);
                _SetConfirmationFaxWarningImageOpacity();
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public double FaxWarningImageOpacity
        {
            get => mFaxWarningImageOpacity;
            set
            {
                Set(() => FaxWarningImageOpacity, ref mFaxWarningImageOpacity, value);
                FaxInvalidCommand.RaiseCanExecuteChanged();
            }
        }

        public bool ForceExtendedPriceType
        {
            // Quotes print extended prices when the configuration says so; the `SelectedPriceType`
            // setter enforces this by refusing writes.
            get { return OrderViewModel.Order.IsQuote && StaticConfiguration.Order.DoExtendPriceOnQuotePickingTickets; }
        }

        public TimsRelayCommand GetSignatureCommand
        {
            get
            {
                return mGetSignatureCommand ?? (mGetSignatureCommand = new TimsRelayCommand(() =>
                {
                    // Signature capture is blocked while a delivery charge edit is in progress.
                    if (NotEditingDeliveryCharge)
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mGetSignatureCommand.Name)))
                        {
                            var signatureAcknowledgement = new SignatureAcknowledgement();
                            // Phones get their own signature page. The captured `Signature` comes
                            // back through `Refresh` and is stored by `_LoadSignature`.
                            NavigateForward(Device.Idiom == TargetIdiom.Phone ? DestinationMappings.SignaturePagePhone : DestinationMappings.SignaturePage, signatureAcknowledgement);
                        }
                    }
                }));
            }
        }

        public bool IsAutoSelectOverrideReasonRequired
        {
            get
            {
                // Required for a delivery-mode order that can be selected, where the configured
                // default for its state would select it but the user left it unselected. Example:
                // a new delivery order with `DoDefaultSelectFlagInFrontMode` on and
                // `IsOrderSelected` false needs a reason; an existing order checks
                // `DoDefaultSelectFlagInChangeMode` instead.
                return CanSelectOrder &&
                       mOrder.MobileOrderMode == MobileOrderMode.Delivery &&
                       ((mOrder.OrderState == ObjectStateType.New && StaticConfiguration.Order.DoDefaultSelectFlagInFrontMode && !IsOrderSelected) ||
                        (mOrder.OrderState != ObjectStateType.New && StaticConfiguration.Order.DoDefaultSelectFlagInChangeMode && !IsOrderSelected));
            }
        }

        public bool IsEmailReceiptDesired
        {
            get => mIsEmailReceiptDesired;
            set
            {
                // Only save is re-evaluated here; the receipt email warning is recomputed when
                // addresses are chosen in `_SetSelectedReceiptEmails`.
                Set(() => IsEmailReceiptDesired, ref mIsEmailReceiptDesired, value);
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsOrderSelected
        {
            get => mIsOrderSelected;
            set
            {
                Set(() => IsOrderSelected, ref mIsOrderSelected, value);
                // The checkbox writes straight through to the order: selected means
                // `AttemptSelection` plus the local user's initials, unselected means
                // `DoNotSelect` with no initials.
                mOrder.OrderSelectionProcessingType = mIsOrderSelected ? OrderSelectionProcessingType.AttemptSelection : OrderSelectionProcessingType.DoNotSelect;
                mOrder.UserInitials = mIsOrderSelected ? ViewModelHelper.LocalSettings.Initials : null;
                _RaiseCanExecuteChanged();
            }
        }

        public bool IsPaymentAllowed
        {
            get => mIsPaymentAllowed;
            set => Set(() => IsPaymentAllowed, ref mIsPaymentAllowed, value);
        }

        public bool IsPaymentReferenceAvailable
        {
            get
            {
                // A reference number applies only when payment is allowed, cash through order
                // entry is enabled, and the type is exactly Check or Cash. This uses an ordinal
                // `==` comparison against the descriptions.
                return IsPaymentAllowed &&
                       StaticConfiguration.Order.IsCashThroughOrderEntryActivated &&
                       (PaymentType == OrderPaymentType.Check.ToDescription() || PaymentType == OrderPaymentType.Cash.ToDescription());
            }
        }

        public bool IsPrintPickingTicketDesired
        {
            get => mIsPrintPickingTicketDesired;
            set
            {
                Set(() => IsPrintPickingTicketDesired, ref mIsPrintPickingTicketDesired, value);
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsPrintReceiptDesired
        {
            get => mIsPrintReceiptDesired;
            set
            {
                Set(() => IsPrintReceiptDesired, ref mIsPrintReceiptDesired, value);
                // Receipt printing affects whether a signature is needed to save, and the text of
                // the signee placeholder.
                _RaiseCanExecuteChanged();
                RaisePropertyChanged(() => SigneeNamePlaceHolder);
            }
        }

        public bool IsSelectedShipViaDefined
        {
            // A null ship via reads as not defined here. `SaveCommand`, by contrast, treats a null
            // ship via as defined.
            get { return SelectedShipVia?.IsDefined ?? false; }
        }

        public bool IsSignatureRequired { get; set; }

        public bool IsSignatureSet
        {
            // An empty array, which `_LoadSignature` produces when the image is null, counts as no
            // signature.
            get { return Signature != null && Signature.Length > 0; }
        }

        public bool NotEditingDeliveryCharge
        {
            get => mNotEditingDeliveryCharge;
            set => Set(() => NotEditingDeliveryCharge, ref mNotEditingDeliveryCharge, value);
        }

        public string OrderConfirmationEmail
        {
            get => mOrderConfirmationEmail;
            set => Set(() => OrderConfirmationEmail, ref mOrderConfirmationEmail, value);
        }

        public string OrderConfirmationFax
        {
            get => mOrderConfirmationFax;
            set => Set(() => OrderConfirmationFax, ref mOrderConfirmationFax, value);
        }

        public ObservableCollection<OrderLinePaymentDetailsGroup> OrderLinePaymentDetailsGroups
        {
            // Never returns null: an empty collection is created on first read when nothing has
            // been assigned.
            get { return mOrderLinePaymentDetailsGroups ?? (mOrderLinePaymentDetailsGroups = new ObservableCollection<OrderLinePaymentDetailsGroup>()); }
            set => Set(() => OrderLinePaymentDetailsGroups, ref mOrderLinePaymentDetailsGroups, value);
        }

        public OrderViewModel OrderViewModel { get; set; }

        public decimal PaymentAmount
        {
            get => mPaymentAmount;
            set => Set(() => PaymentAmount, ref mPaymentAmount, value);
        }

        public string PaymentReferenceNumber
        {
            get => mPaymentReferenceNumber;
            set => Set(() => PaymentReferenceNumber, ref mPaymentReferenceNumber, value);
        }

        public string PaymentType
        {
            get => mPaymentType;
            set
            {
                // Null and unchanged values are ignored, so rebinding the same selection does not
                // reset the price type or the reference number.
                if (value != null && !string.Equals(mPaymentType, value))
                {
                    Set(() => PaymentType, ref mPaymentType, value);
                    // Charge uses the customer's configured ticket price; every other type prints
                    // extended prices. For quotes the setter may ignore this write.
                    SelectedPriceType = value == mChargePayment ? CurrentCustomer.Instance.PrintTicketPrice : PickingTicketPriceType.Extended;
                    // The reference number is restored only when the user returns to the type
                    // already stored on the order. Example: an order saved as Check with number
                    // 123 shows "" after switching to Cash, and 123 again after switching back to
                    // Check.
                    PaymentReferenceNumber = mPaymentType == mOrder.PaymentType.ToDescription() ? mOrder.PaymentCheckNumber : string.Empty;
                    RaisePropertyChanged(() => IsPaymentReferenceAvailable);
                }
            }
        }

        /// <summary>
        /// Set to the card type and masked number once a card payment exists; a non-empty value
        /// hides the payment picker.
        /// </summary>
        public string PaymentTypeDisplay { get; set; }

        public List<string> PaymentTypes
        {
            get => mPaymentTypes;
            set => Set(() => PaymentTypes, ref mPaymentTypes, value);
        }

        /// <summary>
        /// Each read returns a new delegate. It writes the signee name onto the order, saves the
        /// pending order locally, and always reports success.
        /// </summary>
        public Func<string, bool> PersistSigneeNameFunction
        {
            get
            {
                return (value) =>
                {
                    mOrder.SigneeName = value;
                    ApplicationDataAccess.InsertPendingOrder(mOrder);
                    return true;
                };
            }
        }

        public int PrintCopyIndex
        {
            get => mPrintCopyIndex;
            set
            {
                // Negative values and unchanged values are ignored; a real change also refreshes
                // the "Copy"/"Copies" label.
                if (value != mPrintCopyIndex && value >= 0)
                {
                    Set(() => PrintCopyIndex, ref mPrintCopyIndex, value);
                    RaisePropertyChanged(() => Descriptor);
                }
            }
        }

        public PrinterViewModel PrinterViewModel
        {
            get => mPrinterViewModel;
            set
            {
                // Printer choice feeds the `PrinterName` check in `_CanSaveExecute`.
                Set(() => PrinterViewModel, ref mPrinterViewModel, value);
                _RaiseCanExecuteChanged();
            }
        }

        public string PurchaseOrderNumber
        {
            // Only a new warehouse transfer shows its trimmed purchase order; anything else shows
            // an empty string.
            get { return OrderViewModel.IsNewWarehouseTransfer ? OrderViewModel.Order.PurchaseOrder.NullTrim() : string.Empty; }
        }

        public string ReceiptEmailAddress
        {
            get => mReceiptEmailAddress;
            set => Set(() => ReceiptEmailAddress, ref mReceiptEmailAddress, value);
        }

        /// <summary>
        /// Enabled only while the receipt email warning is visible.
        /// </summary>
        public TimsRelayCommand ReceiptEmailInvalidCommand =>
            mReceiptEmailInvalidCommand ?? (mReceiptEmailInvalidCommand = new TimsRelayCommand(
                                                () =>
                                                {
                                                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mReceiptEmailInvalidCommand.Name)))
                                                    {
                                                        _ShowInvalidEmailDialog();
                                                    }
                                                },
                                                () => ReceiptEmailWarningImageOpacity == 1));

        public double ReceiptEmailWarningImageOpacity
        {
            get => mReceiptEmailWarningImageOpacity;
            set
            {
                Set(() => ReceiptEmailWarningImageOpacity, ref mReceiptEmailWarningImageOpacity, value);
                ReceiptEmailInvalidCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Save is gated by `_CanSaveExecute`. An undefined ship via needs an extra yes before
        /// `_Confirm` runs; answering no releases the lock.
        /// </summary>
        public TimsRelayCommand SaveCommand =>
            mSaveCommand ?? (mSaveCommand = new TimsRelayCommand(() =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name)))
                {
                    // A null ship via falls through to `?? true`, so it is confirmed without
                    // asking.
                    if (SelectedShipVia?.IsDefined ?? true)
                    {
                        _Confirm();
                    }
                    else
                    {
                        DialogManager.Show(new DialogQuestion
                        {
                            Title = "Ship Via",
                            Message = "Selected ship via is not defined.\n\nDo you want to continue?",
                            IsYesNoAlert = true,
                            AcceptAction = _Confirm,
                            DeclineAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mSaveCommand.Name))
                        });
                    }
                }
            }, _CanSaveExecute));

        public TimsRelayCommand SelectConfirmationEmailsCommand
        {
            get
            {
                // Opens the confirmation email popup with no action lock; the chosen addresses
                // come back through `_SetSelectedConfirmationEmails`.
                return mSelectConfirmationEmailsCommand ?? (mSelectConfirmationEmailsCommand = new TimsRelayCommand(() =>
                                                                                                                   {
                                                                                                                       mConfirmationEmailPopupViewModel.ShowPopup();
                                                                                                                   }));
            }
        }

        public PickingTicketPriceType SelectedPriceType
        {
            get => mSelectedPriceType;
            set
            {
                // Writes are accepted for non-quotes, and for quotes only when extended pricing is
                // not forced. Otherwise the `Extended` value set in `_LoadData` stays.
                if (!OrderViewModel.Order.IsQuote || (OrderViewModel.IsQuote && !StaticConfiguration.Order.DoExtendPriceOnQuotePickingTickets))
                {
                    Set(() => SelectedPriceType, ref mSelectedPriceType, value);
                }
            }
        }

        public ShipVia SelectedShipVia
        {
            get => mSelectedShipVia;
            set
            {
                // The backing field is written without `Set`, so only the derived properties are
                // raised here; `_RaiseCanExecuteChanged` raises `SelectedShipVia` itself.
                var previousValue = mSelectedShipVia;
                // A server update happens only when a previous ship via existed and the key really
                // changed. The first assignment from null never triggers one, which is why
                // `_InitalizeShipVia` writes the field directly.
                var isValueChanged = previousValue != null && !(previousValue.Key.Matches(value.Key));

                mSelectedShipVia = value;

                RaisePropertyChanged(() => SelectedShipViaDescription);
                RaisePropertyChanged(() => IsSelectedShipViaDefined);

                if (isValueChanged)
                {
                    _UpdateShipVia();
                }
            }
        }

        public string SelectedShipViaDescription
        {
            get
            {
                if (SelectedShipVia == null)
                {
                    return string.Empty;
                }

                if (!SelectedShipVia.IsDefined)
                {
                    // An undefined ship via is labelled as invalid instead of showing its own
                    // description.
                    return "Invalid - FR option not defined";
                }

                return SelectedShipVia.Description;
            }
        }

        public TimsRelayCommand SelectFaxNumbersCommand
        {
            // Opens the fax popup; the chosen numbers come back through
            // `_SetSelectedConfirmationFaxes`.
            get { return mSelectFaxNumbersCommand ?? (mSelectFaxNumbersCommand = new TimsRelayCommand(() => { mFaxPopupViewModel.ShowPopup(); })); }
        }

        public TimsRelayCommand SelectReceiptEmailsCommand
        {
            get
            {
                // Opens the receipt email popup; the chosen addresses come back through
                // `_SetSelectedReceiptEmails`.
                return mSelectReceiptEmailsCommand ?? (mSelectReceiptEmailsCommand = new TimsRelayCommand(() =>
                                                                                                          {
                                                                                                              mReceiptEmailPopupViewModel.ShowPopup();
                                                                                                          }));
            }
        }

        public bool ShouldDisableAutoSelectOverrideSelection
        {
            // True when the order can be selected but no reason is required, so the reason picker
            // has nothing to do.
            get { return CanSelectOrder && !IsAutoSelectOverrideReasonRequired; }
        }

        public RelayCommand ShowHideItemsCommand
        {
            get
            {
                // A plain relay command with no action lock that is always executable; it just
                // toggles the item list.
                return mShowHideItemsCommand ?? (mShowHideItemsCommand = new RelayCommand(() => ShowItems = !ShowItems,
                                                                                          () => true));
            }
        }

        public bool ShowItems
        {
            get => mShowItems;
            set => Set(() => ShowItems, ref mShowItems, value);
        }

        public bool ShowLowerRightQuoteConvertIcon
        {
            // Prospect customers are not offered the quote conversion icon.
            get { return mOrder.IsQuote && !CurrentCustomer.Instance.IsProspect; }
        }

        public bool ShowPaymentPicker
        {
            // The picker appears only when payment is allowed and no card payment has already
            // fixed the display text.
            get { return IsPaymentAllowed && string.IsNullOrEmpty(PaymentTypeDisplay); }
        }

        public byte[] Signature
        {
            get => mSignature;
            // Only `_LoadSignature` assigns it, and `IsSignatureSet` is raised alongside it.
            private set
            {
                Set(() => Signature, ref mSignature, value);
                RaisePropertyChanged(() => IsSignatureSet);
            }
        }

        public string SigneeName
        {
            get => mSigneeName;
            set
            {
                Set(() => SigneeName, ref mSigneeName, value);
                // Signee name is part of `_IsSignatureSectionComplete`, so save is re-evaluated on
                // every keystroke.
                _RaiseCanExecuteChanged();
            }
        }

        public string SigneeNamePlaceHolder
        {
            get
            {
                // The prompt appears whenever a signature may be needed: delivery mode, receipt
                // printing, or a signature already captured.
                if (mOrder.MobileOrderMode == MobileOrderMode.Delivery || IsPrintReceiptDesired || IsSignatureSet)
                {
                    return "Enter full name";
                }

                return String.Empty;
            }
        }

        public decimal? GetMaxDeliveryCharge()
        {
            var maximumDeliveryCharge = CurrentCustomer.Instance.MaximumDeliveryCharge;
            // Missing, zero and negative maximums all become null. Example: 0 gives null and 25
            // gives 25.
            return maximumDeliveryCharge.HasValue && maximumDeliveryCharge.Value > 0 ? maximumDeliveryCharge.Value : (decimal?)null;
        }

        public decimal GetOrderLineDeliveryCharges()
        {
            // Delegates to the order's own sum of line delivery charges.
            return mOrder.GetOrderLineDeliveryCharges();
        }

        /// <summary>
        /// Must be called before any other member, since almost everything reads `mOrder` or
        /// `OrderViewModel`.
        /// </summary>
        public void Initialize(
            Order order,
            EmailListPopupViewModel confirmationEmailPopupViewModel,
            FaxListPopupViewModel faxPopupViewModel,
            EmailListPopupViewModel receiptEmailPopupViewModel)
        {
            // Branches are loaded before `_LoadData`, because `_InitializePaymentTypes` looks up
            // the destination branch.
            mBranches = BranchDataAccess.SelectAll().ToArray();

            mOrder = order;

            // The popups must be stored before `_LoadData`, which initializes them and wires their
            // callbacks.
            mConfirmationEmailPopupViewModel = confirmationEmailPopupViewModel;
            mFaxPopupViewModel = faxPopupViewModel;
            mReceiptEmailPopupViewModel = receiptEmailPopupViewModel;

            _LoadData();

            ShowBackIcon = false;

            // Cancel is offered only for a new order where no line carries gas serial numbers;
            // lines with null or empty serial lists both pass.
            mAllowCancel = mOrder.OrderState == ObjectStateType.New && mOrder.OrderLines.All(line => line.GasSerialNumbers == null || !line.GasSerialNumbers.Any());

            // Picking tickets default on only outside delivery mode and when configuration
            // defaults to printing tickets; receipts default on only in delivery mode.
            IsPrintPickingTicketDesired = mOrder.MobileOrderMode != MobileOrderMode.Delivery && StaticConfiguration.Order.DefaultPickingTicket == OrderConfigurationDefaultTicket.Ticket;
            IsPrintReceiptDesired = mOrder.MobileOrderMode == MobileOrderMode.Delivery;
            // Starts with an empty printer whose `PrinterName` is null, so a wanted picking ticket
            // blocks save until a real printer is set.
            PrinterViewModel = new PrinterViewModel(new Printer());

            // The default printer comes from the origination branch, matched trimmed and
            // case-insensitively. If that branch or its default printer is missing, the empty
            // printer stays.
            var originationBranch = Array.Find(mBranches, branch => branch.BranchCode.StringsNullTrimMatchIgnoreCase(mOrder.OriginationBranch));

            if (originationBranch != null)
            {
                var defaultPrinter = ConfigurationManager.TryResolveDefaultPrinter(originationBranch);
                if (defaultPrinter != null)
                {
                    PrinterViewModel = new PrinterViewModel(defaultPrinter);
                }
            }

            // Runs after `_LoadData`, because `CanSelectOrder` reads `OrderViewModel` through
            // `_CanSelectOrder`.
            _SetDefaultOrderSelectState();
            _InitalizeShipVia();

            // `NeedsConfirmed` already true means this pending order was reopened, so the
            // signature, signee and card display are restored from it. A fresh order is marked
            // instead.
            if (mOrder.NeedsConfirmed)
            {
                // Fields are written directly, so no change notifications are raised for these
                // restored values.
                mSignature = mOrder.SignatureImage;
                mSigneeName = mOrder.SigneeName;

                if (mOrder.CreditCardPaymentInformation != null)
                {
                    _UpdateUiForCreditCardPayment(mOrder.CreditCardPaymentInformation);
                }
            }
            else
            {
                mOrder.NeedsConfirmed = true;
            }

            // Persists the pending order in both cases so the screen can be resumed.
            ApplicationDataAccess.InsertPendingOrder(mOrder);
        }

        public override void Refresh(object data)
        {
            base.Refresh(data);

            // Results of pages opened from this screen are told apart by type. Anything
            // unrecognised, including null, is treated as a card payment result.
            var autoSelectOverride = data as AutoSelectOverride;
            if (autoSelectOverride != null)
            {
                AutoSelectOverrideViewModel = new AutoSelectOverrideViewModel(autoSelectOverride);
            }
            else if (data is Signature signature)
            {
                _LoadSignature(signature);
            }
            else if (data is Printer printer)
            {
                PrinterViewModel = new PrinterViewModel(printer);
            }
            else if (data is ShipVia shipVia)
            {
                SelectedShipVia = shipVia;
            }
            else
            {
                // With null this resets a selected but unprocessed credit card back to the default
                // payment type.
                _LoadCreditCardPaymentInformation(data as CreditCardPaymentInformation);
            }

            // Every returned value can affect save or the selection state, so all of it is
            // re-evaluated.
            _RaiseCanExecuteChanged();
        }

        public void SetDefaultPaymentType()
        {
            // Maps the order's payment enum to its description. Any other enum value leaves
            // `PaymentType` unchanged, and the setter's same-value check avoids side effects when
            // nothing changes.
            switch (OrderViewModel.PaymentType)
            {
                case OrderPaymentType.Charge:
                    PaymentType = mChargePayment;
                    break;

                case OrderPaymentType.Cash:
                    PaymentType = mCashPayment;
                    break;

                case OrderPaymentType.CreditCard:
                    PaymentType = mCreditCardPayment;
                    break;

                case OrderPaymentType.Check:
                    PaymentType = mCheckPayment;
                    break;
            }
        }

        public void TryUpdateDeliveryCharge()
        {
            // Hands the raw text entry to the helper. The helper was built with
            // `_UpdateDeliveryCharge` as its callback for sending a parsed amount to the server.
            mDeliveryChargeHelper.TryUpdateDeliveryCharge(mDeliveryCharge);
        }

        public void ValidatePaymentType()
        {
            // Uses a generic "Command" lock rather than a named command's URI.
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri("Command")))
            {
                // Builds the card processing request from the order, the branches and the
                // destination branch's merchant type, then opens the card page for any merchant
                // type.
                Action navigateAction = () =>
                {
                    CreditCardProcessingInformation creditCardProcessingInformation = new CreditCardProcessingInformation
                    {
                        Order = mOrder,
                        Branches = mBranches,
                        MerchantType = _GetOrderBranch().Merchant.MerchantType
                    };

                    if (_GetOrderBranch().Merchant.MerchantType == MerchantType.ElementPs)
                    {
                        NavigateForward(DestinationMappings.CreditCardPage, creditCardProcessingInformation);
                    }
                    else
                    {
                        NavigateForward(DestinationMappings.CreditCardPage, creditCardProcessingInformation);
                    }
                };

                // For a COD customer whose order default is Cash, picking anything other than cash
                // asks for confirmation. Yes continues to the card page only when Credit Card was
                // picked; no restores the default type.
                if (CurrentCustomer.Instance.IsCodRequired &&
                    !PaymentType.NullTrim().StringsNullTrimMatchIgnoreCase(mCashPayment) &&
                    OrderViewModel.PaymentType == OrderPaymentType.Cash)
                {
                    DialogManager.Show(
                        new DialogQuestion
                        {
                            Title = "COD Customer",
                            Message = "This customer is a COD customer. Change payment type?",
                            IsYesNoAlert = true,
                            AcceptAction = () =>
                            {
                                if (string.Equals(PaymentType, mCreditCardPayment, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    navigateAction();
                                }
                            },
                            DeclineAction = SetDefaultPaymentType
                        });
                }
                else if (PaymentType == mCreditCardPayment)
                {
                    DialogManager.Show(
                        new DialogQuestion
                        {
                            IsYesNoAlert = true,
                            Title = "Credit Card Payment",
                            Message = $"Delivery charge cannot be changed once a payment is made. Would you like to proceed and make a payment of {OrderViewModel.TotalCustomerPortion}?",
                            AcceptAction = navigateAction,
                            DeclineAction = SetDefaultPaymentType
                        });
                }

                // The lock is released as soon as a dialog is shown (or skipped), not after the
                // user answers.
                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri("Command"));
            }
        }

        private async Task _Cancel()
        {
            // The loading text uses the lower-cased order type, such as "Canceling quote...".
            UserDialogs.ShowLoading($"Canceling {OrderViewModel.Type.ToLower()}...");

            var response = await OrdersManager.CancelOrder(
                new CancelOrderRequest
                {
                    OrderId = mOrder.OrderId,
                    SuppressEmails = mOrder.MobileOrderMode == MobileOrderMode.Delivery
                });

            UserDialogs.HideLoading();

            if (response.Success)
            {
                // On success, OK returns to the master detail page, which also clears the locally
                // cached order.
                DialogManager.Show(
                    new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Title = $"Cancel {OrderViewModel.Type}",
                        Message = $"{OrderViewModel.Type} has been canceled",
                        AcceptAction = _NavigateToMasterDetailPage
                    });
            }
            else if (response.ErrorCode == ErrorCode.AuthorizationFailure)
            {
                // Authorization failures go to the shared handler, which can navigate.
                HandleAuthorizationFailure(NavigateForward);
            }
            else
            {
                DialogManager.Show(
                    new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Title = $"Cancel {OrderViewModel.Type}",
                        Message = $"Error canceling {OrderViewModel.Type.ToLower()}: {response.Message}",
                        AcceptAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mCancelCommand.Name))
                    });
            }
        }

        private bool _CanSaveExecute()
        {
            // Save requires all of these: signature data when needed (a non-delivery order with no
            // receipt print and no signature skips it); a named printer if a ticket is wanted; a
            // valid receipt email, confirmation email and fax when each is ticked; and, for a
            // selectable order, either selection or an override reason when one is required.
            return ((mOrder.MobileOrderMode != MobileOrderMode.Delivery && !IsPrintReceiptDesired && !IsSignatureSet) || _IsSignatureSectionComplete()) &&
                   (!IsPrintPickingTicketDesired || PrinterViewModel.Printer.PrinterName != null) &&
                   (!IsEmailReceiptDesired || ReceiptEmailWarningImageOpacity == 0) &&
                   (!EmailOrderConfirmation || _IsInvalidConfirmationEmailWarningImageHidden()) &&
                   (!FaxOrderConfirmation || FaxWarningImageOpacity == 0) &&
                   (!CanSelectOrder || IsOrderSelected || !IsAutoSelectOverrideReasonRequired || AutoSelectOverrideViewModel != null);
        }

        private bool _CanSelectOrder(bool hasDeletedLines)
        {
            // Selection needs the global switch, the customer's auto-select flag, and an order
            // that is not a quote, not a new warehouse transfer and has no deleted lines.
            return StaticConfiguration.Order.CanSelect && !mOrder.IsQuote && !OrderViewModel.IsNewWarehouseTransfer && CurrentCustomer.Instance.AutoSelectMobileOrders && !hasDeletedLines;
        }

        private async void _Confirm()
        {
            // Payment type, check number and price type are captured first so a failed update can
            // restore them, and so an unchanged order can skip the server.
            var existingPaymentType = mOrder.PaymentType;
            var existingPaymentCheckNumber = mOrder.PaymentCheckNumber;
            // Maps the description back to the enum by exact match; anything not Charge, Credit
            // Card or Cash becomes Check.
            mOrder.PaymentType = mPaymentType == mChargePayment ? OrderPaymentType.Charge :
                                 mPaymentType == mCreditCardPayment ? OrderPaymentType.CreditCard : mPaymentType == mCashPayment ? OrderPaymentType.Cash : OrderPaymentType.Check;

            var existingPriceType = mOrder.TicketPriceType;
            mOrder.TicketPriceType = SelectedPriceType;
            if (IsPaymentReferenceAvailable)
            {
                mOrder.PaymentCheckNumber = PaymentReferenceNumber;
            }
            else
            {
                mOrder.PaymentCheckNumber = string.Empty;
            }

            mOrder.SigneeName = SigneeName;

            // Shared ending for both the unchanged and the updated path. It clears the cached
            // pending order, starts the ticket print and the email/fax in the background, then
            // shows either a receipt-print prompt or a plain confirmation.
            Action deleteOrderCacheAndNavigateAction = () =>
            {
                ApplicationDataAccess.Delete(ApplicationDataAccessKeyType.Order);

                if (IsPrintReceiptDesired)
                {
                    _PrintPickingTicket();
                    _EmailFaxConfirmation();

                    // Accepting this dialog prints the receipt; `_HandlePrintingFinished` then
                    // continues to the receipt markup and navigation.
                    DialogManager.Show(new DialogMessage
                    {
                        Title = "Print Receipt",
                        Message = $"{OrderViewModel.Type} is confirmed." + Environment.NewLine + Environment.NewLine + "Please verify the receipt printer is on and ready.",
                        AcceptAction = _PrintReceipt,
                        ButtonAcceptText = "OK"
                    });
                }
                else
                {
                    _PrintPickingTicket();
                    _EmailFaxConfirmation();

                    DialogManager.Show(
                        new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Title = $"{OrderViewModel.Type} confirmed",
                            Message = $"{OrderViewModel.Type} is confirmed",
                            AcceptAction = _NavigateToMasterDetailPageAfterConfirmation
                        });
                }
            };

            // An order with deleted lines that would otherwise be selectable is forced into a
            // selection attempt, with an explanatory override text containing the formatted order
            // number.
            if (CurrentOrder.Instance.HasDeletedLines && _CanSelectOrder(false))
            {
                mOrder.OrderSelectionProcessingType = OrderSelectionProcessingType.AttemptSelection;
                mOrder.AutoSelectOverride = $"Order {DataFormatter.FormatOrderNumber(CurrentOrder.Instance.OrderNumber, CurrentOrder.Instance.SequenceNumber)} contains undelivered or deleted line(s)";
            }

            // The server update is skipped only when nothing relevant changed: not delivery mode,
            // same payment and price type, same reference when one applies, no selection attempt
            // and no override reason required.
            if (mOrder.MobileOrderMode != MobileOrderMode.Delivery &&
                mOrder.PaymentType == existingPaymentType &&
                existingPriceType == mOrder.TicketPriceType &&
                (!IsPaymentReferenceAvailable || mOrder.PaymentCheckNumber == existingPaymentCheckNumber) &&
                mOrder.OrderSelectionProcessingType != OrderSelectionProcessingType.AttemptSelection &&
                !IsAutoSelectOverrideReasonRequired)
            {
                deleteOrderCacheAndNavigateAction();
            }
            else
            {
                if (IsAutoSelectOverrideReasonRequired)
                {
                    // The chosen reason's description is stored; with none chosen, an empty string
                    // is stored.
                    mOrder.AutoSelectOverride = AutoSelectOverrideViewModel?.AutoSelectOverride.Description ?? string.Empty;
                }

                if (mOrder.MobileOrderMode == MobileOrderMode.Delivery)
                {
                    // Confirming in delivery mode marks the order delivered.
                    mOrder.HandheldStatus = HandheldOrderStatus.Delivered;
                }

                UserDialogs.ShowLoading($"Confirming {OrderViewModel.Type.ToLower()}...");
                mOrder.IgnoreExistingTagIds = true;
                var updateResult = await OrdersManager.UpdateOrder(mOrder, true);

                UserDialogs.HideLoading();

                if (updateResult.Success)
                {
                    // The returned order replaces `mOrder` before printing and emailing, so those
                    // use the server's copy.
                    _HandleUpdatedOrder(updateResult.Value);
                    deleteOrderCacheAndNavigateAction();
                }
                else if (updateResult.ErrorCode == ErrorCode.AuthorizationFailure)
                {
                    HandleAuthorizationFailure(NavigateForward);
                }
                else
                {
                    DialogManager.Show(
                        new DialogMessage
                        {
                            Title = $"{OrderViewModel.Type} Confirmation",
                            Message = $"{OrderViewModel.Type} confirmation failed: {updateResult.Message}",
                            ButtonAcceptText = "OK"
                        });

                    // On failure the payment and price types are put back, and the picker is moved
                    // back to match the order.
                    mOrder.PaymentType = existingPaymentType;
                    mOrder.TicketPriceType = existingPriceType;
                    if (PaymentType != mOrder.PaymentType.ToDescription())
                    {
                        PaymentType = mOrder.PaymentType.ToDescription();
                    }

                    // Only this failure path releases the save lock; success leaves it held while
                    // the screen navigates away.
                    ActionLockCoordinator.UnlockAction(BuildActionUri(mSaveCommand.Name));
                }
            }
        }

        private void _ConfirmCancel()
        {
            // Yes runs `_Cancel`; no releases the cancel lock after a delay.
            DialogManager.Show(new DialogQuestion
            {
                Title = $"Cancel {OrderViewModel.Type}",
                Message = $"Are you sure you want to cancel this {OrderViewModel.Type.ToLower()}?",
                IsYesNoAlert = true,
                AcceptAction = async () => await _Cancel(),
                DeclineAction = () => ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mCancelCommand.Name))
            });
        }

        private void _EmailFaxConfirmation()
        {
            // Email is sent only when ticked and the warning is hidden; fax only when ticked and
            // every number is valid.
            var includeEmail = EmailOrderConfirmation && _IsInvalidConfirmationEmailWarningImageHidden();
            var includeFax = FaxOrderConfirmation && _OrderConfirmationFaxNumbersAreValid();

            if (includeEmail || includeFax)
            {
                // Fire-and-forget: the request's result is not observed, and confirmation does not
                // wait for it.
                Task.Run(() =>
                         {
                             OrdersManager.EmailFaxConfirmation(
                                 new OrderConfirmationRequest
                                 {
                                     OrderId = mOrder.OrderId,
                                     EmailAddresses = includeEmail ? Email.ResolveEmailAddresses(OrderConfirmationEmail, ',') : new string[0],
                                     FaxNumbers = includeFax ? _GetOrderConfirmationFaxNumbers() : new string[0]
                                 });
                         });
            }
        }

        private Branch _GetOrderBranch()
        {
            // Matches the destination branch trimmed and case-insensitively, returning null when
            // none matches.
            return Array.Find(mBranches, branch => branch.BranchCode.StringsNullTrimMatchIgnoreCase(mOrder.DestinationBranch));
        }

        private string[] _GetOrderConfirmationFaxNumbers()
        {
            var orderConfirmationFaxNumbers = new string[0];

            // Null or empty text gives an empty array. Otherwise the text is split on ';' and each
            // part trimmed, so "a; b" becomes ["a", "b"].
            if (!string.IsNullOrEmpty(OrderConfirmationFax))
            {
                orderConfirmationFaxNumbers = OrderConfirmationFax.Split(';').Select(fax => fax.Trim()).ToArray();
            }

            return orderConfirmationFaxNumbers;
        }

        private OrderLinePaymentDetailsGroup _GetOrderLinesPaymentData()
        {
            // A single group headed "Item" with one row per order line, in display order.
            var orderLinePaymentDetailsGroup = new OrderLinePaymentDetailsGroup
            {
                Header = "Item",
                OrderLinePaymentDetailsItems = new List<OrderLinePaymentDetailsItem>()
            };

            foreach (var orderLine in MobileCore.Models.Extensions.OrderExtensions.GetDisplaySortedOrderLines(mOrder.OrderLines))
            {
                var decimalsInQuantity = orderLine.DecimalsInQuantity;
                orderLinePaymentDetailsGroup.OrderLinePaymentDetailsItems.Add(new OrderLinePaymentDetailsItem
                {
                    DecimalsInPrice = orderLine.DecimalsInPrice,
                    Description = orderLine.GetSupplierPart(),
                    IsIndustrialOrder = true,
                    OrderLineQuantity = orderLine.QuantityShipped.ToString(decimalsInQuantity),
                    OrderLineQuantityBackorder = orderLine.QuantityBackordered != 0 ? orderLine.QuantityBackordered.ToString(decimalsInQuantity) : string.Empty,
                    Owed = orderLine.GetExtendedPrice(),
                    Price = orderLine.GetPrice(),
                    Tax = orderLine.TotalTax
                });
            }

            return orderLinePaymentDetailsGroup;
        }

        /// <summary>
        /// The receipt in its plainest form, one text line each: the order and its number, the
        /// customer, each line's item, description and quantity with its lots or serial numbers,
        /// the totals (the customer's portion is what the customer pays) and the signee. A new
        /// label is taken each time.
        /// </summary>
        private IReceiptLabel _GetReceiptLabel()
        {
            var textLines = new List<string> { $"{OrderViewModel.Type} {OrderViewModel.FormattedOrderNumber}", $"{CurrentCustomer.Instance.CustomerCode} - {CurrentCustomer.Instance.GetFormattedName()}" };

            foreach (var orderLine in MobileCore.Models.Extensions.OrderExtensions.GetDisplaySortedOrderLines(mOrder.OrderLines))
            {
                textLines.Add($"{orderLine.GetSupplierPart()} {orderLine.Description} {orderLine.QuantityShipped.ToString(orderLine.DecimalsInQuantity)}");
                // Lots, gas serial numbers and hardgood serial numbers are indented under their
                // line; a null collection adds nothing.
                textLines.AddRange(orderLine.Lots?.Select(lot => $"  Lot {lot.LotNumber} {lot.Quantity.ToString(orderLine.DecimalsInQuantity)}") ?? new string[0]);
                textLines.AddRange(orderLine.GasSerialNumbers?.Select(serialNumber => $"  Serial {serialNumber.GasSerialNumber}") ?? new string[0]);
                textLines.AddRange(orderLine.HardgoodSerialNumbers?.Select(serialNumber => $"  Serial {serialNumber.SerialNumber}") ?? new string[0]);
            }

            textLines.Add($"Items {OrderViewModel.ItemTotalWithNoTax}");
            textLines.Add($"Discount {OrderViewModel.Discount}");
            textLines.Add($"Charges {OrderViewModel.TotalCharges}");
            textLines.Add($"Tax {OrderViewModel.TotalTax}");
            textLines.Add($"Total {OrderViewModel.TotalCustomerPortion}");
            if (!string.IsNullOrWhiteSpace(mOrder.SigneeName))
            {
                textLines.Add($"Signed by {mOrder.SigneeName}");
            }

            var receiptLabel = IocServiceProvider.Current.GetInstanceWithoutCaching<IReceiptLabel>();
            // All text goes into one left-justified multi-line block in the default printer font
            // at offset 0, 0.
            receiptLabel.AddMultiLineTextBlocks(textLines, ZplFont.DefaultPrinterFont, ZplTextJustification.Left, 0, 0, BlockJustification.Left, false);

            return receiptLabel;
        }

        /// <summary>
        /// The printed label's markup when there was a print; otherwise, when a receipt is
        /// expected, the markup of the receipt label built now.
        /// </summary>
        private ReceiptMarkup _GetReceiptMarkup()
        {
            return mReceiptMarkup ?? (_IsReceiptExpected() ? _GetReceiptLabel().ToReceiptMarkup() : null);
        }

        /// <summary>
        /// A receipt is expected when one is printed, signed, paid by card or emailed.
        /// </summary>
        private bool _IsReceiptExpected()
        {
            return IsPrintReceiptDesired || IsSignatureSet || _IsCreditCardReceiptRequired() || IsEmailReceiptDesired;
        }

        private void _HandlePrintingFinished(PrintedLabel printedLabel)
        {
            // Only a successful print keeps markup. A failed print still navigates, and
            // `_NavigateToMasterDetailPageAfterConfirmation` then builds the markup from a new
            // label.
            if (printedLabel.Success)
            {
                var receiptLabel = printedLabel?.ReceiptLabel;

                // A processed card payment's own receipt label is appended to the printed label
                // when both exist.
                if (_IsCreditCardReceiptRequired())
                {
                    if (mOrder.CreditCardPaymentInformation?.ReceiptLabel != null && receiptLabel != null)
                    {
                        receiptLabel.Append(mOrder.CreditCardPaymentInformation.ReceiptLabel, true);
                    }
                }

                mReceiptMarkup = receiptLabel?.ToReceiptMarkup();
                _NavigateToMasterDetailPageAfterConfirmation();
            }
            else
            {
                _NavigateToMasterDetailPageAfterConfirmation();
            }
        }

        private void _HandleUpdatedOrder(Order order)
        {
            // The server's order lacks local-only state. The signature points, payment type, mode,
            // card information and price type are taken from the old order before it is replaced.
            var signaturePoints = mOrder.SignaturePoints;
            var paymentType = mOrder.PaymentType;
            var mobileOrderMode = mOrder.MobileOrderMode;
            var creditCardPaymentInformation = mOrder.CreditCardPaymentInformation;
            var ticketPriceType = mOrder.TicketPriceType;

            mOrder = order;
            mOrder.CreditCardPaymentInformation = creditCardPaymentInformation;
            mOrder.Customer = CurrentCustomer.Instance;
            mOrder.PaymentType = paymentType;
            mOrder.TicketPriceType = ticketPriceType;
            // Signee name and image come from this view model's properties, not from the old
            // order.
            mOrder.SigneeName = SigneeName;
            mOrder.SignatureImage = Signature;
            mOrder.SignaturePoints = signaturePoints;
            mOrder.MobileOrderMode = mobileOrderMode;
            // The replacement stays marked as needing confirmation and is saved locally, so a
            // reopened screen resumes it.
            mOrder.NeedsConfirmed = true;
            ApplicationDataAccess.InsertPendingOrder(mOrder);

            // The helper is repointed so later delivery charge edits act on the new order; the
            // notification is posted to the main thread.
            OrderViewModel = new OrderViewModel(mOrder, true);
            mDeliveryChargeHelper.Order = mOrder;
            ThreadCoordinator.BeginInvokeOnMainThread(() => RaisePropertyChanged(() => OrderViewModel));
        }

        private void _InitalizeShipVia()
        {
            mShipVias = ApplicationDataAccess.SelectShipVias().ToList();

            var orderShipViaIsDefined = mOrder.ShipVia != null && !string.IsNullOrWhiteSpace(mOrder.ShipVia.Key);

            // Applies only when the order carries a ship via with a non-blank key; otherwise the
            // selection stays null.
            if (orderShipViaIsDefined)
            {
                var savedShipVia = mShipVias.Find(via => via.Key.Matches(mOrder.ShipVia.Key));

                if (savedShipVia != null)
                {
                    // The backing field is set directly so the `SelectedShipVia` setter does not
                    // send an update to the server during setup.
                    mSelectedShipVia = savedShipVia;
                }
                else
                {
                    // A ship via unknown to local data is kept, and added to the list so the list
                    // page can show it.
                    mSelectedShipVia = mOrder.ShipVia;
                    mShipVias.Add(mOrder.ShipVia);
                }
            }

            // Changing is allowed only when the order has a ship via and at least one option is
            // defined.
            CanChangeShipVia = orderShipViaIsDefined && mShipVias.Any(via => via.IsDefined);
        }

        private void _InitializeConfirmationEmails()
        {
            // Candidates, in order: addresses stored on the order, the customer's electronic form
            // address, the collate override and the customer's own address. They are split on
            // commas, validated and de-duplicated.
            var confirmationEmailAddresses = _ResolveValidEmailAddresses(new List<string>
            {
                mOrder.ConfirmationEmailAddresses,
                CurrentCustomer.Instance.ElectronicCustomerForm.OrderConfirmationEmail,
                CurrentCustomer.Instance.CollateFormEmailOverride,
                CurrentCustomer.Instance.EmailAddress
            });

            // An order without stored addresses defaults to the first candidate, ticked only if
            // email/fax is allowed and the customer's form asks for it. Stored addresses are used
            // as they are, ticked when they are all valid.
            var useCustomerEmailAddresses = string.IsNullOrEmpty(mOrder.ConfirmationEmailAddresses);
            mOrderConfirmationEmail = (useCustomerEmailAddresses ? confirmationEmailAddresses.FirstOrDefault() : mOrder.ConfirmationEmailAddresses) ?? string.Empty;
            // Fields are written directly so the property setters do not raise save updates
            // mid-initialization; the warning is then computed explicitly.
            mEmailOrderConfirmation = useCustomerEmailAddresses ? AllowEmailFax && CurrentCustomer.Instance.ElectronicCustomerForm.EmailOrderConfirmation : Email.AreEmailAddressesValid(mOrderConfirmationEmail, ',');
            _SetConfirmationEmailWarningImageOpacity();

            mConfirmationEmailPopupViewModel.ApplySelectedItems = _SetSelectedConfirmationEmails;

            var confirmationEmailAddress = confirmationEmailAddresses.Select(
                email => new SelectListPopupItemInfo
                {
                    Value = email,
                    IsSelected = mOrderConfirmationEmail?.Contains(email) ?? false
                }).ToArray();

            mConfirmationEmailPopupViewModel.Initialize(confirmationEmailAddress);
        }

        private void _InitializeConfirmationFaxes()
        {
            // Fax candidates come from `_ResolveFaxNumbersForCustomer`, with any numbers already
            // stored on the order placed first.
            var faxNumbers = _ResolveFaxNumbersForCustomer();

            var useCustomerFaxNumbers = string.IsNullOrEmpty(mOrder.ConfirmationFaxNumbers);
            mOrderConfirmationFax = (useCustomerFaxNumbers ? faxNumbers?.FirstOrDefault() : mOrder.ConfirmationFaxNumbers) ?? string.Empty;
            // An order without stored numbers is ticked from the customer's form, as long as
            // email/fax is allowed. Stored numbers are ticked when at least one of them is valid,
            // which is looser than the all-valid rule used for the warning.
            mFaxOrderConfirmation = useCustomerFaxNumbers ? AllowEmailFax && CurrentCustomer.Instance.ElectronicCustomerForm.FaxOrderConfirmation : mOrder.ConfirmationFaxNumbers.Split(';').Select(fax => fax.NullTrim()).Any(_IsFaxNumberValid);

            _SetConfirmationFaxWarningImageOpacity();
            mFaxPopupViewModel.ApplySelectedItems = _SetSelectedConfirmationFaxes;

            var fax = faxNumbers.Select(
                email => new SelectListPopupItemInfo
                {
                    Value = email,
                    IsSelected = mOrderConfirmationFax?.Contains(email) ?? false
                }).ToArray();

            mFaxPopupViewModel.Initialize(fax);
        }

        private void _InitializePaymentTypes()
        {
            mPaymentTypes = new List<string>();
            var hostedPaymentIsSupported = false;

            // Card payment is checked only for non-quotes when a card system is configured.
            if (!OrderViewModel.IsQuote && StaticConfiguration.Order.CreditCardSystem != CreditCardSystemType.None)
            {
                var orderBranch = _GetOrderBranch();

                // Hosted card payment needs a merchant on the destination branch that is either
                // Verifone, or ElementPs with the default user or the logged-in user's name.
                hostedPaymentIsSupported = orderBranch?.Merchant != null &&
                                           ((orderBranch.Merchant.MerchantType == MerchantType.ElementPs
                                             && (orderBranch.Merchant.IsDefaultUser || orderBranch.Merchant.UserId.StringsNullTrimMatchIgnoreCase(ViewModelHelper.LocalSettings.UserName))) ||
                                            orderBranch.Merchant.MerchantType == MerchantType.Verifone);
            }

            // Options appear in the order Charge, Cash, Check, then Credit Card. Generic cash
            // customers get no Charge option.
            if (!CurrentCustomer.Instance.IsGenericCashCustomer())
            {
                mPaymentTypes.Add(mChargePayment);
            }

            mPaymentTypes.Add(mCashPayment);
            mPaymentTypes.Add(mCheckPayment);

            if (hostedPaymentIsSupported)
            {
                mPaymentTypes.Add(mCreditCardPayment);
            }

            // The order's own payment type is then selected, if it is among these four.
            SetDefaultPaymentType();
        }

        private void _InitializeReceiptEmails()
        {
            // Receipt candidates are only the order's stored receipt addresses and the customer's
            // address.
            var receiptEmailAddresses = _ResolveValidEmailAddresses(new List<string>
            {
                mOrder.ReceiptEmailAddresses,
                CurrentCustomer.Instance.EmailAddress
            });

            var useCustomerEmailAddresses = string.IsNullOrEmpty(mOrder.ReceiptEmailAddresses);
            mReceiptEmailAddress = (useCustomerEmailAddresses ? receiptEmailAddresses.FirstOrDefault() : mOrder.ReceiptEmailAddresses) ?? string.Empty;
            // Receipt email starts ticked only when the order already stored receipt addresses
            // that are all valid; the customer's default address never ticks it.
            mIsEmailReceiptDesired = !useCustomerEmailAddresses && Email.AreEmailAddressesValid(mReceiptEmailAddress, ',');
            _SetReceiptEmailWarningImageOpacity();

            mReceiptEmailPopupViewModel.ApplySelectedItems = _SetSelectedReceiptEmails;

            var confirmationEmailAddress = receiptEmailAddresses.Select(
                email => new SelectListPopupItemInfo
                {
                    Value = email,
                    IsSelected = mReceiptEmailAddress?.Contains(email) ?? false
                }).ToArray();

            mReceiptEmailPopupViewModel.Initialize(confirmationEmailAddress);
        }

        private bool _IsCreditCardReceiptRequired()
        {
            // A card receipt is needed only when Credit Card is chosen and a payment has actually
            // been stored.
            return string.Equals(PaymentType, mCreditCardPayment, StringComparison.CurrentCultureIgnoreCase) && !CreditCardHasNotBeenProcessed;
        }

        private bool _IsFaxNumberValid(string faxNumber)
        {
            // Formatting is ignored: "(123) 555-1234" reduces to "1235551234", which has 10 digits
            // and is valid. Fewer than 10 digits, or too many to fit a long, fail.
            var digitsOnly = faxNumber.RemoveNonDigits();

            return digitsOnly.Length >= 10 && long.TryParse(digitsOnly, out _);
        }

        private bool _IsInvalidConfirmationEmailWarningImageHidden()
        {
            return ConfirmationEmailWarningImageOpacity == 0;
        }

        private bool _IsSignatureSectionComplete()
        {
            // When no signature is required this always passes; otherwise it needs both a
            // non-empty signee name and signature data.
            return !IsSignatureRequired || (!string.IsNullOrEmpty(SigneeName) && IsSignatureSet);
        }

        private void _LoadCreditCardPaymentInformation(CreditCardPaymentInformation creditCardPaymentInformation)
        {
            if (creditCardPaymentInformation != null)
            {
                // A card result fixes the payment type to Credit Card on the order, saves the
                // pending order and replaces the picker with the card display.
                mOrder.CreditCardPaymentInformation = creditCardPaymentInformation;
                mOrder.PaymentType = OrderPaymentType.CreditCard;
                ApplicationDataAccess.InsertPendingOrder(mOrder);
                _UpdateUiForCreditCardPayment(creditCardPaymentInformation);

                RaisePropertyChanged(() => PaymentTypeDisplay);
                RaisePropertyChanged(() => ShowPaymentPicker);
                RaisePropertyChanged(() => CreditCardHasNotBeenProcessed);
            }
            else if (CreditCardPaymentTypeSelected && mOrder.CreditCardPaymentInformation == null)
            {
                SetDefaultPaymentType();
            }
        }

        private void _LoadData()
        {
            // `OrderViewModel` is rebuilt first, because the rest of this method and many
            // properties read it.
            OrderViewModel = new OrderViewModel(mOrder, true);
            RaisePropertyChanged(() => OrderViewModel);

            // The helper gets callbacks to mark editing finished, to send a parsed charge to the
            // server, and to show a charge value.
            mDeliveryChargeHelper = new DeliveryChargeHelper(() => NotEditingDeliveryCharge = true, _UpdateDeliveryCharge, deliveryCharge => DeliveryCharge = deliveryCharge, mOrder);
            mDeliveryChargeHelper.ResetNotEditingDeliveryCharge();
            DeliveryCharge = OrderViewModel.DeliveryCharge;

            PageTitle = OrderViewModel.Type + " Confirmation";

            _UpdatePaymentAmounts();
            // Payment amounts come first so `IsPaymentAllowed` is current before the payment types
            // and their default are set.
            _InitializePaymentTypes();

            if (OrderViewModel.Order.IsQuote && StaticConfiguration.Order.DoExtendPriceOnQuotePickingTickets)
            {
                // Written to the field directly, because the `SelectedPriceType` setter refuses
                // writes for such quotes.
                mSelectedPriceType = PickingTicketPriceType.Extended;
            }

            // Email/fax needs either a non-quote or quote confirmations switched on, a customer
            // whose electronic form allows sending, and a mode other than delivery. It is set
            // before the three initializers, which read it.
            AllowEmailFax = ((mOrder.IsQuote && StaticConfiguration.Order.IsOrderConfirmationForQuotesActivated) || !mOrder.IsQuote) &&
                            !CurrentCustomer.Instance.ElectronicCustomerForm.DoNotSend &&
                            mOrder.MobileOrderMode != MobileOrderMode.Delivery;

            _InitializeReceiptEmails();
            _InitializeConfirmationEmails();
            _InitializeConfirmationFaxes();
        }

        private void _LoadSignature(Signature signature)
        {
            // A missing image becomes an empty array, which `IsSignatureSet` treats as no
            // signature.
            Signature = signature.Image != null ? signature.Image.ToArray() : new List<byte>().ToArray();
            mOrder.SignatureImage = Signature;
            // Points are copied into new `SignaturePoint` objects, or an empty list when there are
            // none, and the order is saved as pending.
            mOrder.SignaturePoints = signature.Points != null && signature.Points.Any()
                                         ? signature.Points.Select(point => new SignaturePoint(point.XPos, point.YPos)).ToList()
                                         : new List<SignaturePoint>();
            ApplicationDataAccess.InsertPendingOrder(mOrder);
            RaisePropertyChanged(() => SigneeNamePlaceHolder);
        }

        private void _NavigateToMasterDetailPage()
        {
            // Clears the locally cached pending order and leaves new-order mode before making the
            // master detail page the navigation root.
            ApplicationDataAccess.Delete(ApplicationDataAccessKeyType.Order);

            ViewModelHelper.LocalSettings.IsNewOrderMode = false;
            NavigateForwardAndMakeRoot(DestinationMappings.MasterDetailPage, new MasterDetailPageModel { ApplicationModeType = ViewModelHelper.LocalSettings.ApplicationModeType });
        }

        private void _NavigateToMasterDetailPageAfterConfirmation()
        {
            // Uses the markup from a successful print, or builds new markup when a receipt is
            // expected. When neither applies, it navigates straight away.
            mReceiptMarkup = _GetReceiptMarkup();

            if (mReceiptMarkup != null)
            {
                // The receipt markup is sent to the server, and `_SaveReceiptMarkup` handles the
                // navigation.
                _SaveReceiptMarkup();
            }
            else if (_IsReceiptExpected())
            {
                // A receipt was expected but no markup exists, so the user is told before
                // navigating.
                DialogManager.Show(
                    new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Title = "Receipt Markup Data Issue",
                        Message = $"{OrderViewModel.Type} is confirmed, but necessary receipt markup data has not been created.",
                        AcceptAction = _NavigateToMasterDetailPage
                    });
            }
            else
            {
                _NavigateToMasterDetailPage();
            }
        }

        private bool _OrderConfirmationFaxNumbersAreValid()
        {
            var orderConfirmationFaxNumbers = _GetOrderConfirmationFaxNumbers();
            // An empty list fails, so a ticked fax with no numbers is invalid.
            return orderConfirmationFaxNumbers.Length != 0 && orderConfirmationFaxNumbers.All(_IsFaxNumberValid);
        }

        private void _PrintPickingTicket()
        {
            if (IsPrintPickingTicketDesired)
            {
                // Fire-and-forget: the print request is not awaited. It uses the current printer's
                // number and the price type that `_Confirm` stored on the order.
                Task.Run(
                    () =>
                    {
                        OrdersManager.PrintPickingTicket(
                            new PrintPickingTicketRequest
                            {
                                OrderId = mOrder.OrderId,
                                PrinterNumber = PrinterViewModel.Printer.PrinterNumber,
                                TicketPriceType = mOrder.TicketPriceType
                            });
                    });
            }
        }

        /// <summary>
        /// Prints the confirmed order's receipt; _HandlePrintingFinished keeps the printed label's
        /// markup and navigates.
        /// </summary>
        private void _PrintReceipt()
        {
            var printInfo = new PrintInfo
            {
                ReceiptLabelGenerator = printerModel => _GetReceiptLabel(),
                PrintCount = 1,
                FinishedAction = _HandlePrintingFinished
            };

            PrintManager.Print(printInfo);
        }

        private void _RaiseCanExecuteChanged()
        {
            // Central refresh after anything that affects save, cancel or the selection and
            // override state.
            SaveCommand.RaiseCanExecuteChanged();
            CancelCommand.RaiseCanExecuteChanged();

            RaisePropertyChanged(() => CanSelectOrder);
            RaisePropertyChanged(() => IsAutoSelectOverrideReasonRequired);
            RaisePropertyChanged(() => AutoSelectOverrideIsInvalid);
            RaisePropertyChanged(() => ShouldDisableAutoSelectOverrideSelection);
            RaisePropertyChanged(() => SelectedShipVia);
        }

        private string[] _ResolveFaxNumbersForCustomer()
        {
            // The customer's numeric fax fields are used, skipping 0 and missing values. Each
            // becomes digits only, and an 11-digit number loses its first digit, so 11235551234
            // becomes 1235551234.
            var faxNumbers = new[] { CurrentCustomer.Instance.ElectronicCustomerForm.OrderConfirmationFax, CurrentCustomer.Instance.CollateFormFaxOverride ?? 0, CurrentCustomer.Instance.FaxNumber ?? 0 }
                             .Where(fax => fax != 0)
                             .Select(
                                 fax =>
                                 {
                                     var faxNumber = fax.ToString(0).RemoveNonDigits();
                                     if (faxNumber.Length == 11)
                                     {
                                         faxNumber = faxNumber.Substring(1);
                                     }

                                     return faxNumber;
                                 })
                             .ToList();

            if (!string.IsNullOrEmpty(mOrder.ConfirmationFaxNumbers))
            {
                var existingOrderFaxNumbersAsArray = mOrder.ConfirmationFaxNumbers.Split(';');
                // Numbers already stored on the order go to the front of the list.
                faxNumbers.InsertRange(0, existingOrderFaxNumbersAsArray);
            }

            // Invalid numbers are dropped, the rest are phone-formatted, and duplicates are
            // removed after formatting, so the same number in two forms appears once.
            return faxNumbers.Where(_IsFaxNumberValid).Select(fax => fax.FormatPhoneNumber()).Distinct().ToArray();
        }

        private string[] _ResolveValidEmailAddresses(List<string> emailAdresses)
        {
            // Entries holding several comma-separated addresses are removed and their split parts
            // appended at the end. For example, entries "A,B" and "C" become C, A, B before
            // validation.
            var emailAddressesContainedInStrings = emailAdresses.Where(email => !string.IsNullOrEmpty(email.NullTrim()) && email.Contains(',')).ToArray();
            if (emailAddressesContainedInStrings.Length > 0)
            {
                emailAdresses.RemoveRange(emailAddressesContainedInStrings);
                emailAdresses.AddRange(emailAddressesContainedInStrings.SelectMany(email => email.ReduceWhitespace().Split(',')));
            }

            // Blank and invalid addresses are dropped, and duplicates are removed ignoring case.
            return emailAdresses.Where(email => !string.IsNullOrEmpty(email.NullTrim()) && Email.IsValidEmailAddress(email)).Distinct(StringComparer.InvariantCultureIgnoreCase).ToArray();
        }

        private async void _SaveReceiptMarkup()
        {
            UserDialogs.ShowLoading("Saving receipt data...");

            // A single receipt record carries the markup, whether to email it, and the recipient
            // addresses combined into one string.
            DeliveryReceipt[] deliveryReceipts =
            {
                new DeliveryReceipt
                {
                    EmailReceipt = IsEmailReceiptDesired,
                    OrderId = mOrder.OrderId,
                    ReceiptMarkup = mReceiptMarkup,
                    RecipientEmailAddress = ReceiptEmailAddress.FormatMultipleEmailsAsOneString()
                }
            };

            var saveReceiptMarkupResult = await OrdersManager.SaveReceiptMarkup(deliveryReceipts);
            UserDialogs.HideLoading();

            switch (saveReceiptMarkupResult)
            {
                case Result result when result.Success:
                    _NavigateToMasterDetailPage();
                    break;
                case Result result when result.ErrorCode == ErrorCode.AuthorizationFailure:
                    HandleAuthorizationFailure(NavigateForward);
                    break;
                // Any other failure offers a retry, which calls this method again; declining
                // navigates away without saving the receipt.
                default:
                    DialogManager.Show(
                        new DialogQuestion
                        {
                            Title = "Saving Receipt Failed",
                            Message = "Would you like to attempt saving the receipt to TIMS again?",
                            IsYesNoAlert = true,
                            AcceptAction = _SaveReceiptMarkup,
                            DeclineAction = _NavigateToMasterDetailPage
                        });

                    break;
            }
        }

        private void _SetConfirmationEmailWarningImageOpacity()
        {
            // The warning shows only when the box is ticked and the comma-separated addresses are
            // not all valid.
            ConfirmationEmailWarningImageOpacity = EmailOrderConfirmation && !Email.AreEmailAddressesValid(OrderConfirmationEmail, ',') ? 1 : 0;
            ConfirmationEmailInvalidCommand.RaiseCanExecuteChanged();
        }

        private void _SetConfirmationFaxWarningImageOpacity()
        {
            // The warning shows only when the box is ticked and the fax list is empty or contains
            // an invalid number.
            ConfirmationFaxWarningImageOpacity = FaxOrderConfirmation && !_OrderConfirmationFaxNumbersAreValid() ? 1 : 0;
            ConfirmationFaxInvalidCommand.RaiseCanExecuteChanged();
        }

        private void _SetDefaultOrderSelectState()
        {
            // The default follows configuration: the front-mode flag for new orders and the
            // change-mode flag for existing ones, only when selection is possible. Because it goes
            // through the `IsOrderSelected` setter, the order's selection fields are written too.
            IsOrderSelected = CanSelectOrder && (mOrder.OrderState == ObjectStateType.New ? StaticConfiguration.Order.DoDefaultSelectFlagInFrontMode : StaticConfiguration.Order.DoDefaultSelectFlagInChangeMode);
        }

        private void _SetReceiptEmailWarningImageOpacity()
        {
            ReceiptEmailWarningImageOpacity = IsEmailReceiptDesired && !Email.AreEmailAddressesValid(ReceiptEmailAddress, ',') ? 1 : 0;
            ReceiptEmailInvalidCommand.RaiseCanExecuteChanged();
        }

        private void _SetSelectedConfirmationEmails(string[] emails)
        {
            // Popup callback. The chosen addresses are comma-joined, stored on the order,
            // validated and saved locally as pending.
            OrderConfirmationEmail = string.Join(",", emails);

            mOrder.ConfirmationEmailAddresses = OrderConfirmationEmail;
            _SetConfirmationEmailWarningImageOpacity();
            SaveCommand.RaiseCanExecuteChanged();
            ApplicationDataAccess.InsertPendingOrder(mOrder);
        }

        private void _SetSelectedConfirmationFaxes(string[] faxNumbers)
        {
            // Joined with "; " so `_GetOrderConfirmationFaxNumbers` can split on ';' and trim each
            // part back.
            OrderConfirmationFax = string.Join("; ", faxNumbers);

            mOrder.ConfirmationFaxNumbers = OrderConfirmationFax;
            _SetConfirmationFaxWarningImageOpacity();
            SaveCommand.RaiseCanExecuteChanged();
            ApplicationDataAccess.InsertPendingOrder(mOrder);
        }

        private void _SetSelectedReceiptEmails(string[] emails)
        {
            // Popup callback for receipt addresses; it mirrors the confirmation email handling.
            ReceiptEmailAddress = string.Join(",", emails);

            mOrder.ReceiptEmailAddresses = ReceiptEmailAddress;
            _SetReceiptEmailWarningImageOpacity();
            SaveCommand.RaiseCanExecuteChanged();
            ApplicationDataAccess.InsertPendingOrder(mOrder);
        }

        private void _ShowInvalidEmailDialog()
        {
            DialogManager.Show(new DialogMessage
            {
                Title = "Invalid Email Address",
                Message = "Enter a valid email address",
                ButtonAcceptText = "OK",
                AcceptAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri("DefaultTimsRelayCommandName"))
            });
        }

        private void _ShowInvalidFaxDialog()
        {
            DialogManager.Show(new DialogMessage
            {
                Title = "Invalid Fax Number",
                Message = "Fax number must be 10 digits.\nEx. (123) 555-1234",
                ButtonAcceptText = "OK",
                AcceptAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(FaxInvalidCommand.Name))
            });
        }

        private async void _UpdateDeliveryCharge(decimal deliveryCharge)
        {
            // The new charge is applied to the order before the update so the server receives it,
            // and the old value is kept for rollback.
            var existingDeliveryCharge = mOrder.DeliveryCharge;
            mOrder.DeliveryCharge = deliveryCharge;

            // Selection processing is suspended for this update and restored from
            // `IsOrderSelected` once the call returns.
            mOrder.OrderSelectionProcessingType = OrderSelectionProcessingType.DoNotProcessSelection;
            UserDialogs.ShowLoading("Updating delivery charge...");
            mOrder.IgnoreExistingTagIds = true;
            var updateDeliveryChargeResult = await OrdersManager.UpdateOrder(mOrder, true);
            mOrder.OrderSelectionProcessingType = IsOrderSelected ? OrderSelectionProcessingType.AttemptSelection : OrderSelectionProcessingType.DoNotSelect;
            UserDialogs.HideLoading();

            if (updateDeliveryChargeResult.Success)
            {
                // Success replaces the order and recomputes the payment amounts and line details.
                _HandleUpdatedOrder(updateDeliveryChargeResult.Value);
                _UpdatePaymentAmounts();
            }
            else if (updateDeliveryChargeResult.ErrorCode == ErrorCode.AuthorizationFailure)
            {
                // Both failure paths put the old charge back on the order.
                mOrder.DeliveryCharge = existingDeliveryCharge;
                HandleAuthorizationFailure(NavigateForward);
            }
            else
            {
                mOrder.DeliveryCharge = existingDeliveryCharge;
                DialogManager.Show(
                    new DialogMessage
                    {
                        Title = "Delivery Charge Update Failure",
                        Message = string.Format("Delivery charge update failed: {0}\r\n\r\nDelivery charge entry will be reset.", updateDeliveryChargeResult.Message),
                        ButtonAcceptText = "OK"
                    });
            }

            // The entry is always reloaded from `OrderViewModel` on the main thread, and the
            // editing flag is reset, so a failed edit shows the previous charge.
            ThreadCoordinator.BeginInvokeOnMainThread(
                () =>
                {
                    DeliveryCharge = OrderViewModel.DeliveryCharge;
                    mDeliveryChargeHelper.ResetNotEditingDeliveryCharge();
                });
        }

        private void _UpdatePaymentAmounts()
        {
            // Payment is allowed only when the customer's portion is positive; zero or a credit
            // disables it.
            IsPaymentAllowed = mOrder.GetTotalCustomerPortion() > 0;
            OrderLinePaymentDetailsGroups = new ObservableCollection<OrderLinePaymentDetailsGroup> { _GetOrderLinesPaymentData() };

            RaisePropertyChanged(() => OrderViewModel);
        }

        private async void _UpdateShipVia()
        {
            // The entry for the order's current, previous ship via is kept for rollback.
            var savedShipVia = mShipVias.First(via => via.Key.Matches(mOrder.ShipVia.Key));
            // The delivery charge is reset on the server for the new ship via, and selection is
            // not processed during this update; both flags are put back afterwards.
            mOrder.DoResetDeliveryCharge = true;
            // A copy is sent, so the selected list entry is not shared with the order.
            mOrder.ShipVia = ModelCopier.Copy(mSelectedShipVia);
            mOrder.OrderSelectionProcessingType = OrderSelectionProcessingType.DoNotProcessSelection;
            UserDialogs.ShowLoading("Updating ship via...");
            var updateOrderResult = await OrdersManager.UpdateOrder(mOrder, true);
            UserDialogs.HideLoading();
            mOrder.DoResetDeliveryCharge = false;
            mOrder.OrderSelectionProcessingType = IsOrderSelected ? OrderSelectionProcessingType.AttemptSelection : OrderSelectionProcessingType.DoNotSelect;

            // Counts as success only when the server returns a ship via whose key differs from the
            // previous one. Example: switching from key A to B and getting B back succeeds;
            // getting A back is treated as a failure and reverted.
            if (updateOrderResult.Success && updateOrderResult.Value?.ShipVia != null && !savedShipVia.Key.Matches(updateOrderResult.Value.ShipVia.Key))
            {
                // An undefined previous entry, added from the order by `_InitalizeShipVia`, is
                // dropped from the list once replaced.
                if (!savedShipVia.IsDefined)
                {
                    mShipVias.Remove(savedShipVia);
                }

                _HandleUpdatedOrder(updateOrderResult.Value);
                _UpdatePaymentAmounts();
            }
            else
            {
                // The rollback writes the field directly so the setter does not start another
                // update.
                mOrder.ShipVia = ModelCopier.Copy(savedShipVia);
                mSelectedShipVia = savedShipVia;

                RaisePropertyChanged(() => SelectedShipViaDescription);
                RaisePropertyChanged(() => IsSelectedShipViaDefined);

                // Authorization failures are reverted silently, without a dialog.
                if (updateOrderResult.ErrorCode != ErrorCode.AuthorizationFailure)
                {
                    DialogManager.Show(
                        new DialogMessage
                        {
                            Title = "Ship Via Update Failure",
                            Message = string.Format("Ship Via update failed: {0}\r\n\r\nShip Via will be reset.", updateOrderResult.Message),
                            ButtonAcceptText = "OK"
                        });
                }
            }

            // The delivery charge may change with the ship via, so the displayed charge is
            // refreshed in both cases.
            ThreadCoordinator.BeginInvokeOnMainThread(() => DeliveryCharge = OrderViewModel.DeliveryCharge);
        }

        private void _UpdateUiForCreditCardPayment(CreditCardPaymentInformation creditCardPaymentInformation)
        {
            // Shows the card type and the formatted card number separated by two spaces. No
            // notification is raised here; `_LoadCreditCardPaymentInformation` raises it.
            PaymentTypeDisplay = string.Format("{0}  {1}", creditCardPaymentInformation.ReceiptCreditCardInformation.CardType, DataFormatter.FormatCardNumber(creditCardPaymentInformation.ReceiptCreditCardInformation.CardNumber));
        }

        /// <summary>
        /// Each service property returns the lazily resolved instance from its `LazyDependency`
        /// field.
        /// </summary>
        protected IApplicationDataAccess ApplicationDataAccess
        {
            get { return mApplicationDataAccess.Value; }
        }

        protected IBranchDataAccess BranchDataAccess
        {
            get { return mBranchDataAccess.Value; }
        }

        protected IConfigurationManager ConfigurationManager
        {
            get { return mConfigurationManager.Value; }
        }

        protected IEmail Email
        {
            get { return mEmail.Value; }
        }

        protected IOrdersManager OrdersManager
        {
            get { return mOrdersManager.Value; }
        }

        protected IPrintManager PrintManager
        {
            get { return mPrintManager.Value; }
        }
    }
}
