/*
 * Settings for one named work timer: an async callback producing a Result of WorkTimerTaskResult,
 * CanStart and CanExecute predicates, a failure callback taking a string and an ErrorCode, the
 * interval, and flags for execute-on-start, continue-on-failure and interval coercion.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using System;
using System.Threading.Tasks;

namespace IxreVio.MobileCore.Models.WorkScheduler
{
    public class WorkTimerInfo
    {
        public Func<Task<Result<WorkTimerTaskResult>>> Callback { get; set; }

        public Func<bool> CanExecute { get; set; }

        public Func<bool> CanStart { get; set; }

        public bool CoerceIntervalUponCallbackCompletion { get; set; }

        public bool ContinueOnFailure { get; set; }

        public bool ExecuteOnStart { get; set; }

        public Action<string, ErrorCode> FailureCallback { get; set; }

        public TimeSpan Interval { get; set; }

        public string Name { get; set; }
    }
}
