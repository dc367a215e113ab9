/*
 * Runs hosted card entry for new cards. A command asks a processor for a transaction setup ID and
 * opens a web view at the hosted payment address built from it. ParseResponse then turns a
 * response URL into a response object, and the Save command copies the last four digits and the
 * payment account ID from it into the page. ProcessingElementWindow is the state they all share:
 * it hides the form, disables inputs and gates the Cancel, Save, signature and payment commands.
 * Calls run in this order: card number input, then ParseResponse, then Save or Cancel.
 */
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels.CreditCard.ElementPS;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard;
using Plugin.Messaging;
using System;
using Xamarin.Forms;
using System.Threading;
using IxreVio.MobileCore.IocService;
using System.Threading.Tasks;

namespace IxreVio.MobileCore.ViewModels.CreditCard
{
    /// <summary>
    /// Subclasses supply only the URLs, through GetCreditCardUrl; the base class supplies the
    /// window flow and the payment rules.
    /// </summary>
    public abstract class BaseCreditCardElementPsPageViewModel : BaseCreditCardPageViewModel
    {
        private TimsRelayCommand mCancelProcessingElementWindowCommand;
        private TimsRelayCommand mCardNumberInputCommand;
        private bool mIsWebViewLoaded;
        private bool mProcessingElementWindow;
        private TimsRelayCommand mSaveProcessingElementWindowCommand;
        private UrlWebViewSource mUniformResourceLocator;
        /// <summary>
        /// Passed to both the serializer and the transaction setup, so parsing and setup use the
        /// same merchant credential.
        /// </summary>
        protected CreditCardMerchantCredential CreditCardMerchantCredential;
        /// <summary>
        /// The last parsed response; null means there is nothing to save, and it is cleared when
        /// the window opens or is cancelled.
        /// </summary>
        private ICreditCardResponse mResponse;
        /// <summary>
        /// Filled from a saved response; for a new card, CanProcessPayment needs it to be
        /// non-empty.
        /// </summary>
        protected string PaymentAccountId;

        /// <summary>
        /// Handed as a delegate to the transaction setup, and called directly for the HostedPayment
        /// base address, to which the setup ID is appended.
        /// </summary>
        protected abstract string GetCreditCardUrl(CreditCardUrlType creditCardUrlType);

        public TimsRelayCommand CancelProcessingElementWindowCommand
        {
            get
            {
                return mCancelProcessingElementWindowCommand ?? (mCancelProcessingElementWindowCommand = 
                    new TimsRelayCommand(() =>
                    {
                        // The action lock keeps a repeated tap from running this twice; it is
                        // released once the window state is reset.
                        if (CreditCardAutoPayViewModel.IsNewCard && ActionLockCoordinator.CanActionExecute(BuildActionUri(mCancelProcessingElementWindowCommand.Name)))
                        {
                            // Setting this to false also clears UniformResourceLocator in the
                            // setter.
                            ProcessingElementWindow = false;
                            mResponse = null;
                            IsWebViewLoaded = false;

                            ActionLockCoordinator.UnlockAction(BuildActionUri(mCancelProcessingElementWindowCommand.Name));
                        }
                    }
                    , _CanCancel));
            }
        }

