/*
 * Validates single addresses or delimited lists, and splits a delimited list into an array.
 */
namespace IxreVio.MobileCore.Interfaces.Email
{
    public interface IEmail
    {
        bool AreEmailAddressesValid(string emailAddresses, char delimeter);

        bool IsValidEmailAddress(string emailAddress);
        
        string[] ResolveEmailAddresses(string emailAddresses, char delimeter);
    }
}
