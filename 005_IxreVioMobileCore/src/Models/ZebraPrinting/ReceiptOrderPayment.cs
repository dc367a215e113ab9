/*
 * Payment details for a receipt order: cash and card amounts, the customer portion and
 * description, charges and totals, and two payment types.
 */
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptOrderPayment
    {
        /// <summary>
        /// Defaults are an empty description, a fixed message text, new charges and totals objects,
        /// an empty card-amount array and CreditCardSplitPaymentType set to Charge;
        /// OrderTotalPaymentType is not set and keeps the enum's default value.
        /// </summary>
        public ReceiptOrderPayment()
        {
            CustomerDescription = string.Empty;
            NotDisplayingPaymentDetailsMessage = "No payment required";
            OrderPaymentCharges = new ReceiptOrderPaymentCharges();
            OrderPaymentTotals = new ReceiptOrderPaymentTotals();
            CreditCardSplitPaymentType = ReceiptOrderPaymentType.Charge;
            CreditCardsReceived = new decimal[0];
        }

        public decimal CashReceived { get; set; }

        public ReceiptOrderPaymentType CreditCardSplitPaymentType { get; set; }

        public decimal[] CreditCardsReceived { get; set; }

        public string CustomerDescription { get; set; }

        public decimal CustomerPortion { get; set; }

        public string NotDisplayingPaymentDetailsMessage { get; set; }

        public ReceiptOrderPaymentCharges OrderPaymentCharges { get; set; }

        public ReceiptOrderPaymentTotals OrderPaymentTotals { get; set; }

        public ReceiptOrderPaymentType OrderTotalPaymentType { get; set; }
    }
}
