/*
 * Contract for a recurring asynchronous action that returns a Result and is tracked by type,
 * execution interval, last execution time and a running flag. ShouldExecute takes the current
 * time, and an extra check delegate and an execute-on-add flag are exposed alongside.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Timer;
using System;
using System.Threading.Tasks;

namespace IxreVio.MobileCore.Interfaces.Timer
{
    public interface ITimedAction
    {
        Func<Task<Result>> Action { get; set; }

        bool ExecuteOnAdd { get; set; }

        TimeSpan ExecutionInterval { get; set; }

        bool IsRunning { get; set; }

        DateTime LastExecution { get; set; }

        Func<bool> TimedActionCheck { get; set; }

        TimedActionType Type { get; set; }

        bool ShouldExecute(DateTime dateTimeNow);

        void Update(ITimedAction timedAction);

        void UpdateExecutionInterval(TimeSpan executionInterval);
    }
}
