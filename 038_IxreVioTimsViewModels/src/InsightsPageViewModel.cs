/*
 * Shows read-only diagnostic values taken from ViewModelHelper.LocalSettings, and offers two
 * commands that act on either the authorization token or the last crash report. Initialize loads
 * the previous session's crash report on a background task. It stores the report in
 * mLastErrorReport, which EmailCommand reads for any non-token parameter, and then raises change
 * notifications on the main thread. Each command asks ActionLockCoordinator for a lock keyed by a
 * URI built from the command's name, and releases it with a delay only after it was granted.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.CrashTracker;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IxreVio.Tims.ViewModels
{
	public class InsightsPageViewModel : BasePageHelperViewModel<ViewModelHelper>
	{
		#region Fields

		private TimsRelayCommand<object> mDeleteCommand;
		private TimsRelayCommand<object> mEmailCommand;
		private ErrorReport mLastErrorReport;

		/// <summary>
		/// Command parameter that selects the authorization token; in EmailCommand every other
		/// parameter selects the last crash report instead.
		/// </summary>
		private const string TOKEN = "token";

		#endregion

		#region Properties
		public string AuthenticationEndpoint
		{
			get { return ViewModelHelper.LocalSettings.AuthenticationEndpoint; }
		}
		public string AuthorizationToken
		{
			get
			{
				// A null or empty token shows as "(EMPTY)"; a longer one is cut to its first 50
				// characters, so an 80-character token displays only those 50.
				if (string.IsNullOrEmpty(ViewModelHelper.LocalSettings.AuthorizationToken))
					return "(EMPTY)";

				var authorizationToken = ViewModelHelper.LocalSettings.AuthorizationToken;
				return authorizationToken.Length > 50 ? authorizationToken.Substring(0, 50) : authorizationToken;
			}
		}
		private readonly LazyDependency<ICrashTracker> mCrashTracker = new LazyDependency<ICrashTracker>();
		public TimsRelayCommand<object> DeleteCommand
		{
			get
			{
				// The command is created on the first get and then cached; the lambda reads
				// mDeleteCommand.Name only when it executes, by which time the field is assigned.
				return mDeleteCommand ?? (mDeleteCommand = new TimsRelayCommand<object>((whatToEmail) =>
				{
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mDeleteCommand.Name)))
					{
						// Only the TOKEN parameter clears anything; any other parameter does
						// nothing, but the lock is still released below.
						if ((string)whatToEmail == TOKEN)
						{
							// clear auth token
							ViewModelHelper.LocalSettings.AuthorizationToken = string.Empty;
							// The getter reads settings, so the binding must be told explicitly to
							// refresh; after clearing it shows "(EMPTY)".
							RaisePropertyChanged(() => AuthorizationToken);
						}

					    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mDeleteCommand.Name));
					}

				}));
			}
		}
		public string DeviceNickname
		{
			get { return ViewModelHelper.LocalSettings.DeviceNickname; }
		}
		public string DevicePhoneNumber
		{
			get { return ViewModelHelper.LocalSettings.DevicePhoneNumber.ToString().FormatPhoneNumber(); }
		}
		public TimsRelayCommand<object> EmailCommand
		{
			get
			{
				return mEmailCommand ?? (mEmailCommand = new TimsRelayCommand<object>((whatToEmail) =>
				{
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mEmailCommand.Name)))
					{
						if ((string) whatToEmail == TOKEN)
						{
							// Sends the full stored token, not the 50-character display value.
							ViewModelHelper.AttemptEmail(ViewModelHelper.LocalSettings.AuthorizationToken, "TIMS Authorization Token");
						}
						else
						{
						    ViewModelHelper.AttemptEmail(mLastErrorReport.StackTrace, "TIMS Last Crash");
						}

					    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mEmailCommand.Name));
					}

				}));
			}
		}
		public bool HasLastCrash { get; set; }
		public string Initials
		{
			get { return ViewModelHelper.LocalSettings.Initials; }
		}
		public string LastCrash { get; set; }
		public string MobileEndpoint
		{
			get { return ViewModelHelper.LocalSettings.MobileEndpoint; }
		}
		public override string PageTitle
		{
			get { return "Insights"; }
		}
		public string RegisteredOrganizationName
		{
			get { return ViewModelHelper.LocalSettings.RegisteredOrganizationName; }
		}
		public string TimsMobileServiceVersion
		{
			get { return $"Version: {ViewModelHelper.LocalSettings.TimsMobileServiceVersion.ToDescription()}"; }
		}

		#endregion

		#region Public Methods

		public void Initialize()
		{
			Task.Run(async () =>
			{
				mLastErrorReport = await CrashTracker.GetLastSessionCrashReportAsync();
				if (mLastErrorReport != null)
				{
					HasLastCrash = true;
					// Long traces are trimmed for display: a 450-character trace becomes its first
					// 299 characters plus "...", 302 characters in total; a null or whitespace
					// trace becomes empty.
					var stackTrace = !string.IsNullOrWhiteSpace(mLastErrorReport.StackTrace)
						? mLastErrorReport.StackTrace.Length > 300
							? $"{mLastErrorReport.StackTrace.Substring(0, 299)}..."
							: mLastErrorReport.StackTrace
						: string.Empty;
					LastCrash = $"{mLastErrorReport.AppErrorTime.LocalDateTime}{Environment.NewLine}{stackTrace}";

					// The values were computed on a thread-pool task, so notifications are
					// marshalled to the main thread for the bound view.
					ThreadCoordinator.BeginInvokeOnMainThread(() =>
					{
						RaisePropertyChanged(() => HasLastCrash);
						RaisePropertyChanged(() => LastCrash);
					});
				}
			}).ConfigureAwait(false);
		}

        #endregion

        protected ICrashTracker CrashTracker => mCrashTracker.Value;
	}
}
