/*
 * An option for a list page filter: its fixed and dynamic text, selection state, selection
 * callback, and the filter types listed as mutually exclusive with it.
 */
using System;

namespace IxreVio.MobileCore.Models
{
    public class ListPageFilterTypeModel
    {
        public string Description { get; set; }
        public string DynamicDescription { get; set; }
        public bool IsSelected { get; set; }
        public Core.Models.Enums.ListPageFilterType ListPageFilterType { get; set; }
        public Core.Models.Enums.ListPageFilterType[] MutuallyExclusiveListPageFilterTypes { get; set; }
        public Action SelectedAction { get; set; }
    }
}
