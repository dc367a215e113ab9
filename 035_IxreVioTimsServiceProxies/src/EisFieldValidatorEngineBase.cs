/*
 * Supplies the required-field check and the message list shared by every field validator. Each
 * Validate call starts a fresh list, so messages from an earlier call are dropped.
 * ValidationMessage joins whatever the latest call and any subclass override added, one message
 * per line.
 */
using System.Collections.Generic;
using IxreVio.Tims.ServiceProxies.Contracts;

namespace IxreVio.Tims.ServiceProxies
{
    public class EisFieldValidatorEngineBase : IEisFieldValidatorEngine
    {
        public bool Required { get; set; }
        public string ValidationMessage
        {
            get { return string.Join("\n", ValidationMessagesList); }
        }

        public virtual bool Validate(string fieldContents)
        {
            var result = true;

            ValidationMessagesList = new List<string>();

            // Null and empty both count as missing, but whitespace-only text passes this check.
            if (string.IsNullOrEmpty(fieldContents) && Required)
            {
                result = false;
                ValidationMessagesList.Add("Required field");
            }

            return result;
        }

        protected List<string> ValidationMessagesList
        {
            get { return mValidationMessagesList; }
            set { mValidationMessagesList = value; }
        }
        private List<string> mValidationMessagesList = new List<string>();
    }
}
