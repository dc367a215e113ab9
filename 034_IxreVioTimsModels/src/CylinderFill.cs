/*
 * Carries one cylinder fill record: an id, location, supplier and part, the quantity, and the
 * transaction date and time.
 */
using System;

using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class CylinderFill
    {
        public Guid Id { get; set; }

        public string Location { get; set; }

        public string Part { get; set; }

        public int Quantity { get; set; }

        public string Supplier { get; set; }

        public DateTime TransactionDateTime { get; set; }
    }
}
