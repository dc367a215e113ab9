/*
 * Handler signature taking the sender and the callback-invoked event arguments.
 */
namespace IxreVio.MobileCore.Models.WorkScheduler
{
	public delegate void WorkTimerCallbackInvokedEventHandler(object sender, WorkTimerCallbackInvokedEventArgs workTimerCallbackInvokedEventHandler);
}
