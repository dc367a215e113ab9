// Stands in for Android.OS (Bundle, Build, BuildVersionCodes, IBinder, PowerManager), Android.Telephony (TelephonyManager)
// and Android.Runtime.ResourceIdManager. There is no SIM, and no CPU sleep for a wake lock to hold off.
namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
	}

	public interface IBinder
	{
	}

	public enum BuildVersionCodes
	{
		O = 26,
		R = 30
	}

	public static class Build
	{
		// A phone's build, not an emulator's: no "generic", "vbox" or "vsemu" in it.
		public static string Fingerprint => "standin/headless/device:11/RQ3A/1:user/release-keys";

		public static string Model => "Standin Headless";

		public static class VERSION
		{
			public static BuildVersionCodes SdkInt => BuildVersionCodes.R;

			public static string Release => "11";
		}
	}

	public enum WakeLockFlags
	{
		Partial = 1
	}

	public class PowerManager : Java.Lang.Object
	{
		public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
		{
			return new WakeLock();
		}

		public class WakeLock : Java.Lang.Object
		{
			public bool IsHeld { get; private set; }

			public void Acquire()
			{
				IsHeld = true;
			}

			// As on Android, releasing a lock that is not held fails.
			public void Release()
			{
				if (!IsHeld)
					throw new System.InvalidOperationException("WakeLock under-locked");
				IsHeld = false;
			}
		}
	}
}

namespace Android.Telephony
{
	public class TelephonyManager : Java.Lang.Object
	{
		// No SIM, so no number of its own, as Android reports it then.
		public string Line1Number => null;
	}
}

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		// The ids in a Resource.Designer.cs are final here; nothing to update.
		public static void UpdateIdValues()
		{
		}
	}
}
