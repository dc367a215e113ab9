/*
 * Holds one rental item: number, serial number, available quantity, equipment status and whether
 * it is shipped or returned.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public class Rental
    {
        public decimal QuantityAvailable { get; set; }
        public string RentalNumber { get; set; }
        public RentalEquipmentStatusType RentalStatusType { get; set; }
        public string SerialNumber { get; set; }
        public ShipOrReturn ShipOrReturn { get; set; }
    }
}
