/*
 * Returns one lot's tracking data on top of ResponseBase; it mirrors Lot but uses decimal
 * quantities and the names PartNumber and ManufacturerLotNumber, so mapping between the two is not
 * direct.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class LotTrackingInformationResponse : ResponseBase
    {
        public decimal AdjustmentQuantity { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public Guid? InventoryLotId { get; set; }
        public string Location { get; set; }
        public string LotNumber { get; set; }
        public string ManufacturerLotNumber { get; set; }
        public string PartNumber { get; set; }
        public decimal QuantityReceived { get; set; }
        public decimal QuantityReturned { get; set; }
        public decimal QuantitySold { get; set; }
        public string Supplier { get; set; }
    }
}
