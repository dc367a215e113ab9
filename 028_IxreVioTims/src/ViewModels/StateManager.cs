/*
 * Coordinates the app's startup and lifecycle state. The constructor prepares the database,
 * subscribes to reset and endpoint messages, schedules a registration check, and copies stored
 * configuration into static holders. GetFirstDestination picks the opening page from registration,
 * app version, token, login date and any pending order. Sleep and Resume work as a pair: Sleep
 * suspends timers and, while counts are downloading, holds a partial wake lock and a foreground
 * service; Resume releases both, resumes timers and may redirect to login. Reset messages are
 * posted to the main thread before adapters or stored data are torn down.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Authentication;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.Interfaces.ForegroundService;
using IxreVio.MobileCore.Interfaces.MobileService;
using IxreVio.MobileCore.Interfaces.ThreadCoordinator;
using IxreVio.MobileCore.Interfaces.Timer;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.MobileCore.Models.Timer;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.Registration.Contracts;
using IxreVio.MobileCore.UserInterface.Contracts;
using IxreVio.MobileCore.Timer;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.Settings.Contracts;
using Acr.UserDialogs;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IxreVio.Tims.ViewModels
{
	public class StateManager : IStateManager
	{
		/// <summary>
		/// Each dependency is resolved through its matching protected property at the end of the
		/// class, so nothing is fetched until the first access.
		/// </summary>
		private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
		private readonly LazyDependency<IAuthenticationAdapter> mAuthenticationAdapter = new LazyDependency<IAuthenticationAdapter>();
		private readonly LazyDependency<IConfigurationManager> mConfigurationManager = new LazyDependency<IConfigurationManager>();
		private readonly LazyDependency<IDeviceInfo> mDeviceInfo = new LazyDependency<IDeviceInfo>();
		private readonly LazyDependency<IDeviceRegistrar> mDeviceRegistrar = new LazyDependency<IDeviceRegistrar>();
		private readonly LazyDependency<IDeviceTimer> mDeviceTimer = new LazyDependency<IDeviceTimer>();
		private readonly LazyDependency<IForegroundServiceManager> mForegroundServiceManager = new LazyDependency<IForegroundServiceManager>();
		private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
		private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
		private readonly LazyDependency<IMessengerService> mMessengerService = new LazyDependency<IMessengerService>();
		private readonly LazyDependency<IResourceAccessManager> mResourceAccessManager = new LazyDependency<IResourceAccessManager>();
		private readonly LazyDependency<IThreadCoordinator> mThreadCoordinator = new LazyDependency<IThreadCoordinator>();
		private readonly LazyDependency<IMobileServiceFactory> mTimsMobileServiceFactory = new LazyDependency<IMobileServiceFactory>();
		private readonly LazyDependency<IUserDialogs> mUserDialogs = new LazyDependency<IUserDialogs>();

		/// <summary>
		/// Assigned only in Sleep when downloads are pending, and released in Resume; it keeps its
		/// last instance after release.
		/// </summary>
		private IPowerManagementService mPowerManagementService;

		public StateManager()
		{
			// The database must exist before the configuration reads below and before the
			// registration timer may run on add.
			ResourceAccessManager.InitializeDatabase();
			RegisterMessages();

			// Registers registration validation as a timed action with a 60-minute TimeSpan;
			// ExecuteOnAdd makes it fire once as soon as it is added.
			DeviceTimer.AddTimer(new TimedAction(TimedActionType.Registration, _ValidateDeviceRegistrationWrapper, () => LocalSettings.IsRegistered(), true, new TimeSpan(0, 60, 0)) { ExecuteOnAdd = true });

			ConfigurationManager.InitializeUserConfiguration();

			// These reads follow InitializeUserConfiguration, so each key is looked up after user
			// configuration is set up.
			StaticConfiguration.Application = ApplicationDataAccess.Select<ApplicationConfiguration>(ApplicationDataAccessKeyType.ApplicationConfiguration);
			StaticConfiguration.Order = ApplicationDataAccess.Select<OrderConfiguration>(ApplicationDataAccessKeyType.OrderConfiguration);
			StaticConfiguration.Cylinder = ApplicationDataAccess.Select<CylinderConfiguration>(ApplicationDataAccessKeyType.CylinderConfiguration);
			StaticConfiguration.Prospects = ApplicationDataAccess.Select<ProspectsConfiguration>(ApplicationDataAccessKeyType.ProspectsConfiguration);
			// Depends on the Application selection above being non-null, or this line throws.
			CoreConstants.AreFieldsExpanded = StaticConfiguration.Application.AreFieldsExpanded;

			LocalSettings.IsNewOrderMode = false;

			StaticConfigurationCore.IsJsonLoggingEnabled = LocalSettings.IsJsonLoggingActivated;
			StaticConfigurationCore.LogRequestAndResponse = true;
			// Routes core-level JSON saves into this app's data access, so the core library can
			// persist payloads without knowing about it.
			StaticConfigurationCore.SaveJsonActionSecondaryKey = delegate (string id, ApplicationDataAccessKeyType key, string data)
			{
				ApplicationDataAccess.Insert(id, key, data);
			};
		}

		public IPageViewModel CurrentPageViewModel { get; set; }

		/// <summary>
		/// Checks run in a fixed order and the first match wins. Example: registered, version
		/// matches, token present, last login yesterday gives LoginPage, and the pending-order
		/// check is never reached.
		/// </summary>
		public DestinationMappings GetFirstDestination()
		{
			if (!LocalSettings.IsRegistered())
			{
				return DestinationMappings.RegistrationPage;
			}

			if (_RequiresLoginForNewAppVersion())
			{
				// A version change clears data with a soft reset before forcing login, unlike the
				// plain token or date case, which keeps data.
				ResourceAccessManager.TruncateDatabase(false);
				LocalSettings.SoftReset();

				return DestinationMappings.LoginPage;
			}

			if (string.IsNullOrEmpty(LocalSettings.AuthorizationToken) || _RequiresLoginForNewDay())
			{
				return DestinationMappings.LoginPage;
			}

			var pendingOrder = ApplicationDataAccess.SelectPendingOrder();
			// A missing pending order counts as not needing confirmation and falls through to the
			// main page.
			if (pendingOrder?.NeedsConfirmed ?? false)
			{
				return DestinationMappings.OrderConfirmationPage;
			}

			return DestinationMappings.MasterDetailPage;
		}

		public void RegisterMessages()
		{
			MessengerService.Register<ResetAppMessage>(this, _HandleResetAppMessage);
			MessengerService.Register<EndpointsChangedMessage>(this, _HandleEndpointsChangedMessage);
		}

		public void Resume()
		{
			// Null-conditional because Sleep acquires the lock only when downloads were pending.
			mPowerManagementService?.ReleaseWakeLock();
			ForegroundServiceManager.Stop();

			DeviceTimer.ResumeExecution();

			// Skipped while the login page is already showing, so a resume there does not stack
			// another login page.
			if (LocalSettings.IsRegistered() && !(CurrentPageViewModel is LoginPageViewModel))
			{
				if (_RequiresLoginForNewAppVersion())
				{
					ResourceAccessManager.TruncateDatabase(false);
					LocalSettings.SoftReset();

					// Version change navigates forward, while the new-day case below also removes
					// the current page from the stack.
					CurrentPageViewModel?.Navigate(new NavigationRequest
					{
						Action = NavigationAction.Forward,
						Destination = DestinationMappings.LoginPage,
						Data = LoginReasonType.StandardWorkflow
					});
				}
				else if (_RequiresLoginForNewDay())
				{
					CurrentPageViewModel?.Navigate(new NavigationRequest
					{
						Action = NavigationAction.ForwardAndRemoveFromStack,
						Destination = DestinationMappings.LoginPage,
						Data = LoginReasonType.NewDay
					});
				}
			}
		}

		public void Sleep()
		{
			DeviceTimer.SuspendExecution();

			// The wake lock and foreground service keep pending count downloads running while the
			// app is in the background.
			if (InventoryManager.CountIdsDownloading.Any())
			{
				// A new instance is fetched on every Sleep that finds pending downloads, replacing
				// any earlier reference.
				mPowerManagementService = DependencyService.Get<IPowerManagementService>(DependencyFetchTarget.NewInstance);
				mPowerManagementService.AcquirePartialWakeLock();
				ForegroundServiceManager.Start(10002);
			}
		}

		private void _HandleEndpointsChangedMessage(EndpointsChangedMessage message)
		{
			// Adapter teardown is posted to the main thread rather than run on the thread that
			// delivered the message.
			var function = new Action(_ResetEndpointAdapters);
			ThreadCoordinator.BeginInvokeOnMainThread(function);
		}

		private void _HandleResetAppMessage(ResetAppMessage resetAppMessage)
		{
			var function = new Action(() => _ResetApp(resetAppMessage.Message));
			ThreadCoordinator.BeginInvokeOnMainThread(function);
		}

		private bool _RequiresLoginForNewAppVersion()
		{
			// Compares the app version stored for the session with the installed one; any mismatch
			// forces login.
			return !LocalSettings.CurrentSessionAppVersion.Matches(DeviceInfo.AppVersion);
		}

		private bool _RequiresLoginForNewDay()
		{
			// Compares calendar dates in local time, so a login at 23:50 followed by a resume at
			// 00:05 the next day requires a new login.
			return LocalSettings.LastLoginDateTime.Date != DateTime.Now.Date;
		}

		private void _ResetApp(string message)
		{
			// Does nothing while registration is already showing, so repeated reset messages do
			// not clear data twice.
			if (!(CurrentPageViewModel is RegistrationPageViewModel))
			{
				// Truncates with true and reinitializes at once, so the tables exist again before
				// anything else reads them.
				ResourceAccessManager.TruncateDatabase(true);
				ResourceAccessManager.InitializeDatabase();
				LocalSettings.HardReset();

				// Drops cached service and authentication state so the next use builds them afresh
				// after the reset.
				TimsMobileServiceFactory.DestroyAdapter();
				AuthenticationAdapter.Reset();

				CurrentPageViewModel?.Navigate(new NavigationRequest
				{
					Action = NavigationAction.Forward,
					Destination = DestinationMappings.RegistrationPage,
					Data = message
				});
			}
		}

		private void _ResetEndpointAdapters()
		{
			TimsMobileServiceFactory.DestroyAdapter();
			AuthenticationAdapter.Reset();
		}

		/// <summary>
		/// Adapts the registrar's result into the Result type the timed action expects, copying
		/// success, message and error code.
		/// </summary>
		private async Task<Result> _ValidateDeviceRegistrationWrapper()
		{
			var result = await DeviceRegistrar.ValidateDeviceRegistration().ConfigureAwait(false);

			return new Result
			{
				Success = result.Success,
				Message = result.Message,
				ErrorCode = result.ErrorCode
			};
		}

		protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;

		protected IAuthenticationAdapter AuthenticationAdapter => mAuthenticationAdapter.Value;

		protected IConfigurationManager ConfigurationManager => mConfigurationManager.Value;

		protected IDeviceInfo DeviceInfo => mDeviceInfo.Value;

		protected IDeviceRegistrar DeviceRegistrar => mDeviceRegistrar.Value;

		protected IDeviceTimer DeviceTimer => mDeviceTimer.Value;

		protected IForegroundServiceManager ForegroundServiceManager => mForegroundServiceManager.Value;

		protected IInventoryManager InventoryManager => mInventoryManager.Value;

		protected ILocalSettings LocalSettings => mLocalSettings.Value;

		protected IMessengerService MessengerService => mMessengerService.Value;

		protected IResourceAccessManager ResourceAccessManager => mResourceAccessManager.Value;

		protected IThreadCoordinator ThreadCoordinator => mThreadCoordinator.Value;

		protected IMobileServiceFactory TimsMobileServiceFactory => mTimsMobileServiceFactory.Value;

		protected IUserDialogs UserDialogs => mUserDialogs.Value;
	}
}
