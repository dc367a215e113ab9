/*
 * Why configuration is downloaded: the standard workflow or a new registration.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum ConfigurationDownloadReasonType
    {
        StandardWorkflow = 0,
        NewRegistration = 1
    }
}
