/*
 * Request to convert the quote with this order id into an invoice.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class QuoteToInvoiceRequest
    {
        public Guid OrderId { get; set; }
    }
}
