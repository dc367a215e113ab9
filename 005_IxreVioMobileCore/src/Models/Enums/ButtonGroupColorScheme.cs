/*
 * Color schemes for a button group, with Default at zero.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum ButtonGroupColorScheme
    {
        Default = 0,
        AllBlueBackgroundPage = 1,
    }
}
