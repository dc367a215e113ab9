/*
 * Supplies the order-specific behavior that a credit card page relies on. It decides whether a
 * card may be saved, fills and sends a preauthorization through the orders manager, and warns when
 * there is no connectivity. It also routes navigation to the autopay list, to the signature page,
 * or back to the caller with payment details. CreditCardProcessingInformation must be set before
 * the preauthorization, autopay or back-navigation paths run, because each of them reads the order
 * from it. GetReceiptCreditCardInformation is a factory supplied by the caller; its result is
 * cached after first use and refreshed with the order total on each back navigation.
 */
using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Connectivity;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.Interfaces.ZebraPrinting;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.ZebraPrinting;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard;
using IxreVio.MobileCore.ViewModels.CreditCard;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using Xamarin.Forms;

namespace IxreVio.Tims.ViewModels
{
    public class CreditCardPageViewModelHelper
    {
        public CreditCardPageViewModelHelper()
        {

        }

        public CreditCardProcessingInformation CreditCardProcessingInformation { get; set; }
        public Func<ReceiptCreditCardInformation> GetReceiptCreditCardInformation { get; set; }

        /// <summary>
        /// A card may be saved only when the current customer is not the generic cash customer.
        /// </summary>
        public bool CanSaveCard()
        {
            return CurrentCustomer.Instance.IsGenericCashCustomer() == false;
        }

        public void ExecuteChooseAutoPayCommand(Action<DestinationMappings, object> forwardNavigationAction)
        {
            forwardNavigationAction(DestinationMappings.AutoPayListPage, CreditCardProcessingInformation);
        }

        /// <summary>
        /// Fills the caller's request from the order and the card page, then sends it. It copies
        /// Success, Message and ErrorCode, and maps the manager's response into the shared contract
        /// type. Value is null whenever the manager returned no response, whatever Success says.
        /// </summary>
        public async Task<Result<CreditCardPreAuthorizationResponse>> ExecutePreAuthorization(BaseCreditCardPageViewModel baseCreditCardPageViewModel, PreAuthorization preAuthorizationRequest)
        {
            // Starts as a failure; every field is overwritten once the manager call returns.
            var result = new Result<CreditCardPreAuthorizationResponse>
            {
                Success = false
            };
            
            // Mutates the passed request in place, so the caller's object also carries the order
            // and card data after this call.
            _FinishLoadPreauthRequest(baseCreditCardPageViewModel, preAuthorizationRequest);

            var preauthorizationResult = await OrdersManager.ExecutePreauthorization(preAuthorizationRequest);

            result.Success = preauthorizationResult.Success;
            result.Message = preauthorizationResult.Message;
            result.ErrorCode = preauthorizationResult.ErrorCode;

            var preauthorizationResponse = preauthorizationResult.Value;
            
            result.Value = preauthorizationResponse == null
                ? null
                : new CreditCardPreAuthorizationResponse
                {
                    AuthorizationCode = preauthorizationResponse.AuthorizationCode,
                    IsValid = preauthorizationResponse.IsValid,
                    ResponseMessage = preauthorizationResponse.ResponseMessage,
                    TransactionRoutingIdentifier = preauthorizationResponse.TransactionRoutingIdentifier
                };

            return result;
        }

        public string GetAutoPayAcknowledgment()
        {
            return string.Empty;
        }

        public IPrintManager GetPrintManager()
        {
            return null;
        }

        public Func<PrinterModel, IReceiptLabel> GetReceiptLabelGenerator()
        {
            return null;
        }

        public PrinterModel GetSelectedPrinterModel()
        {
            return null;
        }

        public PrinterModel[] GetSupportedPrinterModels()
        {
            ApplicationDataAccess.SelectMobilePrinters();
            return null;
        }

        /// <summary>
        /// Builds the payment information handed back to the previous page. The three printer
        /// fields are null when printedLabel is null, but receipt card information is always
        /// produced through the cached factory result.
        /// </summary>
        public void Navigate(PrintedLabel printedLabel, Action<object> backNavigationAction)
        {
            var creditCardPaymentInformation = new CreditCardPaymentInformation
            {
                ReceiptLabel = printedLabel?.ReceiptLabel,
                UtilizedPrinterModel = printedLabel?.PrinterModel,
                UtilizedPrinterConnectionUuiD = printedLabel?.PrinterConnectionUuiD,
                ReceiptCreditCardInformation = _GetReceiptCreditCardInformation(),
            };

            backNavigationAction(creditCardPaymentInformation);
        }

