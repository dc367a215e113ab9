/*
 * Sets up card payment for one order whose new card's number, expiry and security code are typed
 * on the page. The constructor sets the charge and its cap to the order's customer portion and
 * takes the order's last card transaction as an existing authorization. Every override except the
 * pre-authorization request hands its work to a helper built in the constructor. The helper shares
 * this page's processing information and its receipt card callback. Pre-authorization sends the
 * typed card details for a new card, or only the saved card's auto pay ID otherwise.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.ZebraPrinting;
using IxreVio.MobileCore.Models.ZebraPrinting;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard;
using IxreVio.MobileCore.ViewModels.CreditCard;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Card payment of an order where a new card's number, expiry and security code are entered on
    /// the page; the pre-authorization goes through the orders manager.
    /// </summary>
    public class CreditCardVerifonePageViewModel : BaseCreditCardVerifonePageViewModel
    {
        /// <summary>
        /// Created in the constructor and used by every override, so it holds this page's
        /// processing information for its whole life.
        /// </summary>
        private readonly CreditCardPageViewModelHelper mHelper;

        public CreditCardVerifonePageViewModel(CreditCardProcessingInformation creditCardProcessingInformation)
        {
            // The receipt callback is handed over as a method group, so printing reads card
            // details from this page.
            mHelper = new CreditCardPageViewModelHelper
            {
                CreditCardProcessingInformation = creditCardProcessingInformation,
                GetReceiptCreditCardInformation = GetReceiptCreditCardInformation
            };

            // The order's total is both the default and the most that can be charged.
            AmountToCharge = MaxAmountToCharge = creditCardProcessingInformation.Order.TotalCustomerPortion;

            // An authorization already on the order is reused while it covers the amount.
            CreditCardTransaction = creditCardProcessingInformation.Order.CreditCardTransactions?.LastOrDefault();
            // True whenever the order has any card transaction; a null transaction list leaves it
            // false.
            IsExistingAuthorization = CreditCardTransaction != null;
        }

        /// <summary>
        /// Saving a card needs approval from both the base page and the helper.
        /// </summary>
        public override bool CanSaveCard => base.CanSaveCard && mHelper.CanSaveCard();

        protected override void ExecuteChooseAutoPayCommand() => mHelper.ExecuteChooseAutoPayCommand(NavigateForward);

        protected override Task<Result<CreditCardPreAuthorizationResponse>> ExecutePreAuthorization()
        {
            // Read once so every field below follows the same branch.
            var isNewCard = CreditCardAutoPayViewModel.IsNewCard;

            // For a new card the CVV and the expiry, converted to int, are sent and the auto pay
            // ID stays null. For a saved card all three card fields are null and only
            // CreditCardAutoPayId identifies the card.
            return mHelper.ExecutePreAuthorization(this, new PreAuthorization
            {
                CreditCardAutoPayId = isNewCard ? (Guid?)null : CreditCardAutoPayViewModel.CreditCardAutoPayId,
                Cvv = isNewCard ? Cvv : null,
                ExpirationMonth = isNewCard ? Convert.ToInt32(ExpirationMonth) : (int?)null,
                ExpirationYear = isNewCard ? Convert.ToInt32(ExpirationYear) : (int?)null
            });
        }

        protected override string GetAutoPayAcknowledgment() => mHelper.GetAutoPayAcknowledgment();

        protected override IPrintManager GetPrintManager() => mHelper.GetPrintManager();

        protected override Func<PrinterModel, IReceiptLabel> GetReceiptLabelGenerator() => mHelper.GetReceiptLabelGenerator();

        protected override PrinterModel GetSelectedPrinterModel() => mHelper.GetSelectedPrinterModel();

        protected override PrinterModel[] GetSupportedPrinterModels() => mHelper.GetSupportedPrinterModels();

        /// <summary>
        /// Back is wrapped in a lambda so the helper can pass printed label data back to the
        /// previous page.
        /// </summary>
        protected override void Navigate(PrintedLabel printedLabel) => mHelper.Navigate(printedLabel, data => Back(data));

        protected override void NavigateForwardToSignaturePage(SignatureAcknowledgement acknowledgement) => mHelper.NavigateForwardToSignaturePage(NavigateForward, acknowledgement);

        protected override bool VerifyWifiConnection() => mHelper.VerifyWifiConnection();
    }
}
