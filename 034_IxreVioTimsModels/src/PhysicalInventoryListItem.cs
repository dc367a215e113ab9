/*
 * Summarizes one physical inventory count for a list: ID, description, location and an optional
 * creation date.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class PhysicalInventoryListItem
    {
        public string CountId { get; set; }
        public DateTime? CreationDate { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
    }
}
