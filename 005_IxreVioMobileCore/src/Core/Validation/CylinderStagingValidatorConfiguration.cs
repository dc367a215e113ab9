using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// The settings and order facts that the cylinder staging rules are judged by; the staging
    /// page fills it once from the cylinder configuration and the current order.
    /// </summary>
    public class CylinderStagingValidatorConfiguration
    {
        #region Property Definitions
        /// <summary>
        /// The customer the order is for; customer-owned cylinders of other customers are flagged.
        /// </summary>
        public string CustomerCode { get; set; }

        /// <summary>
        /// Workflow state for red-tagged returns; empty means red tagging is not offered.
        /// </summary>
        public string DefaultTruckFrozenState { get; set; }

        /// <summary>
        /// Workflow state for full returns; empty means the full-return marks are not offered.
        /// </summary>
        public string DefaultTruckFullState { get; set; }

        /// <summary>
        /// Order-line scanning only: the item every scanned cylinder must be. Empty means any item.
        /// </summary>
        public string DesiredPart { get; set; }

        public string DesiredSupplier { get; set; }

        /// <summary>
        /// Warns on a ship or return whose cylinder status says the other tab (MOB_warnDriver),
        /// and on shipping an empty cylinder.
        /// </summary>
        public bool IncorrectStatusWarning { get; set; }

        public bool IsExpandedLotTrackingActivated { get; set; }

        public bool IsWarehouseTransfer { get; set; }

        public bool MobileEnableItemOverrideReturns { get; set; }

        /// <summary>
        /// Customer-owned cylinders ship only to their owner (SYS_ownershipOnly); otherwise
        /// shipping them elsewhere only warns.
        /// </summary>
        public bool OwnerShipOnlyMobile { get; set; }

        /// <summary>
        /// Validate retest dates at the customer stop (RETEST_Mobile).
        /// </summary>
        public bool RetestMobile { get; set; }

        public TagFormat TagFormat { get; set; }
        #endregion
    }
}
