using Android.Content;
using Android.OS;
using IxreVio.MobileCore.Interfaces.DeviceInformation;

namespace IxreVio.Tims.Droid.DependencyInjection
{
    /// <summary>
    /// A partial wake lock keeps the CPU running with the screen off until it is released.
    /// </summary>
    public class AndroidPowerManagementService : IPowerManagementService
    {
        private PowerManager.WakeLock mWakeLock;

        public void AcquirePartialWakeLock()
        {
            var powerManager = (PowerManager)Android.App.Application.Context.GetSystemService(Context.PowerService);
            mWakeLock = powerManager.NewWakeLock(WakeLockFlags.Partial, "IxreVio.Tims:" + nameof(AndroidPowerManagementService));
            mWakeLock.Acquire();
        }

        public void ReleaseWakeLock()
        {
            mWakeLock?.Release();
            mWakeLock = null;
        }
    }
}
