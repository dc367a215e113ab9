/*
 * Holds one location reading: coordinates, altitude, heading and speed with their accuracy
 * figures, and a DateTimeOffset timestamp that keeps the time zone offset.
 */
using System;

namespace IxreVio.MobileCore.Models.Location
{
    public class LocationPosition
    {
        #region Properties
        public double Accuracy { get; set; }

        public double Altitude { get; set; }

        public double AltitudeAccuracy { get; set; }

        public double Heading { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Speed { get; set; }

        public DateTimeOffset Timestamp { get; set; }
        #endregion Properties
    }
}
