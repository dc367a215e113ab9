using IxreVio.MobileCore.Core;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.MobileCore.Permission
{
    using IxreVio.MobileCore.Interfaces.Permission;
    using IxreVio.MobileCore.Models.Enums;

    /// <summary>
    /// MobileCore implementation of the Xamarin Plugin for Permissions
    /// </summary>
    public class PermissionCoordinator : IPermissionCoordinator
    {
        /// <summary>
        /// Verified that the device has sufficient permissions to access the location service.
        /// The GPS service itself must be checked separately.
        /// </summary>
        /// <param name="requestIfUnavailable">Whether or not the coordinator should prompt the user to grant permission.</param>
        /// <returns>True if requestIfUnavailable is false and the desired permission is granted or if permission is obtained when requested.</returns>
        public async Task<Result> CheckLocationPermission(bool requestIfUnavailable)
        {
            // Starts as a success and is overwritten below, so the outcome depends only on the
            // permission check.
            var result = Result.Succeed();

            // Requests the general Location permission, not LocationAlways or LocationWhenInUse; a
            // caller needing one of those must check it directly.
            var success = await CheckPermissionAndRequest(Models.Enums.Permissions.Location, requestIfUnavailable);
            result.Success = success;
            if(!success)
            {
                // The message is set only on failure and is the same whether permission was denied
                // or never asked for, since the boolean from the check carries no reason.
                result.Message = "Device location services are not enabled.";
            }
            return result;
        }

        /// <summary>
        /// Checks a specific permission without requesting it.
        /// </summary>
        /// <param name="desiredPermission">The desired permission to be checked.</param>
        /// <returns>True if the desired permission is granted.</returns>
        public Task<bool> CheckPermission(Models.Enums.Permissions desiredPermission)
        {
            // Passing false guarantees no prompt, so this is a pure status read.
            return CheckPermissionAndRequest(desiredPermission, false);
        }

        /// <summary>
        /// Checks a specific permission and requests if not available.
        /// </summary>
        /// <param name="desiredPermission">The desired permission to be checked.</param>
        /// <returns>True if the desired permission is granted or was granted when requested.</returns>
        public Task<bool> CheckPermissionAndRequest(Models.Enums.Permissions desiredPermission)
        {
            // Passing true means a prompt may appear whenever the permission is not yet granted.
            return CheckPermissionAndRequest(desiredPermission, true);
        }

        /// <summary>
        /// Checks a specific permission and optionally requests if not available.
        /// </summary>
        /// <param name="desiredPermission">The desired permission to be checked.</param>
        /// <param name="requestIfUnavailable">Determines whether user should be requested to grant access to a specific permission.</param>
        /// <returns>True if requestIfUnavailable is false and the desired permission is granted or if permission is obtained when requested.</returns>
        public async Task<bool> CheckPermissionAndRequest(Models.Enums.Permissions desiredPermission, bool requestIfUnavailable)
        {
            // The app enum is cast straight to the plugin enum by numeric value, so each member of
            // Models.Enums.Permissions must keep the same underlying number as the plugin member
            // it stands for; reordering or inserting a member there silently maps to a different
            // permission.
            var p = (Plugin.Permissions.Abstractions.Permission)desiredPermission;

            // Stays Unknown when the cast value matches no case below, so an unmapped permission
            // reads as not granted and, if requested, goes on to RequestPermission, which also
            // matches nothing and returns false.
            PermissionStatus status = PermissionStatus.Unknown;

            switch (p)
            {
                case Plugin.Permissions.Abstractions.Permission.Calendar:
                    // ConfigureAwait(false) lets the rest of the method continue off the calling
                    // context; callers that touch UI after awaiting this method must marshal back
                    // themselves.
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<CalendarPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Camera:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<CameraPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Contacts:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<ContactsPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Location:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Microphone:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<MicrophonePermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Phone:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<PhonePermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Photos:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<PhotosPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Reminders:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<RemindersPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Sensors:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<SensorsPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Sms:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<SmsPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Storage:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<StoragePermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Speech:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<SpeechPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.LocationAlways:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationAlwaysPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.LocationWhenInUse:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationWhenInUsePermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.MediaLibrary:
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<MediaLibraryPermission>().ConfigureAwait(false);
                    break;

            }

            // Only Granted counts; Denied, Disabled, Restricted and Unknown all give false.
            var success = (status == PermissionStatus.Granted);

            // The prompt is shown only when the caller asked for it and the check did not already
            // succeed, so a granted permission never triggers a second platform dialog.
            if (requestIfUnavailable && !success)
            {
                // Passes the already cast plugin value, so the request uses the same mapping as
                // the check above.
                success = await this.RequestPermission(p).ConfigureAwait(false);
            }

            return success;
        }

        /// <summary>
        /// Opens the settings page for the app. This is useful for requesting permission from the user after it has been rejected.
        /// </summary>
        /// <returns>True if successful</returns>
        public bool OpenAppSettings()
        {
            // Returns the plugin's own result unchanged; true means the settings page could be
            // opened, not that the user then granted anything.
            return CrossPermissions.Current.OpenAppSettings();
        }

        /// <summary>
        /// Requests that permission for the specified permission.
        /// </summary>
        /// <param name="desiredPermission">The permission the user is to be requested to grant</param>
        /// <returns>True if the desired permission is granted when requested.</returns>
        public Task<bool> RequestPermission(Models.Enums.Permissions desiredPermission)
        {
            // Same numeric cast as in CheckPermissionAndRequest, so the two enums must stay
            // aligned for this overload too.
            return RequestPermission((Plugin.Permissions.Abstractions.Permission)desiredPermission);
        }

        /// <summary>
        /// Provides a new permission status for the specified permission and returns whether or not it is granted.
        /// Typically, should only be called after checking permission.
        /// </summary>
        /// <param name="pluginPermission">Permission from Xamarin.Plugin.Permission.Abstraction</param>
        /// <returns>True if the permission is granted when prompted.</returns>
        public async Task<bool> RequestPermission(Plugin.Permissions.Abstractions.Permission pluginPermission)
        {
            // As with the check, a value with no matching case leaves Unknown and so returns false
            // without prompting.
            var status = PermissionStatus.Unknown;

            switch (pluginPermission)
            {
                // This switch must list the same permissions as the one in
                // CheckPermissionAndRequest; a permission added to only one of them could be
                // checked but never requested, or the reverse.
                case Plugin.Permissions.Abstractions.Permission.Calendar:
                    status = await CrossPermissions.Current.RequestPermissionAsync<CalendarPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Camera:
                    status = await CrossPermissions.Current.RequestPermissionAsync<CameraPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Contacts:
                    status = await CrossPermissions.Current.RequestPermissionAsync<ContactsPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Location:
                    status = await CrossPermissions.Current.RequestPermissionAsync<LocationPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Microphone:
                    status = await CrossPermissions.Current.RequestPermissionAsync<MicrophonePermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Phone:
                    status = await CrossPermissions.Current.RequestPermissionAsync<PhonePermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Photos:
                    status = await CrossPermissions.Current.RequestPermissionAsync<PhotosPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Reminders:
                    status = await CrossPermissions.Current.RequestPermissionAsync<RemindersPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Sensors:
                    status = await CrossPermissions.Current.RequestPermissionAsync<SensorsPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Sms:
                    status = await CrossPermissions.Current.RequestPermissionAsync<SmsPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Storage:
                    status = await CrossPermissions.Current.RequestPermissionAsync<StoragePermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.Speech:
                    status = await CrossPermissions.Current.RequestPermissionAsync<SpeechPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.LocationAlways:
                    status = await CrossPermissions.Current.RequestPermissionAsync<LocationAlwaysPermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.LocationWhenInUse:
                    status = await CrossPermissions.Current.RequestPermissionAsync<LocationWhenInUsePermission>().ConfigureAwait(false);
                    break;
                case Plugin.Permissions.Abstractions.Permission.MediaLibrary:
                    status = await CrossPermissions.Current.RequestPermissionAsync<MediaLibraryPermission>().ConfigureAwait(false);
                    break;
            }

            // Only a Granted answer to the prompt counts as success; a dismissed or refused prompt
            // returns false.
            return status == PermissionStatus.Granted;
        }
    }
}
