/*
 * Lists the reasons a scanned code could not be matched to a single item, each with a Description
 * message to show. InProgress stands for a search that is still running rather than a failure. The
 * other members cover lookup outcomes, sign-in and network problems, rules for the current tab or
 * order, and cylinder or rental statuses that stop a load or unload.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum UnmatchedScanType
    {
        /// <summary>
        /// NotFound has value 0, so it is also the value of an unset UnmatchedScanType.
        /// </summary>
        [Description("Item not found")]
        NotFound,

        [Description("Searching inventory...")]
        InProgress,

        [Description("Multiple matches")]
        MultipleMatches,

        [Description("User authorization failure - tap to login")]
        AuthorizationFailure,

        [Description("Duplicate barcode")]
        DuplicateBarcode,

        [Description("Item already exists on order - scan from line page")]
        ItemExistsOnOrder,

        [Description("Unable to connect to the network")]
        NoConnectivity,

        [Description("Invalid type for current tab")]
        InvalidTypeForCurrentTab,

        [Description("")]
        ItemTypeCannotBeLoadedBySupplierPart,

        [Description("Cylinder must be loaded by tag ID and not MFG serial number")]
        CylinderMustBeLoadedByTagIdAndNotMfgSerialNumber,

        /// <summary>
        /// Each cylinder and rental status member below names one status that blocks the move; only
        /// RentalStatusBulkNotAllowedToUnload concerns unloading.
        /// </summary>
        [Description("Cylinder status is Retired – Load not allowed")]
        CylinderStatusRetiredNotAllowedToLoad,

        [Description("Cylinder status is Frozen – Load not allowed")]
        CylinderStatusFrozenNotAllowedToLoad,

        [Description("Cylinder status is Lost – Load not allowed")]
        CylinderStatusLostNotAllowedToLoad,

        [Description("Cylinder status is Customer Site – Load not allowed")]
        CylinderStatusCustomerSiteNotAllowedToLoad,

        [Description("Cylinder status is Out of Scope – Load not allowed")]
        CylinderStatusOutOfScopeNotAllowedToLoad,

        [Description("Rental status is Lost – Load not allowed")]
        RentalStatusLostNotAllowedToLoad,

        [Description("Rental status is Retired – Load not allowed")]
        RentalStatusRetiredNotAllowedToLoad,

        [Description("Rental marked as Bulk – Load not allowed")]
        RentalStatusBulkNotAllowedToLoad,

        [Description("Rental marked as Bulk – Unload not allowed")]
        RentalStatusBulkNotAllowedToUnload,

        [Description("Rental marked as Rented – Load not allowed")]
        RentalStatusRentedNotAllowedToLoad,

        /// <summary>
        /// Differs from AuthorizationFailure in that its message says the search was stopped
        /// because the login credentials had expired.
        /// </summary>
        [Description("TIMS search aborted due to expired login credentials")]
        ExpiredAuthorizationToken,

        [Description("Item not found at location X")]
        ItemNotFoundAtGasLocation,

        [Description("Error")]
        Error
    }
}
