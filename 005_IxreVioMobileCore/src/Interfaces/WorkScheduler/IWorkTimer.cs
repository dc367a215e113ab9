/*
 * Contract for a named, disposable work timer with an adjustable interval that runs its work
 * through Execute and returns a Result. It raises events when started and when a callback is
 * invoked, executed or skipped. It also keeps counts of timed executions and of skipped ones.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.WorkScheduler;
using System;
using System.Threading.Tasks;

namespace IxreVio.MobileCore.Interfaces.WorkScheduler
{
    public interface IWorkTimer : IDisposable
    {
        event WorkTimerCallbackExecutedEventHandler CallbackExecuted;

        event WorkTimerCallbackInvokedEventHandler CallbackInvoked;

        event WorkTimerCallbackSkippedEventHandler CallbackSkipped;

        event WorkTimerStartedEventHandler Started;

        TimeSpan Interval { get; set; }

        string Name { get; }

        int SkippedTimedExecutionCount { get; }

        int TimedExecutionCount { get; }

        Task<Result> Execute();

        void ExecuteAfterConnectivityRestored();

        void Start();

        void Stop();
    }
}
