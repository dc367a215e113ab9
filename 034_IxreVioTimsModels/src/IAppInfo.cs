/*
 * Exposes a read-only application version string for implementers to supply.
 */
namespace IxreVio.Tims.Models
{
    public interface IAppInfo
    {
        string AppVersion { get; }
    }
}
