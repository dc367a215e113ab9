/*
 * Holds one counted line of a physical inventory: part identity, quantities, cost, bin, units of
 * measure and a row version, with two fields mapped through a custom Json.NET converter.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;
using System;

namespace IxreVio.Tims.Models
{
    public class PhysicalInventoryHardgoodDetail
    {
        /// <summary>
        /// Nullable, like CountedQuantity, so an unset adjustment or count is distinct from zero.
        /// </summary>
        public decimal? AdjustQuantity { get; set; }
        public string BinLocation { get; set; }
        public decimal CommittedQuantity { get; set; }
        public decimal Cost { get; set; }
        public UpdateCountAction CountAction { get; set; }
        public decimal? CountedQuantity { get; set; }
        public string CountId { get; set; }
        public int DecimalsInQuantity { get; set; }
        public string Description { get; set; }
        public string Description2 { get; set; }
        public ItemType ItemType { get; set; }
        public string Location { get; set; }
        public string ManufacturerPartNumber { get; set; }
        public string Part { get; set; }
        public Guid PhysicalInventoryDetailId { get; set; }
        public decimal PresentationIndex { get; set; }

        /// <summary>
        /// Read and written through DecimalToIntJsonConverter instead of Json.NET's default int
        /// handling; Source below uses the same converter.
        /// </summary>
        [JsonConverter(typeof(DecimalToIntJsonConverter))]
        public int PrimaryBin { get; set; }
        public string ProductCategory { get; set; }
        public decimal QuantityOnHand { get; set; }
        /// <summary>
        /// A byte array, so two values must be compared element by element, not with ==.
        /// </summary>
        public byte[] RowVersion { get; set; }

        [JsonConverter(typeof(DecimalToIntJsonConverter))]
        public int Source { get; set; }
        public string Supplier { get; set; }
        public UnitOfMeasure[] UnitofMeasures { get; set; }
    }
}
