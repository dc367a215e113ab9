/*
 * Handler signature taking the sender and the timer-started event arguments.
 */
namespace IxreVio.MobileCore.Models.WorkScheduler
{
	public delegate void WorkTimerStartedEventHandler(object sender, WorkTimerStartedEventArgs workTimerStartedEventArgs);
}
