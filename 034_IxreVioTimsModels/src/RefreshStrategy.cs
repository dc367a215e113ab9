/*
 * Three refresh intervals; Daily is zero, so an unset strategy means Daily.
 */
namespace IxreVio.Tims.Models
{
    public enum RefreshStrategy
    {
        Daily,
        TwoHours,
        Hourly
    }
}
