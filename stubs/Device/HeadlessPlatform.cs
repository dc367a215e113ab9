// Stands in for Xamarin.Forms' Android platform services (what Forms.Init installs on a phone): the main thread is
// the device's MainThread, timers post to it, named sizes are Android's, the screen is 360x640 dp at one pixel per
// dp (as the Android stand-in's display metrics say). Nothing is drawn: animations end at once, as with Android's
// animations switched off, and a view's native size is a text line.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
	public class HeadlessPlatform : IPlatformServices
	{
		public static readonly Size Screen = new Size(360, 640);
		readonly MainThread mMain;
		readonly Assembly mApp;

		HeadlessPlatform(MainThread main, Assembly app)
		{
			mMain = main;
			mApp = app;
		}

		// What Forms.Init does on a phone before it registers renderers and dependencies.
		public static void Install(MainThread main, Assembly app)
		{
			Device.PlatformServices = new HeadlessPlatform(main, app);
			Device.Info = new ScreenInfo();
			Device.SetIdiom(TargetIdiom.Phone);
			Device.SetFlowDirection(FlowDirection.LeftToRight);
			DependencyService.Register<ISystemResourcesProvider, SystemResources>();
		}

		public bool IsInvokeRequired => !mMain.IsCurrent;

		public string RuntimePlatform => Device.Android;

		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		public void BeginInvokeOnMainThread(Action action) => mMain.Enqueue(action);

		public Ticker CreateTicker() => new HeadlessTicker(mMain);

		// The app's package: Xamarin.Android loads every assembly the package holds when the app starts, so the
		// renderers and dependencies of all of them register; the package is the folder of the app's Droid assembly.
		public Assembly[] GetAssemblies()
		{
			foreach (string file in Directory.GetFiles(Path.GetDirectoryName(mApp.Location), "*.dll").Where(f => !_IsFramework(Path.GetFileNameWithoutExtension(f))))
			{
				try { Assembly.Load(AssemblyName.GetAssemblyName(file)); }
				catch (FileNotFoundException) { Assembly.LoadFrom(file); }
				catch (BadImageFormatException) { }
			}
			return AppDomain.CurrentDomain.GetAssemblies();
		}

		public string GetHash(string input) => GetMD5Hash(input);

		public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Caption: return 12;
				case NamedSize.Header: return 96;
				case NamedSize.Title: return 24;
				case NamedSize.Subtitle: return 16;
				default: return 14;
			}
		}

		public Color GetNamedColor(string name) => Color.Default;

		public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			using (var client = new HttpClient())
				return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
		}

		public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the device stand-in.");

		public void OpenUriAction(Uri uri) => Console.Error.WriteLine("[device] open " + uri);

		// As Android's Handler.PostDelayed: the callback runs on the main thread, again after each true.
		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ => mMain.Enqueue(() =>
			{
				if (callback())
					timer.Change(interval, Timeout.InfiniteTimeSpan);
				else
					timer.Dispose();
			}), null, interval, Timeout.InfiniteTimeSpan);
		}

		public void QuitApplication() => Android.App.Application.CurrentActivity?.Finish();

		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
		{
			return new SizeRequest(new Size(Math.Min(widthConstraint, Screen.Width), Math.Min(heightConstraint, 20)));
		}

		static bool _IsFramework(string name) => name == "netstandard" || name == "mscorlib" || name.StartsWith("System") || name.StartsWith("Microsoft.");

		class ScreenInfo : DeviceInfo
		{
			public override Size PixelScreenSize => Screen;

			public override Size ScaledScreenSize => Screen;

			public override double ScalingFactor => 1;
		}

		class HeadlessTicker : Ticker
		{
			readonly MainThread mMain;
			Timer mTimer;

			public HeadlessTicker(MainThread main)
			{
				mMain = main;
			}

			public override bool SystemEnabled => false;

			protected override void EnableTimer() => mTimer = new Timer(_ => mMain.Enqueue(() => SendSignals(16)), null, 16, 16);

			protected override void DisableTimer() => mTimer?.Dispose();
		}

		class SystemResources : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources()
			{
				var resources = new ResourceDictionary();
				foreach (string key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey, Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
					resources[key] = new Style(typeof(Label));
				return resources;
			}
		}
	}
}
