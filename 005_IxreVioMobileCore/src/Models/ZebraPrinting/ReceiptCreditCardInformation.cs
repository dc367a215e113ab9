/*
 * Card payment details for a receipt: amount, authorization code, cardholder, card number text,
 * card type, transaction date and kind, and signee information.
 */
using System;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptCreditCardInformation
    {
        #region Property Definitions
        public decimal AmountReceived { get; set; }
        public string AuthorizationCode { get; set; }
        public string CardHolderName { get; set; }
        public string CardNumber { get; set; }
        public string CardType { get; set; }
        public ReceiptSigneeInformation SigneeInformation { get; set; }
        public DateTime TransactionDate { get; set; }
        public string TransactionType { get; set; }
        #endregion
    }
}
