/*
 * Names a timer. TimerName is set in the constructor, and its private setter keeps it fixed
 * afterward.
 */
namespace IxreVio.MobileCore.Models.Messages
{
    public class ExecuteWorkTimerMessage
    {
        #region Constructors
        public ExecuteWorkTimerMessage(string timerName)
        {
            TimerName = timerName;
        }
        #endregion Constructors

        #region Properties
        public string TimerName { get; private set; }

        #endregion Properties
    }
}
