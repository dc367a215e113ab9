/*
 * Equipment statuses: Template is -1, Available 0 (the default) through Merged 9, then
 * RentedCappedOxygen 98 and Component 99.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum RentalEquipmentStatusType
    {
        Template = -1,
        Available,
        Rented,
        Sold,
        Unavailable,
        BulkRental,
        PendingPickup,
        PendingTransfer,
        Retired,
        Lost,
        Merged,
        RentedCappedOxygen = 98,
        Component = 99
    }
}
