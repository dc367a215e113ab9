/*
 * Orders returned for an order request, as a list.
 */
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    public class OrderResponse
    {
        public List<Order> Orders { get; set; }
    }
}
