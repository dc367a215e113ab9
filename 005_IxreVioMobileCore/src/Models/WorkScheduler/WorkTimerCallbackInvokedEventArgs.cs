/*
 * Event data for a callback start: the timer name, the start time and whether the call was timed.
 */
using System;

namespace IxreVio.MobileCore.Models.WorkScheduler
{
    public class WorkTimerCallbackInvokedEventArgs
    {
        public bool IsTimedInvocation { get; set; }

        public DateTime StartTime { get; set; }

        public string WorkTimerName { get; set; }
    }
}
