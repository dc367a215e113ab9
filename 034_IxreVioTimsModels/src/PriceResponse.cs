/*
 * Wraps a list of CustomerPrice results; the Price type is not used here.
 */
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    public class PriceResponse
    {
        public List<CustomerPrice> Prices { get; set; }
    }
}
