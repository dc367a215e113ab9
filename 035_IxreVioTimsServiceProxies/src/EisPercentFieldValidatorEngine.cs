/*
 * Treats input as a fraction shown as a percentage: range messages print limits multiplied by 100
 * with a percent sign, and the decimal-place check allows two more digits.
 */
using IxreVio.Tims.ServiceProxies.Contracts;
using System;

namespace IxreVio.Tims.ServiceProxies
{
    public class EisPercentFieldValidatorEngine : EisNumberFieldValidatorEngine
    {
        protected override void AddFailedMaxValueValidationMessage(decimal maxValue)
        {
            ValidationMessagesList.Add(String.Format("Must be less than or equal to " + GetNumberFormat() + "%", maxValue*100));
        }

        protected override void AddFailedMinValueValidationMessage(decimal minValue)
        {
            ValidationMessagesList.Add(String.Format("Must be greater than or equal to " + GetNumberFormat() + "%", minValue*100));
        }

        protected override int? GetPrecisionDigitsForComparision()
        {
            // With DecimalDigits 1, input 0.125 (12.5%) has scale 3 and passes.
            return DecimalDigits + 2;
        }
    }
}
