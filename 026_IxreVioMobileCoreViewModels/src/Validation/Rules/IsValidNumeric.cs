/*
 * Accepts a string only when it parses as a decimal, optionally rejecting zero and negative
 * values. On failure it leaves a message describing the problem in ValidationMessage.
 */
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels.Validation.Rules
{
    public class IsValidNumeric : IValidationRule<string>
    {
        #region Fields
        private bool mAllowNegative;
        private bool mAllowZero;
        #endregion fields

        public IsValidNumeric(bool allowZero, bool allowNegative)
        {
            mAllowNegative = allowNegative;
            mAllowZero = allowZero;
        }
        #region Properties
        public virtual string ValidationMessage { get; set; }
        #endregion

        #region Methods
        public bool Check(string value)
        {
            var isValid = true;

            // The blank test strips everything but digits first, so "abc" or "-" is reported as
            // blank rather than as illegal characters. "12a" passes this test and then fails
            // parsing below.
            if (string.IsNullOrEmpty(value.NullTrim().RemoveNonDigits().NullTrim()))
            {
                ValidationMessage = "Non-blank value required";
                isValid = false;
            }
            else if (decimal.TryParse(value, out var numberValue))
            {
                // decimal.TryParse uses the current culture. Example: "0.00" with allowZero false
                // fails as non-zero, and "-3" with allowNegative false fails as negative.
                if (numberValue == 0 && !mAllowZero)
                {
                    ValidationMessage = "Non-zero value required";
                    isValid = false;
                }
                else if (numberValue < 0 && !mAllowNegative)
                {
                    ValidationMessage = "Negative value is invalid";
                    isValid = false;
                }
            }
            else
            {
                ValidationMessage = "Illegal characters for volume";
                isValid = false;
            }

            // ValidationMessage is written only on failure, so after a passing check it still
            // holds the previous failure's text. ValidatableObject reads it only for rules that
            // failed.
            return isValid;
        }
        #endregion Methods
    }
}
