/*
 * Checks that text parses as a decimal, then optionally limits the digits after the decimal point
 * and bounds the value between minimum and maximum limits held as strings. Subclasses change only
 * the wording of range failures and the digit count used for the decimal-place check, through the
 * virtual hooks. Each failure adds its own message to the list that the base Validate has just
 * reset.
 */
using IxreVio.MobileCore.Models.Extensions;
using System;
using System.Text;

namespace IxreVio.Tims.ServiceProxies
{
    public class EisNumberFieldValidatorEngine : EisFieldValidatorEngineBase
    {
        public int? DecimalDigits { get; set; }
        public string MaxValue { get; set; }
        public string MinValue { get; set; }

        public override bool Validate(string fieldContents)
        {
            var result = base.Validate(fieldContents);

            // A failed required check skips parsing, and its empty input adds no numeric message
            // below. Empty optional input passes untouched, while nonempty text that does not
            // parse fails.
            if (result && decimal.TryParse(fieldContents, out var number))
            {
                if (DecimalDigits != null)
                {
                    // The fourth element of decimal.GetBits holds the scale in bits 16 to 23,
                    // which is byte 2 on little-endian platforms. Trailing zeros count, so "1.50"
                    // has scale 2.
                    var decimals = BitConverter.GetBytes(decimal.GetBits(number)[3])[2];

                    if (decimals > GetPrecisionDigitsForComparision())
                    {
                        result = false;
                        ValidationMessagesList.Add(String.Format("Cannot contain more than {0} digits after the decimal place", DecimalDigits));
                    }
                }

                if (MinValue != null)
                {
                    var min = MinValue.ToDecimal(28); // the limit as given; ToDecimal() rounds to whole units
                    if (number < min)
                    {
                        result = false;
                        AddFailedMinValueValidationMessage(min);
                    } else
                    {
                        // _ValidateMaxValue runs before "&& result", so the maximum is still
                        // checked after a decimal-place failure and both messages can appear; a
                        // failed minimum skips it.
                        result = _ValidateMaxValue(number) && result;                        
                    }
                }
                else
                {
                    result = _ValidateMaxValue(number) && result;
                }
            }
            else if (!String.IsNullOrEmpty(fieldContents))
            {
                result = false;
                ValidationMessagesList.Add("Must be a numeric input");
            }

            return result;
        }

        /// <summary>
        /// Equal to the maximum passes; only a larger number adds a message.
        /// </summary>
        private bool _ValidateMaxValue(decimal number)
        {
            var result = true;

            if (MaxValue != null)
            {
                var max = MaxValue.ToDecimal(28);
                if (number > max)
                {
                    result = false;
                    AddFailedMaxValueValidationMessage(max);
                }
            }

            return result;
        }

        protected virtual void AddFailedMaxValueValidationMessage(decimal maxValue)
        {
            ValidationMessagesList.Add(String.Format("Must be less than or equal to " + GetNumberFormat(), maxValue));
        }

        protected virtual void AddFailedMinValueValidationMessage(decimal minValue)
        {
            ValidationMessagesList.Add(string.Format("Must be greater than or equal to " + GetNumberFormat(), minValue));
        }

        /// <summary>
        /// A null, zero or negative DecimalDigits gives "{0:0}", a whole number; 3 gives
        /// "{0:0.000}".
        /// </summary>
        protected string GetNumberFormat()
        {
            var result = "{0:0}";
            if (DecimalDigits > 0)
            {
                result = "{0:0.";
                for (int placeholder = 0; placeholder < DecimalDigits; placeholder++)
                {
                    result += "0";
                }

                result += "}";
            }

            return result;
        }

        /// <summary>
        /// Subclasses override this when the entered value has a different scale from the one shown
        /// to the user.
        /// </summary>
        protected virtual int? GetPrecisionDigitsForComparision()
        {
            return DecimalDigits;
        }
    }
}
