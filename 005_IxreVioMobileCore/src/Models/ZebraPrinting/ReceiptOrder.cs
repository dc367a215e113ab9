/*
 * Receipt data for one order, with nested comments, lines, notes and payment. The constructor
 * fills labels, strings and collections so a new order has no null arrays and no null payment.
 */
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;
using System;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptOrder
    {
        /// <summary>
        /// Labels default to "Arrival" and "Departure"; DotTrailFileContents is not set and stays
        /// null, and every DateTime starts at DateTime.MinValue.
        /// </summary>
        public ReceiptOrder()
        {
            ArrivalTimeLabel = "Arrival";
            CustomerCode = string.Empty;
            CustomerName = string.Empty;
            DepartureTimeLabel = "Departure";
            DestinationBranch = String.Empty;
            // Empty arrays rather than null let code iterate OrderComments, OrderLines and
            // OrderNotes without null checks.
            OrderComments = new ReceiptOrderComment[0];
            OrderLines = new ReceiptOrderLine[0];
            OrderNotes = new ReceiptOrderNote[0];
            // The payment gets its own constructor defaults, including new charges and totals
            // objects.
            OrderPayment = new ReceiptOrderPayment();
        }

        public DateTime ArrivalTime { get; set; }
        
        public string ArrivalTimeLabel { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerName { get; set; }

        public DateTime DepartureTime { get; set; }

        public string DepartureTimeLabel { get; set; }

        public string DestinationBranch { get; set; }

        public string DotTrailFileContents { get; set; }

        public bool IsCodOrder { get; set; }

        public bool IsFutureOrder { get; set; }

        public bool IsIndustrialOrder { get; set; }

        public bool IsQuote { get; set; }

        public bool MatchOrderEntryPickingTicket { get; set; }

        public ReceiptOrderComment[] OrderComments { get; set; }

        public DateTime OrderDate { get; set; }

        public ReceiptOrderLine[] OrderLines { get; set; }

        public ReceiptOrderNote[] OrderNotes { get; set; }

        public long OrderNumber { get; set; }

        public ReceiptOrderPayment OrderPayment { get; set; }

        public ReceiptOrderPricingType OrderPricingType { get; set; }

        public ReceiptOrderVolumePrintType OrderVolumePrintType { get; set; }

        public DateTime QuoteExpirationDate { get; set; }

        public int SequenceNumber { get; set; }

        public DateTime ShipDate { get; set; }
    }
}
