using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.Interfaces.ZebraPrinting;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.ZebraPrinting;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts;
using IxreVio.MobileCore.ViewModels.CreditCard;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard;

namespace IxreVio.MobileCore.ViewModels.CreditCard
{
    /// <summary>
    /// Base implementation of the Credit Card view model
    /// </summary>
    public abstract class BaseCreditCardPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// A regular expression to validate AMEX credit cards
        /// </summary>
        private static Regex AMEX_REGEX = new Regex("^3[47][0-9]{13}$");

        /// <summary>
        /// A regular expression to validate Diners credit cards
        /// </summary>
        private static Regex DINERS_REGEX = new Regex("^3(?:0[0-5]|[68][0-9])[0-9]{11}$");

        /// <summary>
        /// A regular expression to validate Discover credit cards
        /// </summary>
        private static Regex DISCOVER_REGEX = new Regex("^6(?:011|5[0-9]{2})[0-9]{12}$");

        /// <summary>
        /// A regular expression to validate MasterCard credit cards
        /// </summary>
        private static Regex MASTER_CARD_REGEX = new Regex("^5[1-5][0-9]{14}$");

        /// <summary>
        /// A regular expression to validate any supported credit card
        /// </summary>
        private static Regex VALID_CARD_REGEX = new Regex("^(?:4[0-9]{12}(?:[0-9]{3})?|5[1-5][0-9]{14}|2[0-9]{15}|6(?:011|5[0-9][0-9])[0-9]{12}|3[47][0-9]{13}|3(?:0[0-5]|[68][0-9])[0-9]{11}|(?:2131|1800|35\\d{3})\\d{11})$");

        /// <summary>
        /// A regular expression to validate Visa credit cards
        /// </summary>
        private static Regex VISA_REGEX = new Regex("^4[0-9]{12}(?:[0-9]{3})?$");

        /// <summary>
        /// The global settings
        /// </summary>
        private readonly LazyDependency<IGlobalSettings> mGlobalSettings = new LazyDependency<IGlobalSettings>();

        /// <summary>
        /// The name on the credit card for a new entry
        /// </summary>
        private string mCardholder;

        /// <summary>
        /// The credit card number for a new entry
        /// </summary>
        private string mCardNumber;

        /// <summary>
        /// The choose auto pay command
        /// </summary>
        private TimsRelayCommand mChooseAutoPayCommand;

        /// <summary>
        /// The credit card type for a new entry
        /// </summary>
        private int mCreditCardTypeIndex;

        /// <summary>
        /// The supported credit card types
        /// </summary>
        private List<string> mCreditCardTypes;

        /// <summary>
        /// The get signature command
        /// </summary>
        private TimsRelayCommand mGetSignatureCommand;

        /// <summary>
        /// The command to get the max amount
        /// </summary>
        private TimsRelayCommand mMaxAmountCommand;

        /// <summary>
        /// A flag to indicate whether the preauth  has been processed
        /// </summary>
        private bool mPaymentHasBeenProcessed;

        /// <summary>
        /// The process payment command
        /// </summary>
        private TimsRelayCommand mProcessPaymentCommand;

        /// <summary>
        /// The flag to indicate whether or not to save the entered credit card data
        /// </summary>
        private bool mSaveCard;

        /// <summary>
        /// The signature data
        /// </summary>
        private byte[] mSignature;

        /// <summary>
        /// The CreditCardAutoPayViewModel model
        /// </summary>
        public CreditCardAutoPayViewModel CreditCardAutoPayViewModel { get; set; }

        /// <summary>
        /// The CreditCardTransaction model
        /// </summary>
        public CreditCardTransaction CreditCardTransaction { get; set; }

        /// <summary>
        /// The amount to be charged to the card
        /// </summary>
        public decimal AmountToCharge;

        /// <summary>
        /// The maximum amount to be charged to the card
        /// </summary>
        public decimal MaxAmountToCharge { get; set; }

        /// <summary>
        /// The credit card pre authorization response
        /// </summary>
        protected CreditCardPreAuthorizationResponse CreditCardPreAuthorizationResponse;

