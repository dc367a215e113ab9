/*
 * Models a truck with its location, stock, orders and load state, plus refresh bookkeeping in two
 * dictionaries keyed by RefreshType. The constructor seeds both dictionaries for the same four
 * refresh types, and ToString builds a label from truck number and description.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxreVio.Tims.Models
{
    public class Truck
    {
        /// <summary>
        /// A truck the service sends has no refresh bookkeeping, so each starts with its orders, inventory, base stock
        /// and location never refreshed; stored values replace these when read back.
        /// </summary>
        public Truck()
        {
            RefreshTypes = new Dictionary<RefreshType, bool>();
            LastRefreshDates = new Dictionary<RefreshType, DateTime>();
            // Only these four types are seeded, so reading any other RefreshType through the
            // indexer throws KeyNotFoundException unless it is added first.
            foreach (var type in new[] { RefreshType.RefreshTypeOrders, RefreshType.RefreshInventory, RefreshType.RefreshTypeTruckBaseStock, RefreshType.RefreshLocation })
            {
                RefreshTypes[type] = false;
                LastRefreshDates[type] = DateTime.MinValue;
            }
        }

        #region Public Fields

        public decimal Area { get; set; }
        /// <summary>
        /// The constructor does not create BaseStock, Inventory or Orders, so these lists stay null
        /// until assigned.
        /// </summary>
        public List<TruckBaseStockInventoryItem> BaseStock { get; set; }
        public string Branch { get; set; }
        public string CurrentUsername { get; set; }
        public string Description { get; set; }
        public bool DoAutoSelect { get; set; }
        public string GasLocation { get; set; }
        public string HardgoodLocation { get; set; }
        public List<Inventory> Inventory { get; set; }
        public bool IsBeingLoaded { get; set; }
        public bool IsBeingUnloaded { get; set; }
        /// <summary>
        /// Setting LastRefreshDates or RefreshTypes replaces the whole dictionary, dropping the
        /// seeded entries; the two are matched only by key.
        /// </summary>
        public Dictionary<RefreshType, DateTime> LastRefreshDates { get; set; }
        /// <summary>
        /// Latitude and Longitude are nullable here, unlike TruckLocation's, and LocationDateTime
        /// is DateTime.MinValue until set.
        /// </summary>
        public decimal? Latitude { get; set; }
        public DateTime LocationDateTime { get; set; }
        public decimal? Longitude { get; set; }
        public List<TruckOrder> Orders { get; set; }
        public Dictionary<RefreshType, bool> RefreshTypes { get; set; }
        public string RentalLocation { get; set; }
        public Guid TruckId { get; set; }
        public TruckLoadUnloadType TruckLoadUnloadType { get; set; }
        public int TruckNumber { get; set; }
        public string VehicleIdNumber { get; set; }
        public decimal Weight { get; set; }

        #endregion

        public override string ToString()
        {
            // Blank or whitespace-only descriptions fall back to placeholder text; others are
            // trimmed, so truck 12 with " Box " renders as "12 - Box".
            var preparedDescription = string.IsNullOrWhiteSpace(Description)
                ? "NO DESCRIPTION PROVIDED"
                : Description.Trim();

            return $"{TruckNumber} - {preparedDescription}";
        }
    }
}
