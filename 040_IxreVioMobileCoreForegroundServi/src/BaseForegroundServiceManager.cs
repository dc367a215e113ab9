/*
 * Gives foreground service managers empty Start and Stop defaults, so subclasses override only
 * what they need.
 */
using IxreVio.MobileCore.Interfaces.ForegroundService;

namespace IxreVio.MobileCore.ForegroundService
{
    public abstract class BaseForegroundServiceManager : IForegroundServiceManager
    {
        /// <summary>
        /// Here uniqueAppId is ignored and nothing starts.
        /// </summary>
        public virtual void Start(int uniqueAppId)
        {
        }

        public virtual void Stop()
        {
        }
    }
}
