/*
 * An error record: when the error happened, when the app started, an identifier and the stack
 * trace. All four are fixed by the constructor because the properties are get-only.
 */
using System;

namespace IxreVio.MobileCore.Models
{
    public class ErrorReport
    {
        #region Constructors
        public ErrorReport(DateTimeOffset appErrorTime, DateTimeOffset appStartTime, string id, string stackTrace)
        {
            AppErrorTime = appErrorTime;
            AppStartTime = appStartTime;
            Id = id;
            StackTrace = stackTrace;
        }
        #endregion

        #region Property Definitions
        public DateTimeOffset AppErrorTime { get; }
        public DateTimeOffset AppStartTime { get; }
        public string Id { get; }
        public string StackTrace { get; }
        #endregion
    }
}
