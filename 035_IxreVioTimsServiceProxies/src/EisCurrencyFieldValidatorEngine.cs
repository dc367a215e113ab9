/*
 * Reuses the number validator's parsing, decimal-place and range checks, and only rewords range
 * failures by putting a dollar sign before the formatted limit.
 */
using System;
using IxreVio.Tims.ServiceProxies.Contracts;

namespace IxreVio.Tims.ServiceProxies
{
    public class EisCurrencyFieldValidatorEngine : EisNumberFieldValidatorEngine
    {
        protected override void AddFailedMaxValueValidationMessage(decimal maxValue)
        {
            // The format string is built before formatting, so with DecimalDigits 2 and a limit of
            // 5 the message ends "$5.00".
            ValidationMessagesList.Add(String.Format("Must be less than or equal to $" + GetNumberFormat(), maxValue));
        }

        protected override void AddFailedMinValueValidationMessage(decimal minValue)
        {
            ValidationMessagesList.Add(String.Format("Must be greater than or equal to $" + GetNumberFormat(), minValue));
        }
    }
}
