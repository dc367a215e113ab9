/*
 * Two members, each carrying a Description attribute with its label text in capitals.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.MobileCore.Core.Models.Enums
{
    public enum FlammabilityLevelType
    {
        [Description("NON-FLAMMABLE")]
        NonFlammable,
        [Description("FLAMMABLE")]
        Flammable
    }
}
