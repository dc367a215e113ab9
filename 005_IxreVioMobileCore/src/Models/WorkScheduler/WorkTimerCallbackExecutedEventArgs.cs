/*
 * Event data reported after a work timer callback runs: its Result, the end time, whether the
 * failure callback was invoked, and the timer's name.
 */
using IxreVio.MobileCore.Core;
using System;

namespace IxreVio.MobileCore.Models.WorkScheduler
{
    public class WorkTimerCallbackExecutedEventArgs
    {
        public Result<WorkTimerTaskResult> CallbackResult { get; set; }

        public DateTime EndTime { get; set; }

        public bool WasFailureCallbackInvoked { get; set; }

        public string WorkTimerName { get; set; }
    }
}
