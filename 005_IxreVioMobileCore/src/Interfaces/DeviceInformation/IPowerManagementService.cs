namespace IxreVio.MobileCore.Interfaces.DeviceInformation
{
    /// <summary>
    /// Keeps the device's processor awake while the app works in the background; the platform
    /// project supplies it through DependencyService.
    /// </summary>
    public interface IPowerManagementService
    {
        void AcquirePartialWakeLock();

        void ReleaseWakeLock();
    }
}
