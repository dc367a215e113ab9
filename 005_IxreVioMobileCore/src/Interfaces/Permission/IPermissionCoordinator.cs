/*
 * Checks and requests device permissions. CheckLocationPermission returns a Result, and every
 * other check returns a bool.
 */
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Interfaces.Permission
{
    public interface IPermissionCoordinator
    {
        Task<Result> CheckLocationPermission(bool requestIfUnavailable);

        Task<bool> CheckPermission(Permissions desiredPermission);

        Task<bool> CheckPermissionAndRequest(Permissions desiredPermission);

        /// <summary>
        /// Adds a flag to the single-argument overload above, letting the caller decide whether a
        /// missing permission is requested.
        /// </summary>
        Task<bool> CheckPermissionAndRequest(Permissions desiredPermission, bool requestIfUnavailable);

        bool OpenAppSettings();

        Task<bool> RequestPermission(Permissions desiredPermission);
    }
}
