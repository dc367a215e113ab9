// Stands in for Plugin.Permissions (CrossPermissions, the permission classes, Permission, PermissionStatus):
// every permission is granted unless a test has set another status for it in CrossPermissions.Statuses.
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
	// Same order as IxreVio.MobileCore.Models.Enums.Permissions, which is cast to it by number.
	public enum Permission { Unknown, Calendar, Camera, Contacts, Location, Microphone, Phone, Photos, Reminders, Sensors, Sms, Storage, Speech, LocationAlways, LocationWhenInUse, MediaLibrary }

	/// <summary>
	/// Only three statuses here; the plug-in's enum also has Disabled and Restricted.
	/// </summary>
	public enum PermissionStatus { Unknown, Granted, Denied }
}

namespace Plugin.Permissions
{
	public static class CrossPermissions
	{
		public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

		public static ConcurrentDictionary<Permission, PermissionStatus> Statuses { get; } = new ConcurrentDictionary<Permission, PermissionStatus>();
	}

	public class PermissionsImplementation
	{
		/// <summary>
		/// A permission with no status set reads as Granted here, whereas the plug-in asks the
		/// platform for the app's current grant.
		/// </summary>
		public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new()
			=> Task.FromResult(CrossPermissions.Statuses.TryGetValue(new T().Permission, out var status) ? status : PermissionStatus.Granted);

		// Nobody is asked on this device: the answer is the status already set.
		public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new() => CheckPermissionStatusAsync<T>();

		// This device has no settings app to open.
		public bool OpenAppSettings() => false;
	}

	public abstract class BasePermission
	{
		protected BasePermission(Permission permission) { Permission = permission; }
		public Permission Permission { get; }
	}

	public class CalendarPermission : BasePermission { public CalendarPermission() : base(Permission.Calendar) { } }
	public class CameraPermission : BasePermission { public CameraPermission() : base(Permission.Camera) { } }
	public class ContactsPermission : BasePermission { public ContactsPermission() : base(Permission.Contacts) { } }
	public class LocationPermission : BasePermission { public LocationPermission() : base(Permission.Location) { } }
	public class MicrophonePermission : BasePermission { public MicrophonePermission() : base(Permission.Microphone) { } }
	public class PhonePermission : BasePermission { public PhonePermission() : base(Permission.Phone) { } }
	public class PhotosPermission : BasePermission { public PhotosPermission() : base(Permission.Photos) { } }
	public class RemindersPermission : BasePermission { public RemindersPermission() : base(Permission.Reminders) { } }
	public class SensorsPermission : BasePermission { public SensorsPermission() : base(Permission.Sensors) { } }
	public class SmsPermission : BasePermission { public SmsPermission() : base(Permission.Sms) { } }
	public class StoragePermission : BasePermission { public StoragePermission() : base(Permission.Storage) { } }
	public class SpeechPermission : BasePermission { public SpeechPermission() : base(Permission.Speech) { } }
	public class LocationAlwaysPermission : BasePermission { public LocationAlwaysPermission() : base(Permission.LocationAlways) { } }
	public class LocationWhenInUsePermission : BasePermission { public LocationWhenInUsePermission() : base(Permission.LocationWhenInUse) { } }
	public class MediaLibraryPermission : BasePermission { public MediaLibraryPermission() : base(Permission.MediaLibrary) { } }
}
