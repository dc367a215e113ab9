using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Timer;
using IxreVio.MobileCore.Models.Timer;

namespace IxreVio.MobileCore.Timer
{
    /// <summary>
    /// Action to register with the device timer.
    /// </summary>
    public class TimedAction : ITimedAction
    {
        #region Constructors

        /// <summary>
        /// Construtor for TimedAction
        /// </summary>
        /// <param name="timerType">Type of timer</param>
        /// <param name="action">Action to trigger dependant on the timed actipon check being true</param>
        /// <param name="timedActionCheck">Whether or not we should execute</param>
        /// <param name="startTimer">Whether or not the timed action should currently be running</param>
        /// <param name="executionInterval">The interval in which this action should time</param>
        public TimedAction(
            TimedActionType timerType,
            Func<Task<Result>> action,
            Func<bool>timedActionCheck,
            bool startTimer,
            TimeSpan executionInterval)
        {
            Type = timerType;
            Action = action;
            TimedActionCheck = timedActionCheck;
            IsRunning = startTimer;
            ExecutionInterval = executionInterval;

            // MinValue makes the interval check pass on the first check, so a new action runs as
            // soon as it is running and its check passes.
            LastExecution = DateTime.MinValue;
        }

        #endregion

        #region Public Properties

        #region Interface Implmentation

        public Func<Task<Result>> Action { get; set; }

        public bool ExecuteOnAdd { get; set; }

        public TimeSpan ExecutionInterval { get; set; }

        public bool IsRunning { get; set; }

        public DateTime LastExecution { get; set; }

        public Func<bool> TimedActionCheck { get; set; }

        public TimedActionType Type { get; set; }

        #endregion

        #endregion

        #region Public Methods

        #region Interface Implementation

        public bool ShouldExecute(DateTime dateTimeNow)
        {
            // The check delegate is only called when IsRunning is true, thanks to short-circuit
            // evaluation. With a 10 minute interval, a last run at 09:00 is due at 10:00 but not
            // at 09:05.
            return IsRunning && TimedActionCheck() && dateTimeNow - LastExecution >= ExecutionInterval;
        }

        public void Update(ITimedAction timedAction)
        {
            // IsRunning, Type and ExecuteOnAdd are left as they were on this instance.
            Action = timedAction.Action;
            TimedActionCheck = timedAction.TimedActionCheck;

            UpdateExecutionInterval(timedAction.ExecutionInterval);

            // Force the timer to run because we have updated the action.
            LastExecution = DateTime.MinValue;
        }

        public void UpdateExecutionInterval(TimeSpan executionInterval)
        {
            ExecutionInterval = executionInterval;
        }

        #endregion

        #endregion
    }
}
