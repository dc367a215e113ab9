/*
 * Returns one item's rental data: the same as Rental except for the quantity, with the status
 * named RentalEquipmentStatus.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public class RentalInformationResponse
    {
        public RentalEquipmentStatusType RentalEquipmentStatus { get; set; }
        public string RentalNumber { get; set; }
        public string SerialNumber { get; set; }
        public ShipOrReturn ShipOrReturn { get; set; }
    }
}
