/*
 * Request that cancels the order with this Guid, with a flag to suppress emails.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class CancelOrderRequest
    {
        public Guid OrderId { get; set; }

        public bool SuppressEmails { get; set; }
    }
}
