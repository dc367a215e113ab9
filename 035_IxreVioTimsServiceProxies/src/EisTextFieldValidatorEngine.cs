/*
 * Adds length bounds to the required check, counting the characters of nonempty input; empty
 * optional input and a failed required check skip the length tests.
 */
using IxreVio.Tims.ServiceProxies.Contracts;

namespace IxreVio.Tims.ServiceProxies
{
    public class EisTextFieldValidatorEngine : EisFieldValidatorEngineBase
    {
        public int? MaxLength { get; set; }
        public int? MinLength { get; set; }

        public override bool Validate(string fieldContents)
        {
            var result = base.Validate(fieldContents);

            if (result && !string.IsNullOrEmpty(fieldContents))
            {
                // The else-if adds at most one length message; with MinLength 3 and MaxLength 10,
                // "ab" reports only the minimum.
                if (MinLength != null && fieldContents.Length < MinLength)
                {
                    result = false;
                    ValidationMessagesList.Add(string.Format("Must be at least {0} characters in length", MinLength));
                }
                else if (MaxLength != null && fieldContents.Length > MaxLength)
                {
                    result = false;
                    ValidationMessagesList.Add(string.Format("Cannot be longer than {0} characters in length", MaxLength));
                }
            }

            return result;
        }
    }
}