        public TimsRelayCommand CardNumberInputCommand
        {
            get
            {
                return mCardNumberInputCommand ?? (mCardNumberInputCommand = new TimsRelayCommand(() =>
                {
                    if (CreditCardAutoPayViewModel.IsNewCard && ActionLockCoordinator.CanActionExecute(BuildActionUri(mCardNumberInputCommand.Name)))
                    {
                        // The setup task is not awaited, so the lock is released by
                        // UnlockActionWithDelay rather than when setup finishes.
                        _CreditCardNumberInput().ConfigureAwait(false);

                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mCardNumberInputCommand.Name));
                    }
                }));
            }
        }

        public string FormattedCardNumber
        {
            get
            {
                if (string.IsNullOrEmpty(CardNumber)) { return string.Empty; }

                // Pads to 16 characters and masks the padding, e.g. "1234" gives 12 spaces plus
                // "1234", which becomes "************1234"; spaces in CardNumber itself are masked
                // too, and values of 16 or more characters are left as they are.
                return CardNumber.PadLeft(16).Replace(' ', '*');
            }
        }

        public override bool IsNewElementPs
        {
            get { return CreditCardAutoPayViewModel.IsNewCard; }
        }

        public bool IsWebViewLoaded
        {
            get { return mIsWebViewLoaded; }
            set
            {
                mIsWebViewLoaded = value;
                // Only the web view opacity depends on this flag, so only that property is
                // notified.
                RaisePropertyChanged(() => ProcessingElementWindowOpaciaty);
            }
        }

        public double Opacity
        {
            // Hides the main form while the hosted window is open.
            get { return mProcessingElementWindow ? 0 : 1; }
        }

        public bool ProcessingElementWindow
        {
            get { return mProcessingElementWindow; }
            set
            {
                // Many members read this flag, so each setter call refreshes the opacity, the
                // inputs, the card type and whether payment can be processed.
                Set(nameof(ProcessingElementWindow), ref mProcessingElementWindow, value);
                if (!value) { UniformResourceLocator = null; }

                RaisePropertyChanged(() => Opacity);
                RaisePropertyChanged(() => InputsEnabled);
                RaisePropertyChanged(() => IsCreditCardTypeEnabled);
                ProcessPaymentCommand.RaiseCanExecuteChanged();
            }
        }

        public double ProcessingElementWindowOpaciaty
        {
            get { return IsWebViewLoaded ? 1 : 0; }
        }

        public TimsRelayCommand SaveProcessingElementWindowCommand
        {
            get
            {
                return mSaveProcessingElementWindowCommand ?? (mSaveProcessingElementWindowCommand = 
                    new TimsRelayCommand(() =>
                    {
                        // The window is closed before the response data is loaded, so the loaded
                        // values refresh a form that is visible again.
                        if (mResponse != null && mResponse.IsSuccess())
                        {
                            ProcessingElementWindow = false;
                            _LoadResponseData();
                            IsWebViewLoaded = false;
                        }
                    }
                    , _CanSaveElementPs));
            }
        }

        public UrlWebViewSource UniformResourceLocator
        {
            get { return mUniformResourceLocator; }
            set { Set(nameof(UniformResourceLocator), ref mUniformResourceLocator, value); }
        }

        public void ParseResponse(string url)
        {
            try
            {
                // A new serializer is made on each call from the current credential.
                ICreditCardSerializer creditCardSerializer = CreditCardFactory.CreateSerializer(CreditCardMerchantCredential);
                mResponse = creditCardSerializer.ParseResponse(CreditCardRequestType.PaymentAccountCreate, url);
            }
            catch (Exception exception)
            {
                // A parse failure becomes a failed response with code -1, so Save stays disabled
                // and the window closes.
                mResponse = new ElementPsResponse(string.Format("Credit card processing exception: {0}", exception.InnerException), -1);
                ProcessingElementWindow = false;
            }

            // Lets Save become enabled as soon as a successful response is stored.
            RaiseCanExecuteChanged();
        }

        private bool _CanCancel()
        {
            return ProcessingElementWindow;
        }

        private bool _CanSaveElementPs()
        {
            return mResponse != null && mResponse.IsSuccess();
        }

        private async Task _CreditCardNumberInput()
        {
            if (VerifyWifiConnection())
            {
                // The loading indicator is shown here; the failure branch below hides it.
                UserDialogs.ShowLoading("Setting up ElementPs transaction...");

                // Setup runs off the calling thread; UI changes are posted back to the main
                // thread.
                await Task.Run(() =>
                {
                    ElementPsTransactionSetup creditCardProcessorSetup = new ElementPsTransactionSetup
                    {
                        CreditCardMerchantCredential = CreditCardMerchantCredential,
                        CreditCardUrl = GetCreditCardUrl
                    };

                    ICreditCardProcessor creditCardProcessor = CreditCardFactory.CreateProcessor(creditCardProcessorSetup);
                    // Starts as a timeout message, so it is what gets reported if setup does not
                    // finish within the wait.
                    ICreditCardResponse transactionSetupResponse = new ElementPsResponse {Message = "ElementPs transaction setup ID was not retrieved due to a connection timeout"};

                    using (AutoResetEvent waitHandle = new AutoResetEvent(false))
                    {
                        try
                        {
                            bool isTransactionSetupResponseCompleted = false;
                            // A setup call that throws ends the wait at once, and its exception is
                            // rethrown here to be reported below.
                            Exception transactionSetupException = null;

                            // The setup call runs in its own task so the outer task can stop
                            // waiting after a timeout.
                            Task.Run(() =>
                            {
                                try
                                {
                                    ICreditCardResponse creditCardResponse = creditCardProcessor.ExecuteTransactionSetup();

                                    // Once the wait has ended, a late result is dropped and the
                                    // timeout response is kept.
                                    if (!isTransactionSetupResponseCompleted)
                                    {
                                        transactionSetupResponse = creditCardResponse;
                                    }
                                }
                                catch (Exception exception)
                                {
                                    transactionSetupException = exception;
                                }

                                waitHandle.Set();
                            });

                            // Waits up to 30000 ms (30 seconds) for the setup task to signal, then
                            // goes on either way.
                            waitHandle.WaitOne(30000);
                            // Marks the wait as over, so any result that arrives later is
                            // discarded.
                            isTransactionSetupResponseCompleted = true;

                            if (transactionSetupException != null)
                            {
                                throw transactionSetupException;
                            }
                        }
                        catch (Exception exception)
                        {
                            waitHandle.Set();
                            // Overwrites the message of whichever response is current, the timeout
                            // default or the processor's result, with the exception text.
                            transactionSetupResponse.Message = "ElementPs transaction setup ID was not retrieved due to exception:" +
                                Environment.NewLine +
                                Environment.NewLine +
                                exception.Message;
                        }
                    }

                    string transactionSetupId;
                    // Success alone is not enough: the response must also carry a transaction
                    // setup ID.
                    if (transactionSetupResponse.IsSuccess() && transactionSetupResponse.KeyElements.TryGetValue(ResponseKeyElementType.TransactionSetupId, out transactionSetupId))
                    {
                        ThreadCoordinator.BeginInvokeOnMainThread(() =>
                        {
                            // The setup ID is joined to the hosted payment base address with no
                            // separator added.
                            UniformResourceLocator = new UrlWebViewSource {Url = GetCreditCardUrl(CreditCardUrlType.HostedPayment) + transactionSetupId};
                            // Clears any earlier response, so Save stays disabled until
                            // ParseResponse gets a new one.
                            mResponse = null;
                            ProcessingElementWindow = true;
                            RaiseCanExecuteChanged();
                        });
                    }
                    else
                    {
                        // The dialog shows the timeout text, the exception text or the processor's
                        // own message.
                        UserDialogs.HideLoading();

                        DialogManager.Show(new DialogMessage { Title = "Transaction Setup Error", Message = transactionSetupResponse.Message, ButtonAcceptText = "OK" });
                    }
                }).ConfigureAwait(false);
            }
        }

        private void _LoadResponseData()
        {
            // Checked again because this is called directly, not only through the command's
            // CanExecute.
            if (_CanSaveElementPs())
            {
                string cardNumber;
                // If the last four digits are missing, CardNumber keeps its earlier value.
                if (mResponse.KeyElements.TryGetValue(ResponseKeyElementType.LastFourDigits, out cardNumber))
                {
                    CardNumber = cardNumber;
                }

                mResponse.KeyElements.TryGetValue(ResponseKeyElementType.PaymentAccountId, out PaymentAccountId);

                // FormattedCardNumber is computed from CardNumber, so it is notified by hand.
                RaisePropertyChanged(() => FormattedCardNumber);
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The factory is resolved only when CreditCardFactory is first read.
        /// </summary>
        private readonly LazyDependency<ICreditCardFactory> mCreditCardFactory = 
            new LazyDependency<ICreditCardFactory>();

        protected ICreditCardFactory CreditCardFactory
        {
            get { return mCreditCardFactory.Value; }
        }

        protected override bool InputsEnabled
        {
            // Form inputs stay disabled while the hosted window is open, even if the base allows
            // them.
            get { return !ProcessingElementWindow && base.InputsEnabled; }
        }

        protected override void Back(object data = null)
        {
            // Back while the window is open cancels the window instead of leaving the page, and
            // frees every action lock for this page.
            if (ProcessingElementWindow)
            {
                CancelProcessingElementWindowCommand.Execute(null);
                ActionLockCoordinator.UnlockAllActions(GetName());
            }
            else
            {
                base.Back(data);
            }
        }

        protected override bool CanGetSignature()
        {
            return base.CanGetSignature() && !ProcessingElementWindow;
        }

        protected override bool CanProcessPayment()
        {
            bool result;

            // An existing authorization can be charged again only if it has expired or the amount
            // to charge no longer matches the amount applied.
            if (IsExistingAuthorization)
            {
                result = CreditCardTransaction.IsExpired() ||
                         AmountToCharge != CreditCardTransaction.AppliedAmount;
            }
            else if (CreditCardAutoPayViewModel.IsNewCard)
            {
                // A new card needs the window closed, a valid cardholder and card number, a
                // signature and a payment account ID from a saved response.
                result = !PaymentHasBeenProcessed &&
                         (!ProcessingElementWindow) &&
                         IsEntryValid(Cardholder) &&
                         IsSignatureSet &&
                         IsEntryValid(CardNumber) &&
                         !string.IsNullOrEmpty(PaymentAccountId);
            }
            else
            {
                // A stored card needs only a signature and no payment already processed.
                result = !PaymentHasBeenProcessed && IsSignatureSet;
            }

            return result;
        }

        protected override void LoadCreditCardAutoPayViewModel(CreditCardAutoPayViewModel creditCardAutoPayViewModel)
        {
            base.LoadCreditCardAutoPayViewModel(creditCardAutoPayViewModel);

            // Only new cards show a card number from the hosted window, so only they refresh the
            // masked number.
            if (creditCardAutoPayViewModel.IsNewCard)
            {
                RaisePropertyChanged(() => FormattedCardNumber);
            }

            RaisePropertyChanged(() => IsNewElementPs);
        }

        protected override void RaiseCanExecuteChanged()
        {
            // Adds the two window commands to the base refresh, so ParseResponse and setup
            // re-evaluate Cancel and Save as well.
            base.RaiseCanExecuteChanged();

            CancelProcessingElementWindowCommand.RaiseCanExecuteChanged();
            SaveProcessingElementWindowCommand.RaiseCanExecuteChanged();
        }
    }
}
