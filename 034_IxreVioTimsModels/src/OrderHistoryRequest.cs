/*
 * Request for the order history of one customer, by CustomerId.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class OrderHistoryRequest
    {
        public Guid CustomerId { get; set; }
    }
}
