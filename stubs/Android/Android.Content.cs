// Stands in for Android.Content (Context, Intent, dialog buttons), Android.Content.PM (screen orientation, the package
// manager) and Android.Content.Res (resources, display metrics, assets). The installed app's package is what the
// AndroidManifest.xml beside the program (as the app's package carries it) declares. A context starts activities and
// services through the stand-in host in Android.App.Application, the way Android does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Util;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public const string AudioService = "audio";
		public const string NotificationService = "notification";
		public const string PowerService = "power";
		public const string TelephonyService = "phone";

		public virtual string PackageName => PackageManager.Manifest.Attribute("package")?.Value;

		public virtual PackageManager PackageManager => PackageManager.Default;

		public virtual Resources Resources => Resources.System;

		public virtual AssetManager Assets => AssetManager.Default;

		public virtual object GetSystemService(string name)
		{
			switch (name)
			{
				case AudioService: return new Android.Media.AudioManager();
				case NotificationService: return NotificationManager.Default;
				case PowerService: return new Android.OS.PowerManager();
				case TelephonyService: return new Android.Telephony.TelephonyManager();
				default: return null;
			}
		}

		public void StartActivity(Type type)
		{
			StartActivity(new Intent(this, type));
		}

		public virtual void StartActivity(Intent intent)
		{
			Application.Launch(intent);
		}

		public void StartService(Intent intent)
		{
			Application.RunService(intent);
		}

		public void StartForegroundService(Intent intent)
		{
			Application.RunService(intent);
		}

		public bool StopService(Intent intent)
		{
			return Application.EndService(intent);
		}
	}

	public class Intent : Java.Lang.Object
	{
		public Intent(Context packageContext, Type type)
		{
			ComponentType = type;
		}

		// Stand-in: the activity or service class the intent names.
		public Type ComponentType { get; }
	}

	public enum DialogButtonType
	{
		Positive = -1,
		Negative = -2,
		Neutral = -3
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; }
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1
	}

	public enum PackageInfoFlags
	{
	}

	public class PackageManager : Java.Lang.Object
	{
		static readonly XNamespace sAndroid = "http://schemas.android.com/apk/res/android";
		static XElement sManifest;

		public static PackageManager Default { get; } = new PackageManager();

		internal static XElement Manifest => sManifest ??= XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;

		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			if (Manifest.Attribute("package")?.Value != packageName)
				throw new NameNotFoundException(packageName);
			return new PackageInfo
			{
				PackageName = packageName,
				VersionName = Manifest.Attribute(sAndroid + "versionName")?.Value,
				LongVersionCode = (long?)Manifest.Attribute(sAndroid + "versionCode") ?? 0
			};
		}

		public class NameNotFoundException : Exception
		{
			public NameNotFoundException(string name) : base(name)
			{
			}
		}
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }

		public string VersionName { get; set; }

		public long LongVersionCode { get; set; }
	}
}

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		static readonly Dictionary<string, int> sIdentifiers = new Dictionary<string, int>();
		static readonly Dictionary<int, string> sStrings = new Dictionary<int, string>
		{
			{ Android.Resource.String.Cancel, "Cancel" },
			{ Android.Resource.String.Ok, "OK" }
		};

		public static Resources System { get; } = new Resources();

		// A medium-density screen: one pixel per dp.
		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { Density = 1f };

		// Stand-in: each name gets an id of its own the first time it is asked for.
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			lock (sIdentifiers)
			{
				if (!sIdentifiers.TryGetValue(name, out int id))
					sIdentifiers[name] = id = 0x01020000 + sIdentifiers.Count + 1;
				return id;
			}
		}

		public string GetString(int id)
		{
			return sStrings[id];
		}
	}

	public class AssetManager : Java.Lang.Object
	{
		// The app's assets: the Assets folder beside the program, as the app's package carries them.
		public static AssetManager Default { get; } = new AssetManager();

		public AssetFileDescriptor OpenFd(string fileName)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Assets", fileName);
			if (!File.Exists(path))
				throw new FileNotFoundException(fileName);
			return new AssetFileDescriptor(new Java.IO.FileDescriptor(path), 0, new FileInfo(path).Length);
		}
	}

	public class AssetFileDescriptor : Java.Lang.Object
	{
		public AssetFileDescriptor(Java.IO.FileDescriptor fileDescriptor, long startOffset, long length)
		{
			FileDescriptor = fileDescriptor;
			StartOffset = startOffset;
			Length = length;
		}

		public Java.IO.FileDescriptor FileDescriptor { get; }

		public long StartOffset { get; }

		public long Length { get; }
	}
}

namespace Android
{
	// Android's own resource ids, as the code names them (Android.Resource.X.Y).
	public static class Resource
	{
		public static class Layout
		{
			public const int SimpleListItem1 = 17367043;
		}

		public static class String
		{
			public const int Cancel = 17039360;
			public const int Ok = 17039370;
		}
	}
}