        /// <summary>
        /// The signature points
        /// </summary>
        public List<SignaturePoint> SignaturePoints { get; set; }

        /// <summary>
        /// The transaction type to be sent in the request
        /// </summary>
        public const string PreAuthTrxType = "Preauthorization";

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseCreditCardPageViewModel"/> class.
        /// </summary>
        protected BaseCreditCardPageViewModel()
        {
            // Subclasses are constructed after this runs, so any title they assign replaces this
            // default.
            PageTitle = "Credit Card Entry";
            // Starts with an empty auto pay selection so that bindings and command predicates
            // reading IsNewCard or CardType never see null before Refresh supplies a real one.
            CreditCardAutoPayViewModel = new CreditCardAutoPayViewModel();
            
            // Set the list of supported credit cards
            CreditCardTypes = EnumExtensions.ToNameStringList<CreditCardType>(type => type != CreditCardType.Default);
        }
       
        /// <summary>
        /// Gets or sets the amount to be charged
        /// </summary>
        /// <value>The amount.</value>
        public string Amount
        {
            // Formats the stored decimal to two places, so typing "12.5" reads back in its
            // formatted form once the binding refreshes.
            get { return AmountToCharge.ToDollarStringUsingDecimalPlaces(2); }
            set
            {
                // Set the amount
                if (!string.IsNullOrEmpty(value))
                {
                    decimal decimalValue;
                    // The dollar sign is stripped before parsing, so "$12.50" and "12.50" both
                    // give 12.50. Text that still fails to parse leaves the previous
                    // AmountToCharge unchanged instead of zeroing it.
                    if (decimal.TryParse(value.Replace("$", string.Empty).NullTrim(), out decimalValue))
                    {
                        AmountToCharge = decimalValue;
                    }
                }
                else
                {
                    // Clearing the field is the only path from text back to a zero amount.
                    AmountToCharge = 0;
                }

                // The process payment predicate may depend on the amount, so the command is
                // refreshed on every set, including a failed parse.
                ProcessPaymentCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can save card.
        /// </summary>
        /// <value><c>true</c> if this instance can save card; otherwise, <c>false</c>.</value>
        public virtual bool CanSaveCard
        {
            get { return CreditCardAutoPayViewModel.IsNewCard; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the card has been saved.
        /// </summary>
        /// <value><c>true</c> if the card has been saved; otherwise, <c>false</c>.</value>
        public bool SaveCard
        {
            get { return mSaveCard; }
            set
            {
                Set(ref mSaveCard, value);

                // If we are checking save card, reset the acknowledged signature data
                if (value)
                {
                    // Ticking save card discards any signature taken before, because the signature
                    // page then has to show the auto pay terms for acknowledgement. Unticking
                    // keeps the current signature.
                    _LoadSignature(new Signature());
                }
            }
        }

        /// <summary>
        /// Gets or sets the name on the card
        /// </summary>
        /// <value>The name on the card.</value>
        public string Cardholder
        {
            get { return mCardholder; }
            set
            {
                Set(ref mCardholder, value);
                // Both command predicates may read the cardholder, so they are re-evaluated after
                // every change.
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets the credit card number.
        /// </summary>
        /// <value>The credit card number.</value>
        public string CardNumber
        {
            get { return mCardNumber; }
            set
            {
                Set(ref mCardNumber, value);
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets the choose auto pay command
        /// </summary>
        /// <value>The choose auto pay command</value>
        public TimsRelayCommand ChooseAutoPayCommand
        {
            get
            {
                // The command is created once, on first access. The lambda reads
                // mChooseAutoPayCommand.Name, which is assigned by the time the command can run.
                return mChooseAutoPayCommand ?? (mChooseAutoPayCommand = new TimsRelayCommand(() =>
                {
                    // This command is never unlocked here, so ExecuteChooseAutoPayCommand or the
                    // navigation it starts has to release the lock.
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mChooseAutoPayCommand.Name)))
                    {
                        ExecuteChooseAutoPayCommand();
                    }
                }));
            }
        }

        /// <summary>
        /// Gets or sets the type of the credit card for a new card entry
        /// </summary>
        /// <value>The type of the credit card.</value>
        public int CreditCardTypeIndex
        {
            get { return mCreditCardTypeIndex; }
            set
            {
                Set(ref mCreditCardTypeIndex, value);
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets the supported credit card types.
        /// </summary>
        /// <value>The credit card types.</value>
        public List<string> CreditCardTypes
        {
            get { return mCreditCardTypes; }
            set { Set(ref mCreditCardTypes, value); }
        }

        /// <summary>
        /// Gets the get signature command.
        /// </summary>
        /// <value>The get signature command.</value>
        public TimsRelayCommand GetSignatureCommand
        {
            get
            {
                // Like the other commands, the signature command keeps its lock after
                // _GetSignature and relies on navigation or the subclass to release it.
                return mGetSignatureCommand ?? (mGetSignatureCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mGetSignatureCommand.Name)))
                    {
                        _GetSignature();
                    }
                },
                    CanGetSignature));
            }
        }

        /// <summary>
        /// Gets the is amount valid
        /// </summary>
        /// <value>The is amount valid</value>
        public Func<string, bool> IsAmountValid
        {
            get
            {
                // A getter with a side effect: each time the view reads the validator,
                // ProcessPaymentCommand is told to re-query CanProcessPayment.
                ProcessPaymentCommand.RaiseCanExecuteChanged();
                return IsEntryValid;
            }
        }

        /// <summary>
        /// Gets the is card number valid.
        /// </summary>
        /// <value>The is card number valid.</value>
        public Func<string, bool> IsCardNumberValid => _IsCardNumberValid;

        /// <summary>
        /// Gets a value indicating whether the credit card type dropdown is enabled.
        /// </summary>
        /// <value><c>true</c> if the credit card type dropdown is enabled; otherwise, <c>false</c>.</value>
        public virtual bool IsCreditCardTypeEnabled
        {
            // New Verifone pages choose the card type on their own, so the dropdown stays disabled
            // even for a new card.
            get { return !IsNewVerifone && InputsEnabled; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is an existing authorization.
        /// </summary>
        /// <value><c>true</c> if this instance is existing authorization; otherwise, <c>false</c>.</value>
        public bool IsExistingAuthorization { get; set; }

        /// <summary>
        /// Gets the is name on card valid.
        /// </summary>
        /// <value>The is name on card valid.</value>
        public Func<string, bool> IsNameOnCardValid
        {
            get
            {
                return IsEntryValid;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is using a new element processing page.
        /// </summary>
        /// <value><c>true</c> if this instance is using an element the new element processing page ; otherwise, <c>false</c>.</value>
        public virtual bool IsNewElementPs { get { return false; } }

        /// <summary>
        /// Gets a value indicating whether this instance is using a new verifone processing page.
        /// </summary>
        /// <value><c>true</c> if this instance is using an new verifone processing page; otherwise, <c>false</c>.</value>
        public virtual bool IsNewVerifone { get { return false; } }

        /// <summary>
        /// Gets a value indicating whether a signature has been set
        /// </summary>
        /// <value><c>true</c> if the signature has been set; otherwise, <c>false</c>.</value>
        public bool IsSignatureSet
        {
            // An empty array counts as no signature, and _LoadSignature produces one when the
            // image is null.
            get { return Signature != null && Signature.Length > 0; }
        }

        /// <summary>
        /// Gets the maximum amount to change command
        /// </summary>
        /// <value>The maximum amount to change command</value>
        public TimsRelayCommand MaxAmountCommand
        {
            get
            {
                return mMaxAmountCommand ?? (mMaxAmountCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mMaxAmountCommand.Name)))
                    {
                        // The amount is assigned through the field, so the Amount setter, and its
                        // RaiseCanExecuteChanged, does not run. Only the Amount property change is
                        // raised.
                        AmountToCharge = MaxAmountToCharge;
                        RaisePropertyChanged(() => Amount);
                        // Unlock the action
                        ActionLockCoordinator.UnlockAction(BuildActionUri(mMaxAmountCommand.Name));
                    }
                }));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a payment has been processed
        /// </summary>
        /// <value><c>true</c> if a payment has been processed; otherwise, <c>false</c>.</value>
        public bool PaymentHasBeenProcessed
        {
            get { return mPaymentHasBeenProcessed; }
            set
            {
                Set(ref mPaymentHasBeenProcessed, value);
            }
        }

        /// <summary>
        /// Gets the flag to indicate if the processing will take place on the new element processing page
        /// </summary>
        /// <value><c>true</c> if the processing will take place on the web page; otherwise, <c>false</c>.</value>
        public bool ProcessingElementWindow => false;

        /// <summary>
        /// Gets the process payment command.
        /// </summary>
        /// <value>The process payment command.</value>
        public TimsRelayCommand ProcessPaymentCommand
        {
            get
            {
                return mProcessPaymentCommand ?? (mProcessPaymentCommand = new TimsRelayCommand(async () =>
                {
                    // Immediately make sure action can be executed before allowing active task to run
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mProcessPaymentCommand.Name)))
                    {
                        // The unlock is skipped if _ProcessPayment throws, and the action then
                        // stays locked. The failure paths inside _ProcessPayment unlock everything
                        // themselves.
                        await _ProcessPayment();
                        // Unlock the action
                        ActionLockCoordinator.UnlockAction(BuildActionUri(mProcessPaymentCommand.Name));
                    }
                },
                    CanProcessPayment));
            }
        }

