/*
 * Starts a foreground service under a caller-given integer id, and stops it.
 */
namespace IxreVio.MobileCore.Interfaces.ForegroundService
{
    public interface IForegroundServiceManager
    {
        void Start(int uniqueAppId);

        void Stop();
    }
}
