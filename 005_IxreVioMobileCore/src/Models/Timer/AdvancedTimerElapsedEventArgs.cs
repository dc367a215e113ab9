/*
 * Event data holding a single SignalTime timestamp.
 */
using System;

namespace IxreVio.MobileCore.Models.Timer
{
    public class AdvancedTimerElapsedEventArgs
    {
        public DateTime SignalTime { get; set; }
    }
}
