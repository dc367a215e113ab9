// Stands in for Android.OS (Bundle, Build, BuildVersionCodes, IBinder) and Android.Runtime.ResourceIdManager.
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

		public static class VERSION
		{
			public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
		}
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
