/*
 * Links a customer, by Guid, to an array of Price entries.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class CustomerPrice
    {
        public Guid CustomerId { get; set; }

        public Price[] Prices { get; set; }
    }
}
