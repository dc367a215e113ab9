/*
 * Request data for a delivery receipt: the customer and order it belongs to, the markup to print
 * at a given dots-per-row width, and whether and where to email it. A flag controls posting when
 * the order is not on file.
 */
using System;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class DeliveryReceipt
    {
        #region Property Definitions
        public Guid CustomerId { get; set; }
        public bool DoPostReceiptIfOrderNotOnFile { get; set; }
        public bool EmailReceipt { get; set; }
        public Guid OrderId { get; set; }
        public long OrderNumber { get; set; }
        public int PrinterDotsPerRow { get; set; }
        public ReceiptMarkup ReceiptMarkup { get; set; }
        public string RecipientEmailAddress { get; set; }
        public int SequenceNumber { get; set; }
        #endregion
    }
}