        /// <summary>
        /// Gets or sets the signature data
        /// </summary>
        /// <value>The signature.</value>
        public byte[] Signature
        {
            get { return mSignature; }
            set
            {
                Set(ref mSignature, value);
                // IsSignatureSet is computed from Signature, so it gets its own notification
                // whenever the array is replaced.
                RaisePropertyChanged(() => IsSignatureSet);
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Refreshes the page with the returned signature or auto pay selection.
        /// </summary>
        /// <param name="data">The Signature.</param>
        public override void Refresh(object data)
        {
            // A signature returned from the signature page takes priority. Only when data is not a
            // Signature is it tried as an auto pay selection, and any other type is ignored after
            // the base refresh.
            base.Refresh(data);
            var signature = data as Signature;
            if (signature != null)
            {
                _LoadSignature(signature);
                return;
            }

            var viewModel = data as CreditCardAutoPayViewModel;
            if (viewModel != null)
            {
                LoadCreditCardAutoPayViewModel(viewModel);
            }
        }

        /// <summary>
        /// Determines whether this instance can process the payment.
        /// </summary>
        /// <returns><c>true</c> if this instance can process the payment; otherwise, <c>false</c>.</returns>
        protected abstract bool CanProcessPayment();

        /// <summary>
        /// Tries to execute the auto pay command
        /// </summary>
        protected abstract void ExecuteChooseAutoPayCommand();

        /// <summary>
        /// Gets the result of the pre authorization
        /// </summary>
        /// <returns>The pre authorization result</returns>
        protected abstract Task<Result<CreditCardPreAuthorizationResponse>> ExecutePreAuthorization();

        /// <summary>
        /// Gets the auto pay message.
        /// </summary>
        /// <returns>The auto pay message.</returns>
        protected abstract string GetAutoPayAcknowledgment();

        /// <summary>
        /// Gets the print manager functionality.
        /// </summary>
        /// <returns>The print manager.</returns>
        protected abstract IPrintManager GetPrintManager();

        /// <summary>
        /// Gets the label generator that will generate the firmware specific receipt.
        /// </summary>
        /// <returns>The receipt label generator.</returns>
        protected abstract Func<PrinterModel, IReceiptLabel> GetReceiptLabelGenerator();

        /// <summary>
        /// Gets the currently selected printer model.
        /// </summary>
        /// <returns>The currently selected printer model.</returns>
        protected abstract PrinterModel GetSelectedPrinterModel();

        /// <summary>
        /// Gets the supported printer models.
        /// </summary>
        /// <returns>The supported printer models.</returns>
        protected abstract PrinterModel[] GetSupportedPrinterModels();

        /// <summary>
        /// Navigates after receipt print or decline.
        /// </summary>
        /// <param name="printedLabel">The printed label info.</param>
        protected abstract void Navigate(PrintedLabel printedLabel);

        /// <summary>
        /// Navigates to the next page on signature page result.
        /// </summary>
        /// <param name="acknowledgement"></param>
        protected abstract void NavigateForwardToSignaturePage(SignatureAcknowledgement acknowledgement);

        /// <summary>
        /// Determines whether [is data valid].
        /// </summary>
        /// <returns><c>true</c> if [is data valid]; otherwise, <c>false</c>.</returns>
        public virtual bool IsDataValid()
        {
            return true;
        }

        /// <summary>
        /// Executes additional code after preauth is processed
        /// </summary>
        public virtual void OnPreauthProcessed()
        {
            // Do nothing
        }

        /// <summary>
        /// Verifies the wifi connection.
        /// </summary>
        /// <returns><c>true</c> if [is wifi connected]; otherwise, <c>false</c>.</returns>
        protected abstract bool VerifyWifiConnection();

        /// <summary>
        /// Gets the credit card type description
        /// </summary>
        /// <returns>The credit card type description</returns>
        public string GetCreditCardTypeDescription()
        {
            // The card type dropdown leaves out Default, the last member, so list index 0 maps to
            // Visa, enum value 1, which is why 1 is added here and 1 is subtracted when setting
            // the index.
            return CreditCardAutoPayViewModel.IsNewCard
                ? ((CreditCardType) CreditCardTypeIndex + 1).ToDescription()
                : CreditCardAutoPayViewModel.CardType;
        }

        /// <summary>
        /// Resolves the type of the credit card.
        /// </summary>
        /// <param name="cardNumber">The card number.</param>
        /// <returns>The credit card type</returns>
        public static CreditCardType ResolveCreditCardType(string cardNumber)
        {
            // Numbers that are null, empty or not matched by VALID_CARD_REGEX resolve to OTHER.
            var type = CreditCardType.Unknown;
            if (!string.IsNullOrEmpty(cardNumber) && VALID_CARD_REGEX.IsMatch(cardNumber))
            {
                type = CreditCardType.Unknown;
                // The checks run in order and none of them stops early, so a later match overrides
                // an earlier one. The brand patterns start with different digits, so in practice
                // at most one of them matches.
                if (VISA_REGEX.IsMatch(cardNumber))
                {
                    type = CreditCardType.Visa;

                }

                // 2-series Mastercard numbers (222100 to 272099) match VALID_CARD_REGEX only
                // through its 2[0-9]{15} branch, so they need this extra range test.
                if (MASTER_CARD_REGEX.IsMatch(cardNumber) || _AdditionalMastercardMatch(cardNumber))
                {
                    type = CreditCardType.Mastercard;
                }

                if (DINERS_REGEX.IsMatch(cardNumber))
                {
                    type = CreditCardType.Diners;
                }

                if (DISCOVER_REGEX.IsMatch(cardNumber))
                {
                    type = CreditCardType.Discover;
                }

                if (AMEX_REGEX.IsMatch(cardNumber))
                {
                    type = CreditCardType.AmericanExpress;
                }
            }

            return type;
        }

        /// <summary>
        /// Check for the first non-standard mastercard formats to check for a newer 16 digit length that is valid.
        /// </summary>
        /// <param name="cardNumber"></param>
        /// <returns></returns>
        private static bool _AdditionalMastercardMatch(string cardNumber)
        {
            var valid = false;
            // Example formats 2224019999999990, 2224360000000018
            int cardFirstSix;
            // The range test uses the first six digits as an integer. For example,
            // 2224019999999990 gives 222401, which lies within 222100 to 272099. Any 16-character
            // string whose first six characters parse passes, because the other digits are not
            // checked.
            if (!string.IsNullOrEmpty(cardNumber) && 
                cardNumber.Length == 16 && 
                int.TryParse(cardNumber.Substring(0, 6), out cardFirstSix) &&
                cardFirstSix >= 222100 &&
                cardFirstSix <= 272099)
            {
                valid = true;
            }
            return valid;
        }

        /// <summary>
        /// Gets the signature.
        /// </summary>
        private void _GetSignature()
        {
            // With no auto pay terms to show, the signature page gets an acknowledgement that is
            // already accepted.
            var termsNeedAcknowledgement = new SignatureAcknowledgement
            {
                IsAcknowledged = true
            };

            // Include any auto pay terms that need acknowledgment
            if (SaveCard)
            {
                var autoPayTerms = GetAutoPayAcknowledgment().NullTrim();
                if (!string.IsNullOrEmpty(autoPayTerms))
                {
                    // The terms need acknowledging only when the card is being saved and the
                    // subclass returns non-blank terms.
                    termsNeedAcknowledgement.IsAcknowledged = false;
                    termsNeedAcknowledgement.AcknowledgementTerms = autoPayTerms;
                }
            }

            NavigateForwardToSignaturePage(termsNeedAcknowledgement);
        }

        /// <summary>
        /// Determines whether is the card number valid.
        /// </summary>
        /// <param name="cardNumber">The card number.</param>
        /// <returns><c>true</c> if [is card number valid] [the specified name]; otherwise, <c>false</c>.</returns>
        private bool _IsCardNumberValid(string cardNumber)
        {
            // A saved card shows only its last digits, so only new cards are checked against the
            // full-number pattern. The pattern is applied to the CardNumber property rather than
            // the argument, so the two must hold the same value for the result to be meaningful.
            var valid = !string.IsNullOrWhiteSpace(cardNumber) &&
                (!CreditCardAutoPayViewModel.IsNewCard || VALID_CARD_REGEX.IsMatch(CardNumber));
            // Set the card type if it is a new card
            if (valid && CreditCardAutoPayViewModel.IsNewCard)
            {
                // Resolving the type has a side effect: it moves the dropdown to the matching type
                // and raises the commands' can-execute checks. OTHER becomes its enum value minus
                // 1, to allow for the UNSUPPORTED entry missing from the list.
                CreditCardTypeIndex = (int)ResolveCreditCardType(CardNumber) - 1;
            }

            return valid;
        }

        /// <summary>
        /// Loads the signature for either a new card entry or an existing card.
        /// </summary>
        /// <param name="signature">The signature.</param>
        private void _LoadSignature(Signature signature)
        {
            // Get points to draw, if any
            SignaturePoints = signature.Points?.Select(
                point => new SignaturePoint(point.XPos, point.YPos))?.ToList() ?? new List<SignaturePoint>();

            // A null image becomes an empty array, so IsSignatureSet reports false rather than
            // Signature being null.
            Signature = signature.Image == null ? new List<byte>().ToArray() : signature.Image.ToArray();
        }

        /// <summary>
        /// Prints a receipt and navigates once printing has finished.
        /// </summary>
        private void _PrintReceipt()
        {
            // SelectedPrinterModel takes the method itself, so the print manager reads the
            // selected model when it needs it. The supported models are read once, now.
            var printInfo = new PrintInfo
            {
                ReceiptLabelGenerator = GetReceiptLabelGenerator(),
                SelectedPrinterModel = GetSelectedPrinterModel,
                SupportedPrinterModels = GetSupportedPrinterModels(),
                PrintCount = 1,
                FinishedAction = (printedLabel) =>
                {
                    // A failed print navigates as though the receipt had been declined.
                    Navigate(printedLabel.Success ? printedLabel : null);
                }
            };

            GetPrintManager().Print(printInfo);
        }

        /// <summary>
        /// Processes the payment.
        /// </summary>
        private async Task _ProcessPayment()
        {
            // When there is no wifi or the data is invalid, every action is unlocked so the user
            // can correct the problem and retry.
            if(VerifyWifiConnection() && IsDataValid())
            { 
                // Execute a new pre-auth if there is no usable existing authorization
                if (!IsExistingAuthorization ||
                    CreditCardTransaction.IsExpired() ||
                    CreditCardTransaction.Amount < AmountToCharge)
                {
                  
                    // A new pre-auth is needed when there is no prior authorization, when it has
                    // expired, or when it covers less than the amount now being charged.
                    // CreditCardTransaction has to be set whenever IsExistingAuthorization is
                    // true.
                    UserDialogs.ShowLoading("Executing preauthorization...");

                    var getPreAuthorizationResult = await ExecutePreAuthorization();

                    // The loading dialog is hidden only if ExecutePreAuthorization returns; an
                    // exception would leave it on screen.
                    UserDialogs.HideLoading();

                    // Show any validation messages for the preauthorization
                    if (getPreAuthorizationResult.Success && getPreAuthorizationResult.Value.IsValid)
                    {
                        // Validity is checked on the response as well as the Result, because a
                        // transport success can still carry a declined pre-auth.
                        CreditCardPreAuthorizationResponse = getPreAuthorizationResult.Value;
                        // set the card type based on whether this is a new card or an existing auto pay selection
                        CreditCardPreAuthorizationResponse.CardType = GetCreditCardTypeDescription();

                        // Only the last four digits are kept on the response, and later the
                        // receipt.
                        CreditCardPreAuthorizationResponse.CardNumber = CardNumber.ToCreditCardNumberLastFourDigits();

                        OnPreauthProcessed();
                      
                        // Set before any navigation or receipt prompt. The action lock is left
                        // held, which keeps the page from running the payment a second time.
                        PaymentHasBeenProcessed = true;
                        // No receipt is used for med del
                        if (string.Equals(GlobalSettings.RegistrationProductName, "MedicalDelivery"))
                        {
                            // This product skips the receipt prompt and navigates directly, with
                            // no printed label.
                            Navigate(null);
                        }
                        else
                        {
                            // Prompt for the printing of the receipt after the pre auth is complete
                            DialogManager.Show(new DialogQuestion
                            {
                                Title = "Print Receipt",
                                Message = "The credit card was successfully pre-authorized.  Would you like to print a receipt?",
                                AcceptAction = _PrintReceipt,
                                DeclineAction = () => { Navigate(null); },
                                ButtonAcceptText = "PRINT",
                                ButtonDeclineText = "NO"
                            });
                        }
                    }
                    else
                    {
                        // A failed Result may carry no Value, so the message falls back to generic
                        // text when there is no response message.
                        DialogManager.Show(new DialogMessage
                        {
                            Title = "Credit Card PreAuthorization Error",
                            Message = !string.IsNullOrEmpty(getPreAuthorizationResult.Value?.ResponseMessage) ?
                            getPreAuthorizationResult.Value.ResponseMessage :
                            "Error preauthorizing credit card",
                            ButtonAcceptText = "OK"
                        });
                        // Unlock all actions momentarily
                        ActionLockCoordinator.UnlockAllActions(GetName());
                    }
                }
                else if (IsExistingAuthorization)
                {
                    // Create the creditCardPreAuthorizationResponse
                    CreditCardPreAuthorizationResponse = new CreditCardPreAuthorizationResponse
                    {
                        AuthorizationCode = CreditCardTransaction.AuthorizationCode,
                        CardNumber = CreditCardTransaction.CardNumber,
                        CardType = CreditCardTransaction.CardType.ToDescription()
                    };

                    // Save off the amount to be charged
                    CreditCardTransaction.AppliedAmount = AmountToCharge;
                    // Reusing an authorization that still covers the amount skips the gateway, and
                    // so the receipt prompt and OnPreauthProcessed. The card type comes from the
                    // stored transaction.
                    Navigate(null);
                   
                }
            }
            else
            {
                // Unlock all actions momentarily
                ActionLockCoordinator.UnlockAllActions(GetName());
            }
        }

        /// <summary>
        /// Gets a value indicating whether leaving the page needs confirmation
        /// </summary>
        protected override bool ConfirmOnBack => CanProcessPayment();

        /// <summary>
        /// Gets the global settings
        /// </summary>
        protected IGlobalSettings GlobalSettings
        {
            // The settings are resolved from the container the first time they are used, not when
            // the page is built.
            get { return mGlobalSettings.Value; }
        }

        /// <summary>
        /// Gets a value indicating whether the card inputs are enabled.
        /// </summary>
        /// <value><c>true</c> if the card inputs are enabled; otherwise, <c>false</c>.</value>
        protected virtual bool InputsEnabled
        {
            get { return CreditCardAutoPayViewModel.IsNewCard; }
        }

        /// <summary>
        /// Determines whether this instance can execute the get signature command.
        /// </summary>
        /// <returns><c>true</c> if this instance can get the signature; otherwise, <c>false</c>.</returns>
        protected virtual bool CanGetSignature()
        {
            // Override to gate the signature command. The base class always allows it.
            return true;
        }

        /// <summary>
        /// Gets the credit card information for the receipt object
        /// </summary>
        /// <returns>The credit card info for the receipt</returns>
        protected ReceiptCreditCardInformation GetReceiptCreditCardInformation()
        {
            // Set the credit card details for a short sales or a pre-auth
            var receiptCreditCardInfo = new ReceiptCreditCardInformation
            {
                AuthorizationCode = CreditCardPreAuthorizationResponse.AuthorizationCode,
                CardHolderName = Cardholder,
                CardNumber = CreditCardPreAuthorizationResponse.CardNumber,
                CardType = CreditCardPreAuthorizationResponse.CardType,
                SigneeInformation = new ReceiptSigneeInformation
                {
                    SignaturePoints = SignaturePoints,
                    SignatureImage = Signature
                },
                TransactionDate = DateTime.Now,
                TransactionType = PreAuthTrxType
            };

            // Include auto pay message if required
            if (SaveCard)
            {
                // Reading this requires a successful pre-auth first, because
                // CreditCardPreAuthorizationResponse is dereferenced above with no null check. The
                // auto pay terms appear under the signature only when the card is being saved.
                var autoPayMessage = GetAutoPayAcknowledgment().NullTrim();
                if (!string.IsNullOrEmpty(autoPayMessage))
                {
                    receiptCreditCardInfo.SigneeInformation.SignatureFooters = new List<string> { autoPayMessage };
                }
            }

            return receiptCreditCardInfo;
        }

        /// <summary>
        /// Determines whether the entry is valid.
        /// </summary>
        /// <param name="enteredValue">The value entered.</param>
        /// <returns><c>true</c> if a entry is valid; otherwise, <c>false</c>.</returns>
        protected bool IsEntryValid(string enteredValue)
        {
            return !string.IsNullOrWhiteSpace(enteredValue);
        }

        /// <summary>
        /// Loads the pay with credit card view model.
        /// </summary>
        /// <param name="creditCardAutoPayViewModel">The credit card auto pay view model.</param>
        protected virtual void LoadCreditCardAutoPayViewModel(CreditCardAutoPayViewModel creditCardAutoPayViewModel)
        {
            CreditCardAutoPayViewModel = creditCardAutoPayViewModel;

            // Reset the cardholder and card number
            if (CreditCardAutoPayViewModel.IsNewCard)
            {
                // A new card starts with empty fields. A saved card shows its stored name and last
                // digits, which _IsCardNumberValid accepts without applying the full-number
                // pattern.
                CardNumber = string.Empty;
                Cardholder = string.Empty;
            }
            else
            {
                Cardholder = CreditCardAutoPayViewModel.CardName ?? "";
                CardNumber = CreditCardAutoPayViewModel.CreditCardAutoPay.LastDigitsOfCardNumber;
            }

            // Reset the save card, this should only be used on initial run of the page
            SaveCard = false;

            // Update the binding to reflect the current values
            RaisePropertyChanged(() => CreditCardAutoPayViewModel);
            // CanSaveCard depends on IsNewCard, so it needs its own notification whenever the
            // selection changes.
            RaisePropertyChanged(() => CanSaveCard);
        }

        /// <summary>
        /// Raises the can execute changed event on the commands
        /// </summary>
        protected virtual void RaiseCanExecuteChanged()
        {
            // Subclasses that add commands should override this and call the base method so that
            // both base commands still refresh.
            ProcessPaymentCommand.RaiseCanExecuteChanged();
            GetSignatureCommand.RaiseCanExecuteChanged();
        }
    }
}
