/*
 * Full order model built on BaseOrder: header, billing, shipping, payment and status fields, plus
 * its lines and comments. The constructor creates both lists empty. CustomerCode reads from the
 * attached Customer when there is one. The Formatted properties are derived and marked JsonIgnore,
 * so Newtonsoft skips them when serializing. Setting MobileOrderMode copies the value onto each
 * line the order holds at that moment.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Order;
using Newtonsoft.Json;

namespace IxreVio.Tims.Models
{
    public class Order : BaseOrder
    {
        /// <summary>
        /// Both lists start empty rather than null, so callers such as CurrentOrder.SaveLineToOrder
        /// can add to them on a new order.
        /// </summary>
        public Order()
        {
            OrderLines = new List<OrderLine>();
            OrderComments = new List<OrderComment>();
        }

        public string AddressCode { get; set; }

        public string ApplyToNumber { get; set; }

        public string AutoSelectOverride { get; set; }

        public string ConfirmationEmailAddresses { get; set; }

        public string ConfirmationFaxNumbers { get; set; }

        public bool ContainsExceptions { get; set; }

        public CreditCardPaymentInformation CreditCardPaymentInformation { get; set; }

        public decimal CreditCardTransaction { get; set; }

        /// <summary>
        /// When this is non-null it becomes the source of CustomerCode, and the stored code is
        /// hidden.
        /// </summary>
        public Customer Customer { get; set; }

        /// <summary>
        /// The getter returns Customer.CustomerCode whenever Customer is set. The setter writes
        /// only mCustomerCode, so setting "C100" and then attaching a Customer with code "C200"
        /// reads back "C200".
        /// </summary>
        public string CustomerCode
        {
            get => Customer == null ? mCustomerCode : Customer.CustomerCode;
            set => mCustomerCode = value;
        }

        public Guid CustomerId { get; set; }

        public decimal DepositAmount { get; set; }

        public bool DoResetDeliveryCharge { get; set; }

        public bool? DropShipLines { get; set; }

        public int? ExternalReferenceNumber { get; set; }

        /// <summary>
        /// Returns an empty string when the trimmed gas P/O is null or empty; otherwise prefixes
        /// it, so " 123 " becomes "Gas P/O 123" if NullTrim trims.
        /// </summary>
        [JsonIgnore]
        public string FormattedGasPurchaseOrderNumber
        {
            get
            {
                if (string.IsNullOrEmpty(GasPurchaseOrder.NullTrim()))
                {
                    return string.Empty;
                }

                return "Gas P/O " + GasPurchaseOrder.NullTrim();
            }
        }

        /// <summary>
        /// Returns null when there is no OrderDate; otherwise the short date pattern "d" in the
        /// current culture.
        /// </summary>
        [JsonIgnore]
        public string FormattedOrderDate => OrderDate?.ToString("d");

        /// <summary>
        /// Combines OrderNumber and SequenceNumber through DataFormatter; it is computed on each
        /// read and never serialized.
        /// </summary>
        [JsonIgnore]
        public string FormattedOrderNumber => DataFormatter.FormatOrderNumber(OrderNumber, SequenceNumber);

        /// <summary>
        /// Same rule as the gas variant: empty when the trimmed P/O is empty, otherwise "P/O " plus
        /// the trimmed value.
        /// </summary>
        [JsonIgnore]
        public string FormattedPurchaseOrderNumber
        {
            get
            {
                if (string.IsNullOrEmpty(PurchaseOrder.NullTrim()))
                {
                    return string.Empty;
                }

                return $"P/O {PurchaseOrder.NullTrim()}";
            }
        }

        /// <summary>
        /// Null when ShipDate is null; otherwise the current culture's short date.
        /// </summary>
        [JsonIgnore]
        public string FormattedShipDate => ShipDate?.ToString("d");

        public decimal Freight { get; set; }

        public HandheldOrderStatus HandheldStatus { get; set; }

        public string HandlingCode { get; set; }

        public bool HasDeletedLines { get; set; }

        public decimal HazzardousCharge { get; set; }

        public bool IgnoreExistingTagIds { get; set; }

        public bool? InitialOrder { get; set; }

        public bool IsPartialOrder { get; set; }

        public bool IsQuote { get; set; }

        public bool IsWarehouseTransfer { get; set; }

        public DateTime LastRefreshDateTime { get; set; }

        public bool? MailOrder { get; set; }

        /// <summary>
        /// The setter stores the mode and, only when OrderLines has data, overwrites each line's
        /// MobileOrderMode. Lines added afterwards keep whatever mode they already had.
        /// </summary>
        public MobileOrderMode MobileOrderMode
        {
            get => mMobileOrderMode;

            set
            {
                mMobileOrderMode = value;
                if (OrderLines.HasData())
                {
                    foreach (var line in OrderLines)
                    {
                        line.MobileOrderMode = mMobileOrderMode;
                    }
                }
            }
        }

        public bool NeedsConfirmed { get; set; }

        public List<OrderComment> OrderComments { get; set; }

        public string OrderEnteredByInitials { get; set; }

        public List<OrderLine> OrderLines { get; set; }

        public OrderSelectionProcessingType? OrderSelectionProcessingType { get; set; }

        public string OrderSource { get; set; }

        public ObjectStateType OrderState { get; set; }

        public OrderPaymentType PaymentType { get; set; }

        public decimal PhoneNumber { get; set; }

        public DateTime? QuoteExpirationDate { get; set; }

        public string ReceiptEmailAddresses { get; set; }

        public string RecipientEmailAddress { get; set; }

        public string Salesperson { get; set; }

        public decimal? SelectedCustomerPortion { get; set; }

        public bool? ShipComplete { get; set; }

        public DateTime? ShipDate { get; set; }

        public string ShippingName { get; set; }

        public byte[] SignatureImage { get; set; }

        public string SigneeName { get; set; }

        public int Status { get; set; }

        public string TaxCode { get; set; }

        public string Terms { get; set; }

        public string Territory { get; set; }

        public decimal TotalCustomerPortion { get; set; }

        public decimal TotalTax { get; set; }

        public Guid? WorkflowInstanceId { get; set; }

        /// <summary>
        /// Backing for the CustomerCode setter; read only while Customer is null.
        /// </summary>
        private string mCustomerCode;
        /// <summary>
        /// Backing for MobileOrderMode; the line list holds its own copies of the value.
        /// </summary>
        private MobileOrderMode mMobileOrderMode;
    }
}
