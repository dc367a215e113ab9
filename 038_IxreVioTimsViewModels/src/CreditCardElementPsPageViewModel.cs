/*
 * Sets up card payment for one order whose new card comes back from a hosted page as a payment
 * account ID. The constructor sets the amount to charge and its cap from the order, and takes the
 * order's last card transaction as an existing authorization. It also builds merchant credentials
 * from the branch whose code matches the order's destination branch. A helper built in the
 * constructor does nearly all the work for the overrides: saving cards, choosing auto pay,
 * pre-authorization, printing, navigation and Wi-Fi checks. The helper shares this page's
 * processing information and calls back into its receipt card data.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.ZebraPrinting;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.ZebraPrinting;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard;
using IxreVio.MobileCore.ViewModels.CreditCard;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Card payment of an order where a new card is entered on the merchant's hosted page, which
    /// returns a payment account; the pre-authorization goes through the orders manager.
    /// </summary>
    public class CreditCardElementPsPageViewModel : BaseCreditCardElementPsPageViewModel
    {
        /// <summary>
        /// Built once in the constructor and used by every override below, so it must exist before
        /// any of them runs.
        /// </summary>
        private readonly CreditCardPageViewModelHelper mHelper;

        public CreditCardElementPsPageViewModel(CreditCardProcessingInformation creditCardProcessingInformation)
        {
            // GetReceiptCreditCardInformation is passed as a method group, so the helper calls
            // back into this page's base class for the card details it prints on a receipt.
            mHelper = new CreditCardPageViewModelHelper
            {
                CreditCardProcessingInformation = creditCardProcessingInformation,
                GetReceiptCreditCardInformation = GetReceiptCreditCardInformation
            };

            var order = creditCardProcessingInformation.Order;
            // The default charge equals the cap, so the user starts at the order's full customer
            // portion and can only lower it.
            AmountToCharge = MaxAmountToCharge = order.TotalCustomerPortion;

            // A null transaction list gives null here rather than throwing, and
            // IsExistingAuthorization is then false.
            CreditCardTransaction = order.CreditCardTransactions?.LastOrDefault();
            IsExistingAuthorization = CreditCardTransaction != null;

            // The hosted page runs under the merchant of the branch the order ships from.
            var merchant = creditCardProcessingInformation.Branches?.FirstOrDefault(branch => branch.BranchCode.StringsNullTrimMatchIgnoreCase(order.DestinationBranch))?.Merchant;
            // When no branch matches the destination branch, or the matching branch has no
            // merchant, this constructor leaves CreditCardMerchantCredential unset.
            if (merchant != null)
            {
                // Copies the branch merchant's fields one to one; only MerchantAccountType
                // changes, narrowed to a byte.
                CreditCardMerchantCredential = new CreditCardMerchantCredential
                {
                    AccountId = merchant.AccountId,
                    AccountToken = merchant.AccountToken,
                    Branch = merchant.Branch,
                    CreditCardCredentialId = merchant.CredentialId,
                    IsDefaultUser = merchant.IsDefaultUser,
                    MerchantAccountType = (byte)merchant.MerchantAccountType,
                    MerchantName = merchant.MerchantName,
                    TerminalId = merchant.TerminalId
                };
            }
        }

        /// <summary>
        /// A card can be saved only when the base page and the helper both allow it.
        /// </summary>
        public override bool CanSaveCard => base.CanSaveCard && mHelper.CanSaveCard();

        protected override void ExecuteChooseAutoPayCommand() => mHelper.ExecuteChooseAutoPayCommand(NavigateForward);

        protected override Task<Result<CreditCardPreAuthorizationResponse>> ExecutePreAuthorization()
        {
            // Read once, so the card ID and the payment account ID below are chosen from the same
            // answer.
            var isNewCard = CreditCardAutoPayViewModel.IsNewCard;

            // At most one card reference is sent: a saved card sends only its auto pay ID, and a
            // new card sends only the parsed payment account ID. If a new card's PaymentAccountId
            // is not a valid Guid, both stay null.
            return mHelper.ExecutePreAuthorization(this, new PreAuthorization
            {
                CreditCardAutoPayId = isNewCard ? (Guid?)null : CreditCardAutoPayViewModel.CreditCardAutoPayId,
                PaymentAccountId = isNewCard && Guid.TryParse(PaymentAccountId, out var paymentAccountId) ? paymentAccountId : (Guid?)null
            });
        }

        protected override string GetAutoPayAcknowledgment() => mHelper.GetAutoPayAcknowledgment();

        /// <summary>
        /// No configuration of the app carries the merchant's gateway addresses, so there is none
        /// to give and the hosted setup reports its own error.
        /// </summary>
        protected override string GetCreditCardUrl(CreditCardUrlType creditCardUrlType) => null;

        protected override IPrintManager GetPrintManager() => mHelper.GetPrintManager();

        protected override Func<PrinterModel, IReceiptLabel> GetReceiptLabelGenerator() => mHelper.GetReceiptLabelGenerator();

        protected override PrinterModel GetSelectedPrinterModel() => mHelper.GetSelectedPrinterModel();

        protected override PrinterModel[] GetSupportedPrinterModels() => mHelper.GetSupportedPrinterModels();

        /// <summary>
        /// Back is wrapped in a lambda so the helper can return the printed label data to the
        /// previous page.
        /// </summary>
        protected override void Navigate(PrintedLabel printedLabel) => mHelper.Navigate(printedLabel, data => Back(data));

        /// <summary>
        /// The helper receives NavigateForward so it can open the signature page with the given
        /// acknowledgement.
        /// </summary>
        protected override void NavigateForwardToSignaturePage(SignatureAcknowledgement acknowledgement) => mHelper.NavigateForwardToSignaturePage(NavigateForward, acknowledgement);

        protected override bool VerifyWifiConnection() => mHelper.VerifyWifiConnection();
    }
}
