/*
 * A truck position with required decimal coordinates and a timestamp; TruckId is nullable.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class TruckLocation
    {
        public decimal Latitude { get; set; }
        public DateTime LocationDateTime { get; set; }
        public decimal Longitude { get; set; }
        public Guid? TruckId { get; set; }
    }
}
