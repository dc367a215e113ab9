/*
 * Request shapes for an exact-inventory lookup: a nullable customer id plus items identified by
 * location, supplier, part, unit and quantity.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class ExactInventoryItemRequest
    {
        public string Location { get; set; }

        public string Part { get; set; }

        public decimal Quantity { get; set; }

		public string Supplier { get; set; }

		public string UnitOfMeasure { get; set; }
	}

	public class ExactInventoryRequest
    {
        public Guid? CustomerId { get; set; }

        public ExactInventoryItemRequest[] Items { get; set; }
    }
}
