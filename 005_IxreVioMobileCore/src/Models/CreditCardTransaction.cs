/*
 * Records one credit card transaction and has no behavior. It holds the amounts, card and holder
 * data, the credential and order it belongs to, its status, and receipt details for printing.
 */
using System;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.ZebraPrinting;

namespace IxreVio.MobileCore.Models
{
    public class CreditCardTransaction
    {
        public decimal Amount { get; set; }
        /// <summary>
        /// AppliedAmount is kept apart from Amount, and this class neither links the two nor checks
        /// either one.
        /// </summary>
        public decimal AppliedAmount { get; set; }
        public string AuthorizationCode { get; set; }
        public CreditCardDataSourceType CardDataSource { get; set; }
        public string CardFirstName { get; set; }
        public string CardLastName { get; set; }
        public string CardNumber { get; set; }
        public CreditCardType CardType { get; set; }
        public string ContractId { get; set; }
        public DateTime CreationDate { get; set; }
        public Guid CreditCardCredentialId { get; set; }
        /// <summary>
        /// CreditOrDebit is a plain int code rather than an enum, so any value can be stored.
        /// </summary>
        public int CreditOrDebit { get; set; }
        public string CustomerNumber { get; set; }
        /// <summary>
        /// OrderId is nullable, so a transaction can exist with no linked order, while OrderNumber
        /// is an int that defaults to zero.
        /// </summary>
        public Guid? OrderId { get; set; }

        /// <summary>
        ///     Gets or sets the order number.
        /// </summary>
        /// <value>
        ///     The order number.
        /// </value>
        public int OrderNumber { get; set; }

        public string PaymentAccountId { get; set; }
        public ReceiptCreditCardInformation ReceiptCreditCardInformation { get; set; }

        /// <summary>
        ///     Gets or sets the reference number.
        /// </summary>
        /// <value>
        ///     The reference number.
        /// </value>
        public int ReferenceNumber { get; set; }

        public int SequenceNumber { get; set; }
        public CreditCardStatusType Status { get; set; }
        public decimal TaxAmount { get; set; }
        /// <summary>
        /// TransactionDateTime is separate from CreationDate, and nothing here compares or orders
        /// the two.
        /// </summary>
        public DateTime TransactionDateTime { get; set; }

        public string TransactionRoutingIdentifier { get; set; }
        /// <summary>
        /// TransactionType is a free-form string, unlike the enum-typed CardType and Status.
        /// </summary>
        public string TransactionType { get; set; }
    }
}
