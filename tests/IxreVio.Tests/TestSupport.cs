/*
 * Builds the shared test setup. A module initializer points HOME at a fresh temporary folder
 * before any app code reads the data folder. TestApp runs the app's dependency start-up with the
 * Tims registrations and swaps in test device and dialog objects. HttpStub answers loopback
 * requests through a replaceable function and records each one. ServerFixture launches the built
 * Server.dll with dotnet on a free port and blocks until it answers. Parallel test runs are
 * switched off for the assembly because this state is process-wide.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.IocService.Contracts;
using IxreVio.MobileCore.IocService.SimpleIoc;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.MessengerService.Messenger;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.Tims.DataAccess;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.MobileService;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.ServiceProxies;
using IxreVio.Tims.ServiceProxies.Contracts;
using Xunit;

// The container, the messenger, the settings store and HOME are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxreVio.Tests
{
	/// <summary>
	/// Helpers for temporary folders and files, free loopback ports and token strings.
	/// </summary>
	public static class TestSupport
	{
		/// <summary>The device's data folder ($HOME/Documents) is a temporary one, set before anything reads it.</summary>
		[ModuleInitializer]
		internal static void PointHomeAtATemporaryFolder()
		{
			// The "N" format gives 32 hex digits without hyphens, so each run gets its own folder
			// name.
			var home = Path.Combine(Path.GetTempPath(), "ixrevio-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(home, "Documents"));
			Environment.SetEnvironmentVariable("HOME", home);
			// The folder is removed when the process exits. An IOException is swallowed so a
			// leftover or busy file does not fail the exit.
			AppDomain.CurrentDomain.ProcessExit += (sender, args) => { try { Directory.Delete(home, true); } catch (IOException) { } };
		}

		/// <summary>
		/// Read again on every access, so it follows the HOME value set above.
		/// </summary>
		public static string DataFolder => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

		/// <summary>A temporary copy of the server stand-in's data.json with the given edit, for a server started with --data.</summary>
		public static string EditedServerData(Func<string, string> edit)
		{
			var root = new DirectoryInfo(AppContext.BaseDirectory);
			while (!File.Exists(Path.Combine(root.FullName, "IxreVio.sln"))) root = root.Parent;
			var data = Path.Combine(Path.GetTempPath(), "ixrevio-data-" + Guid.NewGuid().ToString("N") + ".json");
			// The edit receives the whole data.json text, and whatever it returns is written
			// unchanged to the new file.
			File.WriteAllText(data, edit(File.ReadAllText(Path.Combine(root.FullName, "stubs", "Server", "data.json"))));
			return data;
		}

		public static int FreePort()
		{
			// Port 0 lets the operating system pick a free port. Stopping the listener releases
			// the port so the caller can bind it.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>A JWT-shaped token (base64url header.payload.signature, unpadded) with the given payload.</summary>
		public static string Token(string payloadJson) => _Base64Url("{\"alg\":\"HS256\",\"typ\":\"JWT\"}") + "." + _Base64Url(payloadJson) + ".c2lnbmF0dXJl";

		/// <summary>
		/// Standard Base64 is made base64url by dropping the '=' padding and swapping '+' and '/'
		/// for '-' and '_'. For example, "{}" is bytes 7B 7D, which encode to "e30=" and then
		/// "e30".
		/// </summary>
		private static string _Base64Url(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
	}

	/// <summary>
	/// The app's own start-up (003 DependencyInitializer, with the Tims settings as 028 registers them) plus the 028
	/// registrations these tests reach; the platform's part (device info, dialogs) is the test's.
	/// </summary>
	public class TestApp : MobileCore.App.DependencyInitializer
	{
		/// <summary>
		/// Device and Dialogs are the instances that _Replace registers below, so a test can read
		/// or change what the app sees through them.
		/// </summary>
		public readonly TestDevice Device = new TestDevice();
		public readonly TestDialogs Dialogs = new TestDialogs();
		public readonly TestMessages Messages = new TestMessages();

		public TestApp()
		{
			// Runs the base start-up with a new container and messenger. The registrations below
			// then add to that container.
			Initialize(new MobileCoreSimpleIoc(), new MobileCoreMessenger());
			IocService.Register<IMobileServiceFactory, MobileServiceFactory>();
			IocService.Register<MobileCore.Interfaces.Connectivity.IConnectivity, MobileCore.Connectivity.Connectivity>();
			IocService.Register<MobileCore.Interfaces.PhoneDialer.IPhoneDialer, MobileCore.PhoneDialer.PhoneDialer>();
			_RegisterTims();
			// These come after the other registrations, and _Replace drops any earlier
			// registration of the same interface first.
			_Replace<IDeviceInfo>(() => Device);
			_Replace<IDialogManager>(() => Dialogs);
			// Subscribes to the container's messenger, so messages sent from here on are
			// collected.
			Messages.Listen(Get<IMessengerService>());
		}

		public T Get<T>() => IocService.GetInstance<T>();

		public Tims.Settings.Contracts.ILocalSettings LocalSettings => Get<Tims.Settings.Contracts.ILocalSettings>();

		/// <summary>
		/// The cast holds only because the constructor passes a MobileCoreSimpleIoc to Initialize.
		/// </summary>
		private void _Replace<T>(Func<T> factory) where T : class
		{
			((MobileCoreSimpleIoc)IocService).Unregister<T>();
			IocService.Register(factory);
		}

		protected override void RegisterGlobalSettings()
		{
			// A single GlobalSettings object stands behind both interfaces, so code resolving
			// either one sees the same values.
			var globalSettings = new Tims.Settings.GlobalSettings();
			IocService.Register<Tims.Settings.Contracts.IGlobalSettings>(() => globalSettings);
			IocService.Register<MobileCore.Interfaces.Settings.IGlobalSettings>(() => globalSettings);
		}

		protected override void RegisterLocalSettings()
		{
			// As with the global settings, both local settings interfaces return the same captured
			// instance.
			var localSettings = new Tims.Settings.LocalSettings();
			IocService.Register<Tims.Settings.Contracts.ILocalSettings>(() => localSettings);
			IocService.Register<MobileCore.Interfaces.Settings.ILocalSettings>(() => localSettings);
		}

		/// <summary>The platform's SQLite file (TimsMobile.sqlite in the data folder; Data.Initialize makes the tables) and the data
		/// access, proxies and managers 028 registers, with those its view models resolve that 028 leaves out.</summary>
		private void _RegisterTims()
		{
			// A single database object is captured, so every resolve of the SQLite interface
			// returns the same one.
			var database = new MobileCore.Sqlite.Droid.AndroidSqliteDatabase();
			IocService.Register<MobileCore.Interfaces.Sqlite.ISqliteDatabaseUnencrypted>(() => database);
			IocService.Register<IDataAccess, Tims.DataAccess.DataAccess>();
			IocService.Register<IBranchDataAccess, BranchDataAccess>();
			IocService.Register<ICustomerArDocumentDataAccess, CustomerArDocumentDataAccess>();
			IocService.Register<ICustomerAutoPayDataAccess, CustomerAutoPayDataAccess>();
			IocService.Register<ICustomerContractsDataAccess, CustomerContractsDataAccess>();
			IocService.Register<ICustomerDataAccess, CustomerDataAccess>();
			IocService.Register<ICylinderBalanceSummaryDataAccess, CylinderBalanceSummaryDataAccess>();
			IocService.Register<ICylinderDataAccess, CylinderDataAccess>();
			IocService.Register<ICylinderFillDataAccess, CylinderFillDataAccess>();
			IocService.Register<IFavoriteDataAccess, FavoriteDataAccess>();
			IocService.Register<IInventoryDataAccess, InventoryDataAccess>();
			IocService.Register<ILocationDataAccess, LocationDataAccess>();
			IocService.Register<INoteTemplateDataAccess, NoteTemplateDataAccess>();
			IocService.Register<IOrderDataAccess, OrderDataAccess>();
			IocService.Register<IOrderHistoryDataAccess, OrderHistoryDataAccess>();
			IocService.Register<IPhysicalInventoryHardgoodDataAccess, PhysicalInventoryHardgoodDataAccess>();
			IocService.Register<IPhysicalInventoryHardgoodDetailDataAccess, PhysicalInventoryHardgoodDetailDataAccess>();
			IocService.Register<IReceiveFromVendorDataAccess, ReceiveFromVendorDataAccess>();
			IocService.Register<ISalespersonDataAccess, SalespersonDataAccess>();
			IocService.Register<ITaskTemplateDataAccess, TaskTemplateDataAccess>();
			IocService.Register<ITerritoryDataAccess, TerritoryDataAccess>();
			IocService.Register<ITruckDataAccess, TruckDataAccess>();

			IocService.Register<IAccountsServiceProxy, AccountsServiceProxy>();
			IocService.Register<IConfigurationServiceProxy, ConfigurationServiceProxy>();
			IocService.Register<ICylindersServiceProxy, CylindersServiceProxy>();
			IocService.Register<IInventoryServiceProxy, InventoryServiceProxy>();
			IocService.Register<IOrderServiceProxy, OrderServiceProxy>();
			IocService.Register<IPayablesServiceProxy, PayablesServiceProxy>();
			IocService.Register<IReferenceDataServiceProxy, ReferenceDataServiceProxy>();
			IocService.Register<ITrucksServiceProxy, TrucksServiceProxy>();

			IocService.Register<IAccountsManager, AccountsManager>();
			IocService.Register<IBackgroundManager, BackgroundManager>();
			IocService.Register<IConfigurationManager, ConfigurationManager>();
			IocService.Register<ICylinderManager, CylinderManager>();
			IocService.Register<IDataSynchronizationManager, DataSynchronizationManager>();
			IocService.Register<IEisManager, EisManager>();
			IocService.Register<IFavoritesManager, FavoritesManager>();
			IocService.Register<IInventoryManager, InventoryManager>();
			IocService.Register<IOrdersManager, OrdersManager>();
			IocService.Register<IPayablesManager, PayablesManager>();
			IocService.Register<IReferenceDataManager, ReferenceDataManager>();
			IocService.Register<IResourceAccessManager, ResourceAccessManager>();
			IocService.Register<ITrucksManager, TrucksManager>();
		}

		/// <summary>The app's SQLite tables, made afresh (Data.Destroy drops the file).</summary>
		public IDataAccess Data => Get<IDataAccess>();

		/// <summary>Points the app at a mobile and sign-in service (the server stand-in) and signs in.</summary>
		public async Task SignIn(string url, string user = "jsmith", string password = "Welcome1")
		{
			LocalSettings.MobileEndpoint = url;
			// The sign-in service lives under "/auth" of the same base URL.
			LocalSettings.AuthenticationEndpoint = url + "/auth";
			LocalSettings.TimsMobileServiceVersion = TimsMobileServiceVersion.Version1_0_0_0;
			// The third argument is the user's first two letters in upper case, so "tester" passes
			// "TE". A user name shorter than 2 characters makes Substring throw
			// ArgumentOutOfRangeException.
			var signedIn = await Get<MobileCore.Interfaces.Authentication.IAuthenticator>().AuthenticateUser(user, password, user.Substring(0, 2).ToUpper());
			Assert.True(signedIn.Success, signedIn.Message);
		}

		protected override void RegisterApplicationDataAccess()
		{
			IocService.Register<IApplicationDataAccess, Tims.DataAccess.ApplicationDataAccess>();
			// The MobileCore interface resolves through the Tims registration, so both interfaces
			// yield what the container gives for the Tims one.
			IocService.Register<MobileCore.Interfaces.Sqlite.IApplicationDataAccess>(() => IocService.GetInstance<IApplicationDataAccess>());
		}

		/// <summary>
		/// These overrides are empty, so nothing is registered for the destination resolver, the
		/// diagnostic log or the page helper.
		/// </summary>
		protected override void RegisterDestinationResolver() { }

		protected override void RegisterDiagnosticLogResourceAccess() { }

		protected override void RegisterPageHelper() { }
	}

	/// <summary>
	/// Fixed device values. Only UniqueIdentifier can be changed by a test.
	/// </summary>
	public class TestDevice : IDeviceInfo
	{
		public string AppStoreVersion => "1.0";
		public string AppVersion => "1.0.0";
		public int BuildVersion => 7;
		public string DeviceName => "Test phone";
		public string DeviceVersion => "14";
		public bool IsEmulator => true;
		public int MajorVersion => 1;
		public int MinorVersion => 0;
		public string Model => "Pixel";
		public string OperatingSystemVersion => "14";
		public int PatchVersion => 0;
		public string PhoneNumber => "5550100";
		public DevicePlatform Platform => DevicePlatform.Android;
		public string UniqueIdentifier { get; set; } = "TEST-DEVICE-1";
	}

	/// <summary>Keeps the dialogs the app shows, so a test can read and answer them.</summary>
	public class TestDialogs : IDialogManager
	{
		/// <summary>
		/// Every dialog passed to Show is kept in the order it was shown.
		/// </summary>
		public readonly List<object> Shown = new List<object>();

		/// <summary>
		/// The task runs directly and the loading message is ignored.
		/// </summary>
		public Task<TResult> AwaitTask<TResult>(Func<Task<TResult>> taskFunction, string loadingMessage) => taskFunction();
		public void DismissDialogs() { }
		public void HideDialogs() { }
		public void Show(DialogActionSheet dialogActionSheet) => Shown.Add(dialogActionSheet);
		public void Show(DialogMessage dialogMessage) => Shown.Add(dialogMessage);
		public void Show(DialogQuestion dialogQuestion) => Shown.Add(dialogQuestion);
		public void ShowDialogs() { }
	}

	/// <summary>Keeps the app-wide messages the tests look for.</summary>
	public class TestMessages
	{
		/// <summary>
		/// Reads and writes both lock the list. Of returns a copy, so callers can enumerate it
		/// without holding the lock.
		/// </summary>
		private readonly List<object> mReceived = new List<object>();

		public void Listen(IMessengerService messenger)
		{
			// Only these three message types are collected.
			messenger.Register<AuthorizationMessage>(this, _Add);
			messenger.Register<ResetAppMessage>(this, _Add);
			messenger.Register<EndpointsChangedMessage>(this, _Add);
		}

		public List<T> Of<T>() { lock (mReceived) return mReceived.OfType<T>().ToList(); }

		private void _Add(object message) { lock (mReceived) mReceived.Add(message); }
	}

	/// <summary>A loopback HTTP server answering each request with what Answer gives for its path and body.</summary>
	public sealed class HttpStub : IDisposable
	{
		private readonly HttpListener mListener = new HttpListener();
		public readonly List<(string Path, string Body, string Authorization)> Requests = new List<(string, string, string)>();
		/// <summary>
		/// Answer is read again for each request, so a test can replace it while the stub is
		/// running.
		/// </summary>
		public Func<string, string, (int Status, string Body)> Answer = (path, body) => (200, "{}");
		/// <summary>
		/// The port is picked when the stub is constructed. The listener binds it in the
		/// constructor below.
		/// </summary>
		public readonly string Url = "http://127.0.0.1:" + TestSupport.FreePort();

		public HttpStub()
		{
			// HttpListener prefixes must end with '/', and this one matches every path under the
			// URL.
			mListener.Prefixes.Add(Url + "/");
			mListener.Start();
			// The serving loop runs on the thread pool and is not awaited. Its end is driven by
			// Dispose.
			Task.Run(_Serve);
		}

		private async Task _Serve()
		{
			while (mListener.IsListening)
			{
				HttpListenerContext context;
				try { context = await mListener.GetContextAsync(); }
				catch (Exception) { return; }
				string body;
				using (var reader = new StreamReader(context.Request.InputStream)) body = await reader.ReadToEndAsync();
				// Records the path without its query, the full body and the Authorization header,
				// which is null when the header is absent.
				lock (Requests) Requests.Add((context.Request.Url.AbsolutePath, body, context.Request.Headers["Authorization"]));
				var (status, text) = Answer(context.Request.Url.AbsolutePath, body);
				var bytes = Encoding.UTF8.GetBytes(text);
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json";
				await context.Response.OutputStream.WriteAsync(bytes);
				// Closing the response sends it. Requests are served one at a time in this loop.
				context.Response.Close();
			}
		}

		/// <summary>
		/// Closing the listener ends the serving loop through the exception handled above.
		/// </summary>
		public void Dispose() => mListener.Close();
	}

	/// <summary>The server stand-in (stubs/Server, built with these tests) on a free loopback port for the test class.</summary>
	public sealed class ServerFixture : IDisposable
	{
		private readonly Process mServer;
		public readonly string Url = "http://127.0.0.1:" + TestSupport.FreePort();

		public ServerFixture() : this(new string[0]) { }

		/// <summary>A server started with more arguments, e.g. --payments approve.</summary>
		internal ServerFixture(params string[] arguments)
		{
			// The trailing separator is trimmed so Name gives the last folder. For example, a
			// build output at .../bin/Release/X yields the path
			// stubs/Server/bin/Release/X/Server.dll.
			var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			var root = output;
			while (!File.Exists(Path.Combine(root.FullName, "IxreVio.sln"))) root = root.Parent;
			var dll = Path.Combine(root.FullName, "stubs", "Server", "bin", output.Parent.Name, output.Name, "Server.dll");
			var start = new ProcessStartInfo("dotnet") { WorkingDirectory = Path.GetDirectoryName(dll), RedirectStandardOutput = true, RedirectStandardError = true };
			// ArgumentList passes each item as its own argument, so no quoting is needed: first
			// the dll, then "--urls" and the URL, then any extra arguments.
			foreach (var argument in new[] { dll, "--urls", Url }.Concat(arguments)) start.ArgumentList.Add(argument);
			mServer = Process.Start(start);
			// Empty handlers with the asynchronous reads keep the redirected pipes drained, so the
			// server does not block on a full output buffer.
			mServer.OutputDataReceived += (sender, args) => { };
			mServer.ErrorDataReceived += (sender, args) => { };
			mServer.BeginOutputReadLine();
			mServer.BeginErrorReadLine();

			using (var client = new HttpClient())
			{
				// Polls every 200 ms. Any HTTP response, whatever its status, counts as ready,
				// since GetAsync throws only when no response comes.
				for (var deadline = DateTime.UtcNow.AddSeconds(60); ; Thread.Sleep(200))
				{
					try { client.GetAsync(Url + "/").GetAwaiter().GetResult(); return; }
					catch (HttpRequestException) when (DateTime.UtcNow < deadline && !mServer.HasExited) { }
				}
			}
		}

		public void Dispose()
		{
			// Kill(true) ends the whole process tree, then WaitForExit waits for the exit before
			// the handle is disposed.
			if (!mServer.HasExited) mServer.Kill(true);
			mServer.WaitForExit();
			mServer.Dispose();
		}
	}
}
