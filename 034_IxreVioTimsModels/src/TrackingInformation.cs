using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Tracking entry with primary and secondary identifiers, a backing object string, quantity,
    /// nullable available quantity and direction.
    /// </summary>
    public class TrackingInformation
    {
        public string BackingObject { get; set; }

        public string PrimaryIdentifier { get; set; }

        public decimal Quantity { get; set; }

        public decimal? QuantityAvailable { get; set; }

        public string SecondaryIdentifier { get; set; }

        public ShipOrReturn ShipOrReturn { get; set; }
    }
}
