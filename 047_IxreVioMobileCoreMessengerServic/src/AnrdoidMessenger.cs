/*
 * Declares a MobileCoreMessenger subclass that adds no behavior of its own.
 */
namespace IxreVio.MobileCore.MessengerService.Messenger.Droid
{
    public class AnrdoidMessenger : MobileCoreMessenger
    {
        /// <summary>
        /// Only runs the base parameterless constructor.
        /// </summary>
        public AnrdoidMessenger() : base()
        {
            
        }
    }
}
