/*
 * Summarizes an order assigned to a truck, with its customer, handheld status and order lines.
 */
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public class TruckOrder
    {
        #region Public Members

        public string CustomerCode { get; set; }
        public Guid? CustomerId { get; set; }
        public string CustomerName { get; set; }
        /// <summary>
        /// Computed on every read from OrderNumber and SequenceNumber through DataFormatter; with
        /// no setter, it changes only when those two change.
        /// </summary>
        public string FormattedOrderNumber => DataFormatter.FormatOrderNumber(OrderNumber, SequenceNumber);
        public HandheldOrderStatus HandheldOrderStatus { get; set; }
        public Guid OrderId { get; set; }
        public int OrderNumber { get; set; }
        public int SequenceNumber { get; set; }
        public string ShippingName { get; set; }
        public TruckOrderLine[] TruckOrderLines { get; set; }

        #endregion
    }
}
