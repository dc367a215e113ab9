/*
 * Carries the per-line data shared by order line and order line summary types: item classification
 * flags, quantities, pricing details, hazard information and an optional bulk gas installation. No
 * member computes anything and there is no constructor, so the strings and BulkGasInstallation
 * start as null, the flags start as false and the numeric fields start at zero.
 */
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.Models.Enums;
using System;

namespace IxreVio.MobileCore.Models.Order
{
    /// <summary>
    /// Represents an OrderLine that has been sent to TeD or has been loaded
    /// from-TeD.  It contains all related properties of an OrderLine that
    /// would be shared by an IOrderLine and/or IOrderLineSummary.
    /// </summary>
    public class BaseOrderLine
    {
        #region Public Properties

        public AssemblyType AssemblyType { get; set; }
        public BulkGasInstallation BulkGasInstallation { get; set; }
        /// <summary>
        /// Nullable, so a line can have no bulk gas type. This is set separately from the
        /// BulkGasInstallation reference, which has its own non-nullable BulkGasType.
        /// </summary>
        public BulkGasType? BulkGasType { get; set; }
        public string ComponentTieLine { get; set; }
        public string CustomerItem { get; set; }
        public decimal CustomerPortion { get; set; }
        /// <summary>
        /// These are decimal-place counts, not values. OrderLinePaymentDetailsItem has a same-named
        /// DecimalsInPrice that it passes to ToFormattedPrice.
        /// </summary>
        public int DecimalsInPrice { get; set; }
        public int DecimalsInQuantity { get; set; }
        public int DecimalsInVolume { get; set; }
        public string DepartmentOfTransportationDescription { get; set; }
        public string DepartmentOfTransportationUnNumber { get; set; }
        public decimal Discount { get; set; }
        public FlammabilityLevelType FlammabilityLevel { get; set; }
        public decimal HazardousCharge { get; set; }
        public bool IsBulkRental { get; set; }
        public bool IsCylinderAcmTracked { get; set; }
        public bool IsCylinderExchangeItem { get; set; }
        public bool IsFeeLine { get; set; }
        public bool IsNonStockSpecial { get; set; }
        public bool IsQuantityControlled { get; set; }
        public bool IsSerialTracked { get; set; }
        public bool IsSpecial { get; set; }
        public bool IsTagIdRequired { get; set; }
        public bool IsVariableVolumeGas { get; set; }
        public bool IsVolumeInQuantity { get; set; }
        public bool IsWarehouseTransfer { get; set; }
        public ItemType ItemType { get; set; }
        public string LineNumber { get; set; }
        public string Location { get; set; }
        public Guid OrderLineId { get; set; }
        public ObjectStateType OrderLineState { get; set; }

        public decimal QuantityBackordered { get; set; }
        public decimal QuantityOrdered { get; set; }
        /// <summary>
        /// This is the only nullable quantity, so an unset per-assembly quantity stays apart from
        /// zero. The ordered, shipped and backordered quantities start at zero.
        /// </summary>
        public decimal? QuantityPerAssembly { get; set; }
        public decimal QuantityShipped { get; set; }
        public decimal SpecialFactor { get; set; }
        public string Supplier { get; set; }

        #endregion Public Properties
    }
}
