/*
 * Carries the Guid of the truck whose base stock is requested.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class TruckBaseStockRequest
    {
        public Guid TruckId { get; set; }
    }
}
