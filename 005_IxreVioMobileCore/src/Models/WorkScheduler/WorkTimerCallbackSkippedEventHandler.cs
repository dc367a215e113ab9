/*
 * Handler signature taking the sender and the callback-skipped event arguments.
 */
namespace IxreVio.MobileCore.Models.WorkScheduler
{
	public delegate void WorkTimerCallbackSkippedEventHandler(object sender, WorkTimerCallbackSkippedEventArgs workTimerCallbackSkippedEventArgs);
}
