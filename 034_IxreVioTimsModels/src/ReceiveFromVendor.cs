/*
 * Records one receipt of stock from a vendor: an id, vendor code and name, supplier and part,
 * location, quantity, and the transaction date and time.
 */
using System;

using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class ReceiveFromVendor
    {
        public Guid Id { get; set; }

        public string Location { get; set; }

        public string Part { get; set; }

        public int Quantity { get; set; }

        public string Supplier { get; set; }

        public DateTime TransactionDateTime { get; set; }

        public string VendorCode { get; set; }

        public string VendorName { get; set; }
    }
}
