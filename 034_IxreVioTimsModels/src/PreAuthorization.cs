/*
 * Card pre-authorization request for one order. It carries the amount, branch, customer code and
 * order number and sequence. It has nullable ids for a stored card, autopay or payment account,
 * and fields for raw card number, type, CVV, expiry and billing address. Nothing here enforces
 * which of these sets is filled.
 */
using System;
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
    public class PreAuthorization
    {
        public decimal Amount { get; set; }

        public string Branch { get; set; }

        public string CardHolderName { get; set; }

        public Guid? CreditCardAutoPayId { get; set; }

        public Guid? CreditCardId { get; set; }

        public string CreditCardNumber { get; set; }

        public string CreditCardType { get; set; }

        public string CustomerCode { get; set; }

        public string Cvv { get; set; }

        /// <summary>
        /// Month and year are separate nullable integers, so either can be missing on its own.
        /// </summary>
        public int? ExpirationMonth { get; set; }

        public int? ExpirationYear { get; set; }

        public Guid OrderId { get; set; }

        public long OrderNumber { get; set; }

        public Guid? PaymentAccountId { get; set; }

        public FormAddress PaymentAddress { get; set; }

        public bool SaveCard { get; set; }

        public decimal SequenceNumber { get; set; }

        public bool UseAutopayInOrderEntry { get; set; }
    }
}
