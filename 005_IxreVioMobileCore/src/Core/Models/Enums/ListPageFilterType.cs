/*
 * Eight list filter options, each with a Description label. Some labels differ from the member
 * names, such as PostedCountFile shown as "Already posted", so match on the member and not on the
 * label.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.MobileCore.Core.Models.Enums
{
    public enum ListPageFilterType
    {
        [Description("Counted")]
        Counted,
        [Description("Not counted")]
        NotCounted,
        [Description("Location")]
        Location,
        /// <summary>
        /// Label text differs from the member name. Any match on text must use "Already posted",
        /// not the name.
        /// </summary>
        [Description("Already posted")]
        PostedCountFile,
        [Description("Not posted")]
        NotPostedCountFile,
        [Description("Dynamic")]
        Dynamic,
        [Description("Error Scans")]
        ErrorScans,
        [Description("All Scans")]
        AllScans
    }
}
