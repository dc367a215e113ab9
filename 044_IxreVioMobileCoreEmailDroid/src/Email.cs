/*
 * Checks email address syntax by trying to build a System.Net.Mail.MailAddress, and exposes
 * BaseEmail's delimited-list helpers through the IEmail interface.
 */
using System.Net.Mail;

namespace IxreVio.MobileCore.Email.Droid
{
    public class Email : BaseEmail, Interfaces.Email.IEmail
    {
        public override bool IsValidEmailAddress(string emailAddress)
        {
            bool isValid = true;

            try
            {
                // The parsed object is never used; building it serves only as the test, and any
                // exception (null, empty or malformed input) yields false.
                MailAddress address = new MailAddress(emailAddress);
            }
            catch
            {
                isValid = false;
            }

            return isValid;
        }

        #region IEmail

        /// <summary>
        /// Explicit implementation, callable only through an IEmail reference, forwarding to
        /// BaseEmail.
        /// </summary>
        bool Interfaces.Email.IEmail.AreEmailAddressesValid(string emailAddresses, char delimeter)
        {
            return base.AreEmailAddressesValid(emailAddresses, delimeter);
        }

        string[] Interfaces.Email.IEmail.ResolveEmailAddresses(string emailAddresses, char delimeter)
        {
            return base.ResolveEmailAddresses(emailAddresses, delimeter);
        }

        #endregion
    }
}
