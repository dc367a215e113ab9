/*
 * A latitude and longitude pair set through the constructor. Both properties keep public setters,
 * so the position can be changed afterward.
 */
namespace IxreVio.MobileCore.Models.Geolocation
{
    public class GeolocationPosition
    {
        #region Constructors
        public GeolocationPosition(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
        #endregion Constructors

        #region Properties
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        #endregion Properties
    }
}
