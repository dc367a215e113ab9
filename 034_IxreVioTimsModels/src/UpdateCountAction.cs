/*
 * Whether a count is entered as a new count or added to an existing one, labelled New and Update.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum UpdateCountAction
    {
        [Description("New")]
        NewCount,

        [Description("Update")]
        AddCount
    }
}
