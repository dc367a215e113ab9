/*
 * Purchase history of one item for one customer, with item identity fields, the latest invoice
 * date and the past lines.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public class OrderHistory
    {
        public OrderHistory()
        {
            // Identity gets a fresh Guid per instance, so two history rows built locally never
            // share one; a deserialized value replaces it.
            Identity = Guid.NewGuid();
        }

        public AssemblyType AssemblyType { get; set; }

        public Guid CustomerId { get; set; }

        public string Description1 { get; set; }

        public string Description2 { get; set; }

        public Guid Identity { get; set; }

        public Guid? InventoryItemId { get; set; }

        public ItemType ItemType { get; set; }

        public string Location { get; set; }

        public DateTime? MostRecentInvoiceDate { get; set; }

        /// <summary>
        /// Not created by the constructor; stays null until assigned.
        /// </summary>
        public List<OrderLineHistory> OrderLineHistory { get; set; }

        public string Part { get; set; }

        public string Supplier { get; set; }
    }
}
