/*
 * Cylinder lifecycle statuses with explicit values from 0 to 16, each carrying a short Description
 * text for display. Bogus, the zero default, is not a real status. Its description marks it as a
 * pointer to the right workflow state property. Explicit values keep stored numbers stable even if
 * members are reordered.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.MobileCore.Models.Enums
{
    public enum CylinderStatusType
    {
        [Description("Bogus - This is only used to denote the correct property to use on the workflow state object")]
        Bogus = 0,
        [Description("New")]
        NewCylinder = 1,
        [Description("Empty")]
        EmptyInventory = 2,
        [Description("Customer site")]
        CustomerSite = 3,
        [Description("Lost")]
        Lost = 4,
        /// <summary>
        /// Displays as "Full" although the member is named FilledInventory, so lookups by
        /// description text and by member name differ here.
        /// </summary>
        [Description("Full")]
        FilledInventory = 5,
        [Description("Vendor")]
        AtVendor = 6,
        [Description("Frozen")]
        Frozen = 7,
        [Description("Out of scope")]
        OutOfScope = 8,
        [Description("Retired")]
        Retired = 9,
        [Description("In service")]
        InService = 10,
        [Description("QC")]
        Qc = 11,
        [Description("Appraiser")]
        Appraiser = 12,
        [Description("Bill of lading import")]
        BillOfLadingImport = 13,
        [Description("Hold")]
        Hold = 14,
        [Description("In transit")]
        InTransit = 15,
        [Description("Other")]
        Other = 16
    }
}
