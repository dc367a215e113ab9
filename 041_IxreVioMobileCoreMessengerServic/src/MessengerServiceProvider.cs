/*
 * Keeps one shared IMessengerService: SetDefault stores it and Default returns it, null until
 * first set.
 */
using IxreVio.MobileCore.MessengerService.Contracts;

namespace IxreVio.MobileCore.MessengerService
{
    public static class MessengerServiceProvider
    {
        static IMessengerService mMessengerService;
        public static IMessengerService Default => mMessengerService;

        public static void SetDefault(IMessengerService messengerService)
        {
            // Overwrites any earlier instance; a null argument is stored as is.
            mMessengerService = messengerService;
        }
    }
}
