/*
 * Handler signature taking the sender and the timer's elapsed-event arguments.
 */
namespace IxreVio.MobileCore.Models.Timer
{
	public delegate void AdvancedTimerElapsedEventHandler(object sender, AdvancedTimerElapsedEventArgs advancedTimerElapsedEventArgs);
}
