/*
 * Holds one inventory lot: part, supplier, location, lot numbers, expiration date and integer
 * quantities received, returned, sold and adjusted.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class Lot
    {
        public int AdjustmentQuantity { get; set; }
        public DateTime? ExpirationDate { get; set; }
        /// <summary>
        /// Nullable, so a lot may carry no inventory lot ID.
        /// </summary>
        public Guid? InventoryLotId { get; set; }
        public string Location { get; set; }
        public string LotNumber { get; set; }
        public string ManufacturersLotNumber { get; set; }
        public string Part { get; set; }
        public int QuantityReceived { get; set; }
        public int QuantityReturned { get; set; }
        public int QuantitySold { get; set; }
        public string Supplier { get; set; }
    }
}
