namespace IxreVio.Tims.Settings.Contracts
{
    /// <summary>
    /// The app's fixed values; everything comes from the MobileCore global settings.
    /// </summary>
    public interface IGlobalSettings : MobileCore.Interfaces.Settings.IGlobalSettings
    {
    }
}
