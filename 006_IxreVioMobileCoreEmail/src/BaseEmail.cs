/*
 * Splits a delimited address string into entries and accepts it only when every entry passes a
 * validity test that subclasses define.
 */
using System.Linq;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.Email
{
    public abstract class BaseEmail
    {
        /// <summary>
        /// Null or empty input fails; otherwise every split entry must pass.
        /// </summary>
        public bool AreEmailAddressesValid(string emailAddresses, char delimeter) => 
            emailAddresses?.Length > 0 && ResolveEmailAddresses(emailAddresses, delimeter).All(IsValidEmailAddress);

        /// <summary>
        /// Null input yields an empty array, not null.
        /// </summary>
        public string[] ResolveEmailAddresses(string emailAddresses, char delimeter) =>
            emailAddresses?.Split(delimeter).Select(emailAddress => emailAddress.NullTrim()).ToArray() ?? new string[0];

        public abstract bool IsValidEmailAddress(string emailAddress);
    }
}
