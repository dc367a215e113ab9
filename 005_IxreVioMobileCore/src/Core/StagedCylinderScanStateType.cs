/*
 * Lists every outcome a staged cylinder scan can reach. Each member has an explicit number,
 * running without gaps from 0 to 37, and a Description text. Each member also carries at most one
 * of three markers: OnlyRemove, OnlyContinue or CanSave. Ten members carry no marker: the plain
 * not-found states, the no-connectivity states, InProgress, DuplicateTagId, the three Requires
 * states and MultipleResults. Because every value is pinned, reordering members does not change
 * any number, but renumbering one does.
 */
using IxreVio.MobileCore.Models.Attributes;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Core
{
    public enum StagedCylinderScanStateType
    {

        /// <summary>
        /// NotFound and TagIDNotFoundRequired share the same description text and differ only in
        /// the OnlyRemove marker. The text alone does not identify the member.
        /// </summary>
        [Description("Tag ID not found")]
        NotFound = 0,

        [Description("Unable to connect to the network. Please connect to a wireless network and try again. Tag ID not found.")]
        TagIDNotFoundNoConnectivity = 1,

        [Description("Tag ID not found"), OnlyRemove]
        TagIDNotFoundRequired = 2,

        /// <summary>
        /// Like the tag ID pair above, this description text is repeated on
        /// MfgSerialNotFoundRequired, which adds OnlyRemove.
        /// </summary>
        [Description("MFG serial number not found")]
        MfgSerialNotFound = 3,

        [Description("Unable to connect to the network. Please connect to a wireless network and try again. MFG serial number not found.")]
        MfgSerialNotFoundNoConnectivity = 4,

        [Description("MFG serial number not found"), OnlyRemove]
        MfgSerialNotFoundRequired = 5,

        [Description("Searching for cylinder...")]
        InProgress = 6,

        /// <summary>
        /// Same text as DuplicateTagIdOnSave. Only the OnlyRemove marker on the save variant tells
        /// them apart.
        /// </summary>
        [Description("Duplicate Tag ID")]
        DuplicateTagId = 7,

        [Description("Duplicate Tag ID"), OnlyRemove]
        DuplicateTagIdOnSave = 8,

        /// <summary>
        /// A question with OnlyContinue. The matching AlreadyStagedAsShipError carries OnlyRemove
        /// and different wording.
        /// </summary>
        [Description("Cylinder already staged as a ship. Continue?"), OnlyContinue]
        AlreadyStagedAsShip = 9,

        [Description("Cylinder already staged as a return. Continue?"), OnlyContinue]
        AlreadyStagedAsReturn = 10,

        [Description("Tag ID already staged as a ship"), OnlyRemove]
        AlreadyStagedAsShipError = 11,

        [Description("Tag ID cannot be added to customer owned line"), OnlyRemove]
        TagIdCannotBeAddedToExistingCustomerOwnedLine = 12,

        [Description("Tag ID already staged as a return"), OnlyRemove]
        AlreadyStagedAsReturnError = 13,

        [Description("User authorization failure"), OnlyRemove]
        AuthorizationFailure = 14,

        /// <summary>
        /// Paired with the next member: this one carries OnlyRemove and refuses shipment, while the
        /// Warning variant asks to continue with OnlyContinue.
        /// </summary>
        [Description("Cylinder is owned by customer XXX. Shipment not allowed!"), OnlyRemove]
        CylinderCustomerOwnedShipNotAllowed = 15,

        [Description("Cylinder is owned by customer XXX. Continue?"), OnlyContinue]
        CylinderCustomerOwnedShipNotAllowedWarning = 16,

        /// <summary>
        /// The three CanSave warnings here and the later out-of-test and contested warnings are the
        /// only CanSave members other than Matched.
        /// </summary>
        [Description("Warning - status of cylinder indicates it MAY NOT be a SHIP. Verify you are on the correct staging tab."), CanSave]
        CylinderMayBeReturn = 17,

        [Description("Warning – cylinder is at customer XXX. Please verify you are not staging return for the wrong customer. "), CanSave]
        CylinderMayBeReturnAnotherCustomer = 18,

        [Description("Warning – status of cylinder indicates it MAY NOT be a RETURN. Verify you are on the correct staging tab."), CanSave]
        CylinderFullMayBeShip = 19,

        [Description("Cylinder status is Frozen. Continue?"), OnlyContinue]
        CylinderStatusFrozen = 20,

        [Description("Cylinder status is Lost. Continue?"), OnlyContinue]
        CylinderStatusLost = 21,

        [Description("Cylinder status is Retired. Continue?"), OnlyContinue]
        CylinderStatusRetired = 22,

        [Description("Cylinder status is Out of Scope. Continue?"), OnlyContinue]
        CylinderStatusOutOfScope = 23,

        [Description("The cylinder's item does not match the order line item"), OnlyRemove]
        InvalidForLine = 24,

        [Description("The cylinder requires a lot number")]
        RequiresLotNumber = 25,

        [Description("The cylinder requires a volume")]
        RequiresVolume = 26,

        [Description("The cylinder requires a volume and a lot number")]
        RequiresVolumeLotNumber = 27,

        [Description("Warning – cylinder is out of test. Please mark for retesting."), CanSave]
        CylinderOutOfTest = 28,

        [Description("Warning – cylinder is marked as contested. Please mark for further research."), CanSave]
        CylinderIsContested = 29,

        [Description("Multiple cylinders found")]
        MultipleResults = 30,

        [Description("The tag ID value 888888 is not allowed"), OnlyRemove]
        TagIDNotAllowed = 31,

        [Description(""), OnlyRemove]
        TagIDInvalidLength = 32,

        [Description(""), CanSave]
        Matched = 33,

        [Description("Item X not tracked at location Y"), OnlyRemove]
        ItemNotTrackedAtLocation = 34,

        [Description("Item X not found at location Y"), OnlyRemove]
        ItemNotFoundAtLocation = 35,

        [Description("Web service error: X"), OnlyRemove]
        WebServiceError = 36,

        /// <summary>
        /// The highest value is 37. A new member needs its own explicit number, because every
        /// member here sets one.
        /// </summary>
        [Description("Cylinder status is Empty. Continue?"), OnlyContinue]
        CylinderStatusEmpty = 37
    }
}
