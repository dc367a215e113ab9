/*
 * Contract for a disposable timer that is set up through Initialize with an interval and an
 * auto-reset flag, then started and stopped, raising Elapsed and Disposed events.
 */
using System;
using IxreVio.MobileCore.Models.Timer;

namespace IxreVio.MobileCore.Interfaces.Timer
{
    public interface IAdvancedTimer : IDisposable
    {
        bool AutoReset { get; set; }
        int Interval { get; set; }
        bool IsEnabled { get; }

        event EventHandler Disposed;
        event AdvancedTimerElapsedEventHandler Elapsed;

        void Initialize(int interval, bool autoReset = true);

        void Start();

        void Stop();
    }
}
