/*
 * Holds the order header data shared by order and order summary types: identifiers, branches,
 * amounts, payment details, the shipping address and signature points. The constructor is the only
 * code in it, and it sets just one collection, so every other reference property starts as null
 * until a caller assigns it.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using System;
using System.Collections.Generic;

namespace IxreVio.MobileCore.Models.Order
{
    /// <summary>
    /// Represents an Order that has been sent to TeD or has been loaded
    /// from-TeD.  It contains all related properties of an Order that
    /// would be shared by an IOrder and/or IOrderSummary.
    /// </summary>
    public class BaseOrder
    {
        #region Public Constructors

        public BaseOrder()
        {
            // Only this list is created here. SignaturePoints and OrderAmountSummary stay null, so
            // code that reads them must check for null before using them.
            CreditCardTransactions = new List<CreditCardTransaction>();
        }

        #endregion Public Constructors

        #region Public Properties

        public bool CreditCardPaymentWasProcessed { get; set; }
        public List<CreditCardTransaction> CreditCardTransactions { get; set; }
        /// <summary>
        /// Nullable, so a missing delivery charge stays apart from an explicit zero. Discount,
        /// MiscellaneousAmount and Other are plain decimals that start at zero.
        /// </summary>
        public decimal? DeliveryCharge { get; set; }
        public string DestinationBranch { get; set; }
        public decimal Discount { get; set; }
        public string GasPurchaseOrder { get; set; }
        public bool IsCreditMemo { get; set; }
        public decimal MiscellaneousAmount { get; set; }
        public OrderAmountSummary OrderAmountSummary { get; set; }
        /// <summary>
        /// Null on a new instance; it does not default to the current time.
        /// </summary>
        public DateTime? OrderDate { get; set; }
        public decimal OrderFlag { get; set; }
        public Guid OrderId { get; set; }
        public long OrderNumber { get; set; }
        public string OriginationBranch { get; set; }
        public decimal Other { get; set; }
        public string PaymentCheckNumber { get; set; }
        public PaymentType PaymentType { get; set; }
        public string PurchaseOrder { get; set; }
        public string ReleaseNumber { get; set; }
        public Guid? ResourceLockId { get; set; }
        public int SequenceNumber { get; set; }
        public string ShippingAddressLine1 { get; set; }
        public string ShippingAddressLine2 { get; set; }
        public string ShippingCity { get; set; }
        public string ShippingState { get; set; }
        public string ShippingZip { get; set; }
        public ShipVia ShipVia { get; set; }
        public List<SignaturePoint> SignaturePoints { get; set; }
        public bool SuppressEmails { get; set; }
        public PickingTicketPriceType TicketPriceType { get; set; }
        public string UserInitials { get; set; }
        public string WarehouseCode { get; set; }

        #endregion Public Properties
    }
}
