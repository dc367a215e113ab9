/*
 * Describes one replenishment of an inventory location: the audit transaction type, quantity and
 * unit-of-measure count, optional volume, module name, and whether it succeeded.
 */
using System;

using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class ReplenishQuantity
    {
        public InventoryAuditTransactionType InventoryAuditTransactionType { get; set; }

        public Guid InventoryLocationId { get; set; }

        public bool IsSuccessful { get; set; }

        public string ModuleName { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitOfMeasureCount { get; set; }

        public decimal? Volume { get; set; }
    }
}