        public void NavigateForwardToSignaturePage(Action<DestinationMappings, object> forwardNavigationAction, SignatureAcknowledgement signatureAcknowledgement)
        {
            // Phones get their own signature page; every other idiom uses the standard page.
            var destination = (Device.Idiom == TargetIdiom.Phone) ? DestinationMappings.SignaturePagePhone : DestinationMappings.SignaturePage;

            forwardNavigationAction(destination, signatureAcknowledgement);
        }

        /// <summary>
        /// Returns the current connectivity state. When disconnected it also shows a one-button
        /// dialog saying card processing cannot run; showing the dialog does not change the
        /// returned value.
        /// </summary>
        public bool VerifyWifiConnection()
        {
            bool isConnected = Connectivity.IsConnected;

            if (!isConnected)
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = "No Connectivity",
                    Message = "Due to lack of connectivity, necessary credit card processing cannot be executed.",
                    ButtonAcceptText = "OK",
                });
            }

            return isConnected;
        }

        /// <summary>
        /// Takes amount, branch and the order identifiers from the order, card holder, number, type
        /// and save flag from the page, and the customer code from the current customer.
        /// UseAutopayInOrderEntry is always set to true. Throws NullReferenceException if
        /// CreditCardProcessingInformation or its Order is null.
        /// </summary>
        private void _FinishLoadPreauthRequest(BaseCreditCardPageViewModel baseCreditCardPageViewModel, PreAuthorization preAuthorizationRequest)
        {
            preAuthorizationRequest.Amount = CreditCardProcessingInformation.Order.TotalCustomerPortion;
            preAuthorizationRequest.Branch = CreditCardProcessingInformation.Order.DestinationBranch;
            preAuthorizationRequest.OrderNumber = CreditCardProcessingInformation.Order.OrderNumber;
            preAuthorizationRequest.SequenceNumber = CreditCardProcessingInformation.Order.SequenceNumber;
            preAuthorizationRequest.OrderId = CreditCardProcessingInformation.Order.OrderId;
            preAuthorizationRequest.CardHolderName = baseCreditCardPageViewModel.Cardholder;
            preAuthorizationRequest.CreditCardNumber = baseCreditCardPageViewModel.CardNumber;
            preAuthorizationRequest.CreditCardType = baseCreditCardPageViewModel.GetCreditCardTypeDescription();
            preAuthorizationRequest.CustomerCode = CurrentCustomer.Instance.CustomerCode;
            preAuthorizationRequest.SaveCard = baseCreditCardPageViewModel.SaveCard;
            preAuthorizationRequest.UseAutopayInOrderEntry = true;
        }
        
        /// <summary>
        /// The factory runs only on the first call; later calls reuse that same object.
        /// AmountReceived is overwritten each time, so if the customer portion changes from 50 to
        /// 60 between navigations, the cached receipt shows 60.
        /// </summary>
        private ReceiptCreditCardInformation _GetReceiptCreditCardInformation()
        {
            var retVal = mReceiptCreditCardInformation ?? GetReceiptCreditCardInformation();

            mReceiptCreditCardInformation = retVal;
            
            retVal.AmountReceived = CreditCardProcessingInformation.Order.TotalCustomerPortion;

            return retVal;
        }
        
        /// <summary>
        /// Receipt information cached for the lifetime of this helper instance and shared by every
        /// back navigation.
        /// </summary>
        ReceiptCreditCardInformation mReceiptCreditCardInformation = null;
        
        /// <summary>
        /// Each accessor returns the Value of its LazyDependency field, and those fields are
        /// created together with the helper.
        /// </summary>
        protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;
        protected IConnectivity Connectivity => mConnectivity.Value;
        protected IDialogManager DialogManager => mDialogManager.Value;
        protected ILocalSettings LocalSettings => mLocalSettings.Value;
        protected IOrdersManager OrdersManager => mOrdersManager.Value;

        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
        private readonly LazyDependency<IConnectivity> mConnectivity = new LazyDependency<IConnectivity>();
        private readonly LazyDependency<IDialogManager> mDialogManager = new LazyDependency<IDialogManager>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        private readonly LazyDependency<IOrdersManager> mOrdersManager = new LazyDependency<IOrdersManager>();
    }
}
