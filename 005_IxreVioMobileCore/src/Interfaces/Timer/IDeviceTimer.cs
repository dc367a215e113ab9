/*
 * Contract for registering timed actions, starting or stopping them by action type, and suspending
 * or resuming their execution.
 */
using IxreVio.MobileCore.Models.Timer;

namespace IxreVio.MobileCore.Interfaces.Timer
{
    public interface IDeviceTimer
    {
        void AddTimer(ITimedAction timer);

        void ResumeExecution();

        void StartTimer(TimedActionType type);

        void StopTimer(TimedActionType type);

        void SuspendExecution();
    }
}
