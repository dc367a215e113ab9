/*
 * Event data for a skipped callback: the timer name, the time of the skip and a message.
 */
using System;

namespace IxreVio.MobileCore.Models.WorkScheduler
{
    public class WorkTimerCallbackSkippedEventArgs
    {
        public string Message { get; set; }

        public DateTime SkippedTime { get; set; }

        public string WorkTimerName { get; set; }
    }
}
