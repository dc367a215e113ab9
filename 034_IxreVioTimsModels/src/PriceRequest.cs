/*
 * Asks for prices for several criteria lines for one customer.
 */
using System;
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    public class PriceRequest
    {
        public List<PriceCriteria> Criterias { get; set; }
        public Guid CustomerId { get; set; }
    }
}
