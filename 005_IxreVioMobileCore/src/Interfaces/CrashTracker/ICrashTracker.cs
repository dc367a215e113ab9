using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Models;

namespace IxreVio.MobileCore.Interfaces.CrashTracker
{
    /// <summary>
    /// Session information set here lets later reports carry the user and device without passing
    /// them each time.
    /// </summary>
    public interface ICrashTracker
    {
        Task<ErrorReport> GetLastSessionCrashReportAsync();

        void SetSessionInformation(string username, string registrationCode, string deviceNickname);

        /// <summary>
        /// Tracks an error in the app
        /// </summary>
        /// <param name="exception">The exception to save</param>
        /// <param name="username">The logged in username</param>
        /// <param name="registrationCode">The registration code used </param>
        /// <param name="deviceNickname">The device nickname</param>
        /// <param name="parameters">The parameters for generating the error block</param>
        /// <returns>The generated string</returns>
        string TrackError(Exception exception, string username, string registrationCode, string deviceNickname, params object[] parameters);

        /// <summary>
        /// This overload returns nothing and takes one attachment title and body instead of session
        /// details and parameters.
        /// </summary>
        void TrackError(Exception exception, string attachmentTitle, string attachmentBody);
    }
}
