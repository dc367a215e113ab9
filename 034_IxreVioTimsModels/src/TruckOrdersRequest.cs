/*
 * Carries a truck id and a ship date to select that truck's orders.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class TruckOrdersRequest
    {
        public DateTime ShipDate { get; set; }
        public Guid TruckId { get; set; }
    }
}
