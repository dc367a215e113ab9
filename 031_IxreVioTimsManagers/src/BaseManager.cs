/*
 * Base class for managers that runs their work inside wrappers which report failures to a crash
 * tracker. Each report includes the user name, organization registration code and device nickname
 * from local settings, plus the caller's parameters. The synchronous wrappers rethrow after
 * reporting. The async wrapper instead turns the exception into a failed Result that quotes the
 * tracking id. Dependencies are resolved lazily on first use.
 */
using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.CrashTracker;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.Managers
{
	public class BaseManager
	{
		#region fields

		private readonly LazyDependency<ICrashTracker> mCrashTracker = new LazyDependency<ICrashTracker>();
		private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
		private readonly LazyDependency<IMessengerService> mMessengerService = new LazyDependency<IMessengerService>();

		#endregion

		#region properties

		protected ICrashTracker CrashTracker => mCrashTracker.Value;
		protected ILocalSettings LocalSettings => mLocalSettings.Value;
		protected IMessengerService MessengerService => mMessengerService.Value;

		#endregion

		#region methods

		/// <summary>
		/// The parameters are never passed to the method; they only go into the crash report.
		/// </summary>
		protected void ProcessMethod(Action method, params object[] parameters)
		{
			try
			{
				method.Invoke();
			}
			catch (Exception exception)
			{
				CrashTracker.TrackError(exception, LocalSettings.UserName, LocalSettings.OrganizationRegistrationCode, LocalSettings.DeviceNickname, parameters);
				// A bare throw keeps the original stack trace, so the caller still sees the same
				// exception after it has been tracked.
				throw;
			}
		}

		protected TResponse ProcessMethod<TResponse>(Func<TResponse> method, params object[] parameters)
		{
			try
			{
				return method.Invoke();
			}
			catch (Exception exception)
			{
				CrashTracker.TrackError(exception, LocalSettings.UserName, LocalSettings.OrganizationRegistrationCode, LocalSettings.DeviceNickname, parameters);
				throw;
			}
		}

		/// <summary>
		/// Unlike the synchronous overloads, this one never rethrows; callers must check Success on
		/// the returned Result instead of catching.
		/// </summary>
		protected async Task<Result<TResponse>> ProcessResultMethodAsync<TResponse>(Func<Task<Result<TResponse>>> method, params object[] parameters)
		{
			//initialize
			Result<TResponse> response = new Result<TResponse>();

			//do action
			try
			{
				response = await method.Invoke();
			}
			catch (Exception exception)
			{
				//handle exception
				string trackId = CrashTracker.TrackError(exception, LocalSettings.UserName, LocalSettings.OrganizationRegistrationCode, LocalSettings.DeviceNickname, parameters);
				// The assignment above never finished, so this sets the Message and Success of the
				// fresh Result made at the start, and it embeds the id TrackError returned.
				response.Message = $"Something went wrong, please contact Brightline Support about error id {trackId}";
				response.Success = false;
			}

			//return response
			return response;
		}

		#endregion
	}
}
