/*
 * Pairs a Success flag and a Message with a LocationPosition and a DistanceTravelled value.
 */
namespace IxreVio.MobileCore.Models.Location
{
    public class LocationResult
    {
        #region Properties
        public double DistanceTravelled { get; set; }

        public string Message { get; set; }

        public LocationPosition Position { get; set; }

        public bool Success { get; set; }
        #endregion Properties
    }
}
