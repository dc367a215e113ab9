/*
 * Builds row predicates for filtering list views by typed text, matching case-insensitively under
 * the current culture. Each factory captures the filter text in a lambda and hands supplier, part
 * and description matching to CoreListViewFilterer.
 */
using System;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
    public static class ListViewFilterer
    {
        public static Func<CylinderViewModel, bool> StandardCylinderViewModelFilterClause(string filterText)
        {
            // A cylinder matches if its manufacturer code, barcode or manufacturer serial number
            // contains the text, or if the shared item clause accepts its supplier and part with
            // an empty description.
            return cylinder =>
                cylinder.ManufacturerCode.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
                cylinder.Barcode.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
                cylinder.ManufacturerSerialNumber.Contains(filterText, StringComparison.CurrentCultureIgnoreCase) ||
                CoreListViewFilterer.StandardItemFilterClause(cylinder.Supplier, cylinder.Part, string.Empty, filterText);
        }

        public static Func<IInventoryViewModel, bool> StandardItemFilterClause(string filterText)
        {
            return item => CoreListViewFilterer.StandardItemFilterClause(item.Supplier, item.PartNumber, item.FullDescription, filterText);
        }

        public static Func<IOrderHistoryViewModel, bool> StandardOrderHistoryFilterClause(string filterText)
        {
            return item => CoreListViewFilterer.StandardItemFilterClause(item.Supplier, item.Part, item.Description, filterText);
        }
    }
}
