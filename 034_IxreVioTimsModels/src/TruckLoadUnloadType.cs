/*
 * Marks a truck load or unload as new or as an update, with Description texts.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum TruckLoadUnloadType
    {
        Unknown,

        [Description("New")]
        New,

        [Description("Update")]
        Update
    }
}
