/*
 * Chooses whether cylinders are purged by item or by rental group; Item is the default.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum CylinderPurgeMethod
    {
        [DescriptionAttribute("Item")]
        Item,
        [DescriptionAttribute("RentalGroup")]
        RentalGroup
    }
}
