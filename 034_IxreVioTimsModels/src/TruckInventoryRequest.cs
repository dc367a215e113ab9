/*
 * Carries the Guid of the truck whose inventory is requested.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class TruckInventoryRequest
    {
        public Guid TruckId { get; set; }
    }
}
