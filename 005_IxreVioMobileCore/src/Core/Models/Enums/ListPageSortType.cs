/*
 * Six sort orders, each labelled through a Description attribute. Several labels differ from the
 * member names.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.MobileCore.Core.Models.Enums
{
    public enum ListPageSortType
    {
        /// <summary>
        /// Labelled "Item" even though the member is SupplierPart.
        /// </summary>
        [Description("Item")]
        SupplierPart,
        [Description("Bin")]
        BinLocation,
        [Description("Presentation index")]
        PresentationIndex,
        [Description("Name")]
        CountSheetName,
        [Description("Date ascending")]
        DateAscending,
        [Description("Date descending")]
        DateDescending
    }
}
