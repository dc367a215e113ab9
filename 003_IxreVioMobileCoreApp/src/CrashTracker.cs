using System;
using IxreVio.MobileCore.Interfaces.CrashTracker;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using System.Threading.Tasks;
using ErrorReport = IxreVio.MobileCore.Models.ErrorReport;

namespace IxreVio.MobileCore.App
{
    /// <summary>
    /// Tracks application crashes and errors.
    /// </summary>
    public class CrashTracker : ICrashTracker
    {
        /// <summary>
        ///     Gets the last session crash report asynchronous.
        /// </summary>
        /// <returns></returns>
        public async Task<ErrorReport> GetLastSessionCrashReportAsync()
        {
            // Stays null when there was no crash in the last session or when the lookup throws, so
            // callers must handle a null result.
            ErrorReport errorReportModel = null;
            try
            {
                var result = await Crashes.GetLastSessionCrashReportAsync();
                // A null result from App Center means the previous session ended without a crash.
                if (result != null)
                {
                    errorReportModel = new ErrorReport(result.AppErrorTime, result.AppStartTime, result.Id, result.StackTrace);
                }
            }
            catch (Exception)
            {
            }

            return errorReportModel;
        }

        /// <summary>
        ///     Sets the session information.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="registrationCode">The registration code.</param>
        /// <param name="deviceNickname">The device nickname.</param>
        public void SetSessionInformation(string username, string registrationCode, string deviceNickname)
        {
            // App Center keeps a single user id, so the three values are joined into one string,
            // for example "ann | R1 | Tab". A null part becomes empty text in the concatenation.
            AppCenter.SetUserId(username + " | " + registrationCode + " | " + deviceNickname);
        }

        /// <summary>
        ///     Registers an exception so that it can be tracked in the device's log or within an external provider.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="username">The username.</param>
        /// <param name="registrationCode">The registration code.</param>
        /// <param name="deviceNickname">The device nickname.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The error id.</returns>
        public string TrackError(Exception exception, string username, string registrationCode,
            string deviceNickname, params object[] parameters)
        {
            // A null array gives "none" and an empty array gives an empty string. For example, the
            // values 1 and "x" give "1,x".
            var tempParams = parameters != null ? string.Join(",", parameters) : "none";
            // This id is returned to the caller and also written into the attachment body, so a
            // report can be matched to the caller's record.
            var errorId = DateTime.Now.Ticks.ToString();
            // The exception's InnerException is read here, so the exception argument must not be
            // null.
            TrackError(exception, "Tracked Error",
                $"{username} | {registrationCode} | {deviceNickname}\n\nError id: {errorId}\n\nException: {exception}\n\nInner Exception: {exception.InnerException}\n\nParameters: {tempParams}");
            return errorId;
        }

        /// <summary>
        ///     Registers an exception as a text file attachment so that it can be inspected later within an external provider or
        ///     the app.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="attachmentFileName">Name of the attachment file.</param>
        /// <param name="attachmentBody">The attachment body.</param>
        public void TrackError(Exception exception, string attachmentFileName, string attachmentBody)
        {
            // The body is stored as a text attachment under the given file name.
            var attachment = ErrorAttachmentLog.AttachmentWithText(attachmentBody, attachmentFileName);
            Crashes.TrackError(exception, properties: null, attachments: attachment);
        }
    }
}
