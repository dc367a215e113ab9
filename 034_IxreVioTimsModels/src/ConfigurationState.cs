/*
 * Tracks a configuration download through four states, each with display text; NotDownloaded is
 * zero, so an unset state reads as not downloaded.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum ConfigurationState
    {
        [DescriptionAttribute("Not downloaded")]
        NotDownloaded,
        [DescriptionAttribute("Downloading")]
        Downloading,
        [DescriptionAttribute("Downloaded succesfully")]
        SuccessfullyDownloaded,
        [DescriptionAttribute("Download failed")]
        FailedDownloading
    }
}
