/*
 * Event data for a start attempt: the timer name, the attempt time and whether the timer could
 * start.
 */
using System;

namespace IxreVio.MobileCore.Models.WorkScheduler
{
    public class WorkTimerStartedEventArgs
    {
        public DateTime StartAttemptTime { get; set; }

        public bool WasAbleToStart { get; set; }

        public string WorkTimerName { get; set; }
    }
}
