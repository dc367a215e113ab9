using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IxreVio.MobileCore.Interfaces.Application;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.Interfaces.ForegroundService;
using IxreVio.MobileCore.Interfaces.Sound;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Sqlite.Droid;
using IxreVio.MobileCore.UserInterface.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace IxreVio.Tests.Ui
{
	/// <summary>
	/// The tests' own headless Xamarin.Forms platform, installed once for the run: work sent to the main thread waits in a
	/// queue until the test runs it (RunPending), named sizes are Android's, animations end at once, and the platform services the app asks
	/// DependencyService for are registered as MainActivity registers them (019's SQLite file, the tests' device and dialogs).
	/// </summary>
	public sealed class HeadlessForms : IPlatformServices
	{
		private readonly ConcurrentQueue<Action> mPending = new ConcurrentQueue<Action>();
		private readonly List<Timer> mTimers = new List<Timer>();

		public HeadlessForms()
		{
			Device.PlatformServices = this;
			Device.Info = new Screen();
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<ISystemResourcesProvider, SystemResources>();

			var phone = new Phone();
			DependencyService.Register<ISqliteDatabaseUnencrypted, AndroidSqliteDatabase>();
			DependencyService.RegisterSingleton<IDeviceInfo>(new TestDevice());
			DependencyService.RegisterSingleton<IDialogManager>(new TestDialogs());
			DependencyService.RegisterSingleton<ISound>(phone);
			DependencyService.RegisterSingleton<IForegroundServiceManager>(phone);
			DependencyService.RegisterSingleton<IApplicationInfo>(phone);
			DependencyService.RegisterSingleton<Tims.Models.IAppInfo>(phone);
			DependencyService.RegisterSingleton<IOrientationManager>(phone);
		}

		/// <summary>Runs what was sent to the main thread, and what that sends, on the test's thread.</summary>
		public void RunPending()
		{
			while (mPending.TryDequeue(out var action))
				action();
		}

		public bool IsInvokeRequired => false;
		public string RuntimePlatform => Device.Android;
		public OSAppTheme RequestedTheme => OSAppTheme.Light;
		public void BeginInvokeOnMainThread(Action action) => mPending.Enqueue(action);
		public Ticker CreateTicker() => new NoAnimations();
		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
		public string GetHash(string input) => GetMD5Hash(input);
		public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
			size switch { NamedSize.Micro => 10, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16, NamedSize.Caption => 12, NamedSize.Title => 24, _ => 14 };
		public Color GetNamedColor(string name) => Color.Default;
		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(new MemoryStream());
		public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
		public void OpenUriAction(Uri uri) { }
		public void QuitApplication() { }
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
			new SizeRequest(new Size(Math.Min(widthConstraint, 360), Math.Min(heightConstraint, 20)));

		/// <summary>As Android's Handler.PostDelayed: the callback goes to the main thread, again after each true.</summary>
		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ => BeginInvokeOnMainThread(() => timer.Change(callback() ? interval : Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan)), null, interval, Timeout.InfiniteTimeSpan);
			lock (mTimers) mTimers.Add(timer);
		}

		private class Screen : DeviceInfo
		{
			public override Size PixelScreenSize => new Size(360, 640);
			public override Size ScaledScreenSize => PixelScreenSize;
			public override double ScalingFactor => 1;
		}

		/// <summary>Nothing is drawn: animations end at once, as with Android's animations switched off.</summary>
		private class NoAnimations : Ticker
		{
			public override bool SystemEnabled => false;
			protected override void EnableTimer() { }
			protected override void DisableTimer() { }
		}

		private class SystemResources : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources() => new ResourceDictionary();
		}

		/// <summary>The phone's own services the pages reach: silent, no foreground service, version 1.0.0.</summary>
		private class Phone : ISound, IForegroundServiceManager, IApplicationInfo, Tims.Models.IAppInfo, IOrientationManager
		{
			public Task PlaySoundAsync(string filename, int? percentMaxVolumeLevel = null) => Task.CompletedTask;
			public void Start(int uniqueAppId) { }
			public void Stop() { }
			public Version ApplicationVersion => new Version(1, 0, 0);
			public string AppVersion => "1.0.0";
			public void ForcePortrait() { }
			public void ForceLandscape() { }
		}
	}

	/// <summary>One headless platform for every test that builds pages (Xamarin.Forms keeps it in statics; the app's container is
	/// process-wide too, which is why the assembly runs its tests one at a time, see TestSupport.cs).</summary>
	[CollectionDefinition(Name)]
	public class HeadlessFormsCollection : ICollectionFixture<HeadlessForms>
	{
		public const string Name = "Headless Xamarin.Forms";
	}
}
