/*
 * Dials one number, or chooses from a list of string key-value pairs.
 */
using System.Collections.Generic;

namespace IxreVio.MobileCore.Interfaces.PhoneDialer
{
    public interface IPhoneDialer
    {
        void MakePhoneCall(string phoneNumber);

        void SelectAndMakePhoneCall(List<KeyValuePair<string, string>> phoneNumbers);
    }
}
