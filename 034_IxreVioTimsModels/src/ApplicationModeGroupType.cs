/*
 * Groups application modes into seven sections, each with display text matching its name; None is
 * zero, so an unset group reads as None.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum ApplicationModeGroupType
    {
        [DescriptionAttribute("None")] None,
        [DescriptionAttribute("Accounts")] Accounts,
        [DescriptionAttribute("Cylinders")] Cylinders,
        [DescriptionAttribute("Inventory")] Inventory,
        [DescriptionAttribute("Tasks")] Tasks,
        [DescriptionAttribute("Settings")] Settings,
        [DescriptionAttribute("Favorites")] Favorites
    }
}
