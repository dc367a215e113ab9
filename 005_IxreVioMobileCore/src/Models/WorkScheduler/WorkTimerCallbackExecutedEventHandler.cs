/*
 * Handler signature taking the sender and the callback-executed event arguments.
 */
namespace IxreVio.MobileCore.Models.WorkScheduler
{
	public delegate void WorkTimerCallbackExecutedEventHandler(object sender, WorkTimerCallbackExecutedEventArgs workTimerCallbackExecutedEventHandler);
}
