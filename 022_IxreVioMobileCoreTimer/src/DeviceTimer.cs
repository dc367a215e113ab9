/*
 * Runs registered timed actions on a recurring ten-minute platform timer, holding at most one
 * action per TimedActionType. Each tick, and calls to AddTimer, ResumeExecution and
 * SuspendExecution, go through _TimerElapsed. Under a lock it asks each action whether it is due,
 * stamps its LastExecution and starts it on the thread pool. A stop flag, shared with
 * SuspendExecution and ResumeExecution, makes the tick skip all work and end the platform timer's
 * repeats.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Timer;
using IxreVio.MobileCore.Models.Timer;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IxreVio.MobileCore.Timer
{
    public class DeviceTimer : IDeviceTimer
    {
        #region Constructors

        public DeviceTimer()
        {
            mTimers = new Dictionary<TimedActionType, ITimedAction>();
            _StartDeviceTimer();
        }

        #endregion

        #region Public Methods

        public void AddTimer(ITimedAction timer)
        {
            // A duplicate type updates the stored action in place, so the dictionary never gets a
            // second entry for it.
            if (mTimers.TryGetValue(timer.Type, out var localTimer))
            {
                // If the timer type already exists, update the timer to use the values from the timer being passed in.
                localTimer.Update(timer);
            }
            else
            {
                mTimers.Add(timer.Type, timer);
            }

            // This checks every registered timer, not only the one added, and each must still pass
            // ShouldExecute.
            if (timer.ExecuteOnAdd)
            {
                _TimerElapsed();
            }
        }

        public void ResumeExecution()
        {
            // Clear the flag before starting, or the new platform timer's callback would return
            // false and stop.
            mStopDeviceTimer = false;
            _StartDeviceTimer();
            _TimerElapsed();
        }

        public void StartTimer(TimedActionType type)
        {
            if (mTimers.TryGetValue(type, out var localTimer))
            {
                localTimer.IsRunning = true;
            }
        }

        public void StopTimer(TimedActionType type)
        {
            if (mTimers.TryGetValue(type, out var localTimer))
            {
                localTimer.IsRunning = false;
            }
        }

        public void SuspendExecution()
        {
            mStopDeviceTimer = true;
            _TimerElapsed();
        }

        #endregion

        #region Private Methods

        private void _StartDeviceTimer()
        {
            // The platform repeats this callback while it returns true.
            Device.StartTimer(new TimeSpan(0, 0, 10, 0, 0), _TimerElapsed);
        }

        private bool _TimerElapsed()
        {
            if (!mStopDeviceTimer)
            {
                lock (mPadlock)
                {
                    var dateTimeNow = DateTime.Now;

                    // Find timers that should execute and execute
                    foreach (var tiaTimer in mTimers.Where(tiaTimer => tiaTimer.Value.ShouldExecute(dateTimeNow)))
                    {
                        // Stamped before dispatch, so the interval counts from when the action
                        // started.
                        tiaTimer.Value.LastExecution = dateTimeNow;

                        // Execute though this could hang... hopefully it doesn't. Instead of storing the status of this task we are going to fire and forget.
                        Task.Run(() => tiaTimer.Value.Action());
                    }
                }
            }

            return !mStopDeviceTimer;
        }

        #endregion

        #region Private Fields

        #region private readonly fields
        private readonly Dictionary<TimedActionType, ITimedAction> mTimers;
        /// <summary>
        /// Static, so all DeviceTimer instances share this lock.
        /// </summary>
        private static readonly object mPadlock = new object();
        #endregion

        #region Private Non readonly Fields
        private bool mStopDeviceTimer;
        #endregion

        #endregion
    }
}
