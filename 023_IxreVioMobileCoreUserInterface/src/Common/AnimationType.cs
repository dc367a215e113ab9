/*
 * Names the animation kinds a caller can select, including None.
 */
namespace IxreVio.MobileCore.UserInterface.Common
{
    public enum AnimationType
    {
        None,
        BackgroundColor,
        BoxviewOpacity,
        ScaleUpDownwards,
        ScaleUpLeftwards
    }
}
