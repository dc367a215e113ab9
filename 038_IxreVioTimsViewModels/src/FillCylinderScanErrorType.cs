/*
 * Enumerates the reasons a cylinder fill scan can be rejected, each with display text, valued 0 to
 * 26 without gaps. There is no success or none member: TagIDNotOnFile is 0 and so the default
 * value of the type, meaning an unassigned field reads as that error. FillCylinderScanState is
 * where a Success state exists.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.ViewModels
{
    public enum FillCylinderScanErrorType
    {
        // Errors
        [Description("Tag ID not on file")]
        TagIDNotOnFile = 0,
        [Description("MFG serial number not on file")]
        MfgNotOnFile = 1,
        [Description("Tag ID is invalid format")]
        FormatError = 2,
        [Description("Tag ID already scanned")]
        Duplicate = 3,
        [Description("No item associated with tag ID in the Cylinders program")]
        NoItemAssociated = 4,
        [Description("Invalid work flow state transition")]
        InvalidWorkflowStateTransition = 5,
        [Description("Cylinder status is customer site")]
        AtCustomerSite = 6,
        [Description("Different item")]
        DifferentItem = 7,
        [Description("Cylinder is out of test - please pull for retesting")]
        NeedsToBeRetested = 8,
        [Description("Cylinder has already been filled for this item")]
        HasBeenFilled = 9,
        [Description("Cylinder has already been received for this item")]
        HasBeenReceived = 10,
        [Description("Cylinder requires volume")]
        VolumeRequired = 11,
        [Description("Cylinder requires lot number")]
        LotNumberRequired = 12,
        /// <summary>
        /// The text ends in a colon and reads as a lead-in to a list; the member itself holds no
        /// record of which requirements, such as volume, lot number or shelf life date, apply.
        /// </summary>
        [Description("Cylinder requires:")]
        AggregateErrors = 13,
        [Description("Cylinder requires shelf life date")]
        ShelfLifeDateRequired = 14,
        /// <summary>
        /// Members 15 to 18 each reject one cylinder status for filling.
        /// </summary>
        [Description("Cylinder status is frozen – fill not allowed")]
        StatusFrozen = 15,
        [Description("Cylinder status is lost – fill not allowed")]
        StatusLost = 16,
        [Description("Cylinder status is retired – fill not allowed")]
        StatusRetired = 17,
        [Description("Cylinder status is out of scope – fill not allowed")]
        StatusOutOfScope = 18,
        /// <summary>
        /// X and Y are literal text; the member carries neither status.
        /// </summary>
        [Description("Attempting to transfer cylinder from a X cylinder status to a Y cylinder status")]
        InvalidStatusTransfer = 19,
        /// <summary>
        /// [sup part] is literal text here and in members 21 and 23.
        /// </summary>
        [Description("Invalid location for tag ID item [sup part]")]
        InvalidLocationForItem = 20,
        [Description("Item [sup part] is not on file")]
        ItemNotOnFile = 21,
        [Description("Item is not a tag ID required item")]
        NotTagIdRequiredItem = 22,
        [Description("Invalid work flow state for tag ID item [sup part]")]
        InvalidWorkflowStateForTagIdRequiredItem = 23,
        [Description("Different location")]
        InvalidLocationForTagIdRequiredItem = 24,
        [Description("Web service error (tap for details)")]
        ServiceCallError = 25,
        [Description("Multiple cylinders found")]
        MultipleCylinders = 26
    }
}
