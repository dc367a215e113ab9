/*
 * Request to send an order's confirmation to a set of email addresses and fax numbers.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class OrderConfirmationRequest
    {
        public string[] EmailAddresses { get; set; }

        public string[] FaxNumbers { get; set; }

        public Guid OrderId { get; set; }
    }
}
