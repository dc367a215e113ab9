/*
 * Builds the payload for loading or unloading a truck, grouping cylinder, hardgood serial number
 * and rental equipment ids with inventory lines, plus full-load flags, position and user initials.
 */
using System;
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    public class TruckLoadUnloadRequest
    {
        public TruckLoadUnloadRequest()
        {
            // The constructor creates all four lists empty, so callers can Add to them without
            // null checks; Latitude and Longitude stay null unless set.
            CylinderIds = new List<Guid>();
            HardgoodSerialNumberIds = new List<Guid>();
            RentalEquipmentIds = new List<Guid>();
            Inventory = new List<TruckLoadInventoryItem>();
        }

        public List<Guid> CylinderIds { get; set; }
        public List<Guid> HardgoodSerialNumberIds { get; set; }
        public List<TruckLoadInventoryItem> Inventory { get; set; }
        public bool IsFullLoad { get; set; }
        public bool IsFullUnload { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public List<Guid> RentalEquipmentIds { get; set; }
        public Guid TruckId { get; set; }
        public string UserInitials { get; set; }
    }
}
