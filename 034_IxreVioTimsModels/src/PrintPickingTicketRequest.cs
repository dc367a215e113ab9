/*
 * Request to print an order's picking ticket on a numbered printer with a chosen price type.
 */
using System;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public class PrintPickingTicketRequest
    {
        public Guid OrderId { get; set; }

        public int PrinterNumber { get; set; }

        public PickingTicketPriceType TicketPriceType { get; set; }
    }
}
