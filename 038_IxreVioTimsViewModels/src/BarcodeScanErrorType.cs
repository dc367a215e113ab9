/*
 * Enumerates the outcomes a barcode scan can end in, from no error through rejection reasons to
 * service and login failures, each member paired with a Description attribute holding its display
 * text. Values are explicit and run from 0 to 40 with no gaps, so any integer in that range maps
 * to exactly one member. None is 0 and therefore the default value of the type, so an unassigned
 * field reads as no error.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.ViewModels
{
    public enum BarcodeScanErrorType
    {
        [Description("No Error")]
        None = 0,
        /// <summary>
        /// The limit of 25 appears only in this text; nothing in the enum enforces it, so a change
        /// to the length rule elsewhere has to be mirrored here by hand.
        /// </summary>
        [Description("Barcode length exceeds maximum of 25")]
        BarcodeTooLong = 1,
        [Description("Barcode already scanned")]
        DuplicateBarcode = 2,
        [Description("Barcode not found")]
        BarcodeNotFound = 3,
        /// <summary>
        /// Load and unload mismatches are separate members so the message can name the direction of
        /// the truck operation.
        /// </summary>
        [Description("The barcode's item does not match the truck load item")]
        BarcodeNotFoundForTruckLoadItem = 4,
        [Description("The barcode's item does not match the truck unload item")]
        BarcodeNotFoundForTruckUnloadItem = 5,
        [Description("Rentals cannot be added to new orders/deliveries")]
        RentalInCreateOrderMode = 6,
        [Description("A bulk gas item cannot be added to a non bulk gas order")]
        BulkGasItemCannotBeAddedToNonBulkGasOrder = 7,
        [Description("No bulk gas installations were found for the item")]
        NoBulkGasInstallationsFoundForItem = 8,
        [Description("All installations are already on this order")]
        AllBulkGasInstallationsAlreadyOnOrder = 9,
        /// <summary>
        /// ChooseBulkGasInstallation and NewRental (24) read as prompts for a further choice rather
        /// than as faults, yet they belong to this error set.
        /// </summary>
        [Description("Choose bulk gas installation")]
        ChooseBulkGasInstallation = 10,
        [Description("Serial number is already on the order")]
        SerialNumberAlreadyOnOrder = 11,
        [Description("Rental asset number is already on the order")]
        RentalAssetNumberAlreadyOnOrder = 12,
        /// <summary>
        /// [STATUS] is literal text inside the attribute; the enum itself carries no status value,
        /// and [ASSET] in member 15 works the same way.
        /// </summary>
        [Description("Rental item has a status of [STATUS] and cannot be added")]
        CustomerRentalIsUnavailable = 13,
        [Description("Rental item is unavailable")]
        RentalIsUnavailable = 14,
        [Description("Rental asset number [ASSET] has already been matched")]
        RentalAssetNumberHasAlreadyBeenMatched = 15,
        [Description("Rental serial number is already on the order")]
        RentalSerialNumberAlreadyOnOrder = 16,
        [Description("Item is already on the order")]
        ItemAlreadyOnTheOrder = 17,
        [Description("Item is already on the order with different UOM")]
        ItemAlreadyOnTheOrderWithDifferentUom = 18,
        /// <summary>
        /// MultipleMatches is the general case; members 20 to 22 name which kind of record matched
        /// more than once.
        /// </summary>
        [Description("Multiple matches")]
        MultipleMatches = 19,
        [Description("Multiple cylinders found")]
        MultipleCylinderMatches = 20,
        [Description("Multiple rentals found")]
        MultipleRentalMatches = 21,
        [Description("Multiple item types matched")]
        MultipleItemTypeMatches = 22,
        /// <summary>
        /// The text invites a tap for details, but the member itself carries none.
        /// </summary>
        [Description("Web service error (tap for details)")]
        ServiceCallError = 23,
        [Description("Pick UOM for rental item")]
        NewRental = 24,
        [Description("No rental tracking info")]
        NoRentalTrackingInfo = 25,
        [Description("Invalid type for current tab")]
        InvalidTypeForCurrentTab = 26,

        [Description("")]
        ItemTypeCannotBeLoadedBySupplierPart = 27,
        [Description("Cylinder must be loaded by tag ID and not MFG serial number")]
        CylinderMustBeLoadedByTagIdAndNotMfgSerialNumber = 28,
        /// <summary>
        /// Members 29 to 38 each pair one cylinder or rental status with the operation it blocks,
        /// so every status rejection has its own code.
        /// </summary>
        [Description("Cylinder status is Retired – Load not allowed")]
        CylinderStatusRetiredNotAllowedToLoad = 29,
        [Description("Cylinder status is Frozen – Load not allowed")]
        CylinderStatusFrozenNotAllowedToLoad = 30,
        [Description("Cylinder status is Lost – Load not allowed")]
        CylinderStatusLostNotAllowedToLoad = 31,
        [Description("Cylinder status is Customer Site – Load not allowed")]
        CylinderStatusCustomerSiteNotAllowedToLoad = 32,
        [Description("Cylinder status is Out of Scope – Load not allowed")]
        CylinderStatusOutOfScopeNotAllowedToLoad = 33,
        [Description("Rental status is Lost – Load not allowed")]
        RentalStatusLostNotAllowedToLoad = 34,
        [Description("Rental status is Retired – Load not allowed")]
        RentalStatusRetiredNotAllowedToLoad = 35,
        [Description("Rental marked as Bulk – Load not allowed")]
        RentalStatusBulkNotAllowedToLoad = 36,
        [Description("Rental marked as Bulk – Unload not allowed")]
        RentalStatusBulkNotAllowedToUnload = 37,
        [Description("Rental marked as Rented – Load not allowed")]
        RentalStatusRentedNotAllowedToLoad = 38,
        /// <summary>
        /// Kept apart from ServiceCallError so an expired login is reported as its own case rather
        /// than as a generic web-service failure.
        /// </summary>
        [Description("TIMS search aborted due to expired login credentials")]
        ExpiredAuthorizationToken = 39,
        /// <summary>
        /// X is literal text; the member carries no location value.
        /// </summary>
        [Description("Item not found at location X")]
        ItemNotFoundAtGasLocation = 40
    }
}
