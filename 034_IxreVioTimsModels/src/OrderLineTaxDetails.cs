/*
 * Tax amount for one order line, keyed by OrderLineId; the amount is nullable.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class OrderLineTaxDetails
    {
        public Guid OrderLineId { get; set; }

        public decimal? TaxAmount { get; set; }
    }
}
