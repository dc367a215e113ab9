/*
 * Pairs a phone number with a command, set by the caller, for placing a call to it.
 */
namespace IxreVio.MobileCore.ViewModels
{
    public class PhoneNumberViewModel
    {
        public PhoneNumberViewModel(string phoneNumber)
        {
            PhoneNumber = phoneNumber;
        }

        public TimsRelayCommand<object> MakePhoneCallCommand { get; set; }

        public string PhoneNumber { get; set; }
    }
}
