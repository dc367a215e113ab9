/*
 * Contract for a disposable scheduler of named work timers. It adds, deletes and clears timers,
 * starts or stops them or starts them at random within a time span, changes their intervals,
 * executes one on demand or all once connectivity returns, and reads execution and skipped counts.
 * Its three events mirror the invoked, executed and skipped callback events on each IWorkTimer.
 */
using IxreVio.MobileCore.Models.WorkScheduler;
using System;
using System.Threading.Tasks;

namespace IxreVio.MobileCore.Interfaces.WorkScheduler
{
    public interface IWorkScheduler : IDisposable
    {
        event WorkTimerCallbackExecutedEventHandler WorkTimerCallbackExecuted;

        event WorkTimerCallbackInvokedEventHandler WorkTimerCallbackInvoked;

        event WorkTimerCallbackSkippedEventHandler WorkTimerCallbackSkipped;

        void AddTimer(IWorkTimer workTimer);

        void ClearTimers();

        bool ContainsTimer(string workTimerName);

        void DeleteTimer(string workTimerName);

        Task Execute(string workTimerName);

        void ExecuteAllAfterConnectivityRestored();

        int GetTimerExecutionCount(string workTimerName);

        int GetTimerSkippedExecutionCount(string workTimerName);

        void SetTimerInterval(string workTimerName, TimeSpan timeSpan);

        void StartTimer(string workTimerName);

        void StartTimerRandomly(string workTimerName, TimeSpan timeSpanToStartWithin);

        void StopTimer(string workTimerName);
    }
}
