/*
 * Describes one inventory line in a load or unload, with untagged cylinders given as serial and
 * tag pairs; nullable ids mark links that may be absent.
 */
using System;
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    public class TruckLoadInventoryItem
    {
        public Guid InventoryLocationId { get; set; }
        public Guid? OrderLineId { get; set; }
        public decimal Quantity { get; set; }
        public Guid? RentalEquipmentId { get; set; }
        public List<TagInfo> UntaggedCylinderInfo { get; set; }
    }
}
