/*
 * Says whether to start or stop a background operation; Start is the default.
 */
namespace IxreVio.Tims.Models
{
    public enum IosBackgroundOperationAction
    {
        Start,
        Stop
    }
}
