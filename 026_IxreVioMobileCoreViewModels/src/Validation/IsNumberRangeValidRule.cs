using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels.Validation
{
    /// <summary>
    /// Validation rule for number range
    /// </summary>
    /// <typeparam name="T">The type</typeparam>
    public class IsNumberRangeValidRule<T> : IValidationRule<T>
    {
        /// <summary>
        /// A value indicating whether decimal places has value
        /// </summary>
        private readonly bool mDecimalPlacesHasValue;

        /// <summary>
        /// A value indicating whether maximum has value
        /// </summary>
        private readonly bool mMaximumHasValue;

        /// <summary>
        /// A value indicating whether minimum has value
        /// </summary>
        private readonly bool mMinimumHasValue;

        /// <summary>
        /// The maximum value
        /// </summary>
        private readonly decimal mMaximumValue;

        /// <summary>
        /// The minimum value
        /// </summary>
        private readonly decimal mMinimumValue;

        /// <summary>
        /// The decimal places
        /// </summary>
        private readonly int mDecimalPlaces;

        /// <summary>
        /// Initializes a new instance of the <see cref="IsNumberRangeValidRule{T}"/> class
        /// </summary>
        /// <param name="minimum">The minimum</param>
        /// <param name="maximum">The maximum</param>
        /// <param name="decimalPlaces">The decimal places</param>
        public IsNumberRangeValidRule(decimal? minimum, decimal? maximum, int? decimalPlaces)
        {
            mMinimumHasValue = (null != minimum);
            if (mMinimumHasValue)
            {
                mMinimumValue = minimum.Value;
            }
            mMaximumHasValue = (null != maximum);
            if (mMaximumHasValue)
            {
                mMaximumValue = maximum.Value;
            }
            mDecimalPlacesHasValue = (null != decimalPlaces);
            if (mDecimalPlacesHasValue)
            {
                mDecimalPlaces = decimalPlaces.Value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is currency
        /// </summary>
        public bool IsCurrency { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is percent
        /// </summary>
        public bool IsPercent { get; set; }

        /// <summary>
        /// Gets or sets the validation message
        /// </summary>
        public string ValidationMessage { get; set; }

        /// <summary>
        /// The check
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>A value indicating whether valid</returns>
        public bool Check(T value)
        {
            ValidationMessage = null;
            var result = (null != value);
            if (result)
            {
                switch (value as string)
                {
                    case null:
                        result = false;
                        ValidationMessage = @"Value cannot be interpreted";
                        break;

                    case "":
                        result = true;
                        break;

                    default:
                        decimal number;
                        // Parsing uses the current culture, so the accepted decimal separator
                        // depends on the device settings.
                        if (decimal.TryParse(value as string, out number))
                        {
                            // Both bounds are inclusive.
                            result = ((!mMinimumHasValue) || (number >= mMinimumValue)) &&
                                     ((!mMaximumHasValue) || (number <= mMaximumValue));
                            if (!result)
                            {
                                _SetValidationMessage(_ResolveDecimalPlaces(value as string));
                            }
                        }
                        else
                        {
                            result = false;
                            ValidationMessage = @"Value cannot be interpreted";
                        }
                        break;
                }
            }
            else
            {
                if (mMinimumHasValue)
                {
                    _SetValidationMessage(_ResolveDecimalPlaces(null));
                }
                else
                {
                    ValidationMessage = @"Value cannot be null";
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves decimal places
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>A value indicating the number of decimal places</returns>
        private int _ResolveDecimalPlaces(string value)
        {
            // A fixed number of decimal places wins. Otherwise the widest of the input, the
            // minimum and the maximum is used; for example "1.5" against a maximum of 2.25 gives
            // 2.
            var result = mDecimalPlaces;
            if (!mDecimalPlacesHasValue)
            {
                var list = new List<string> { value };
                if (mMinimumHasValue)
                {
                    list.Add(mMinimumValue.ToString());
                }
                if (mMaximumHasValue)
                {
                    list.Add(mMaximumValue.ToString());
                }
                result = list.Max(_ResolveNumberOfDecimalPlaces);
            }
            return result;
        }

        /// <summary>
        /// Resolves the number of decimal places
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>A value indicating the number of decimal places</returns>
        private int _ResolveNumberOfDecimalPlaces(string value)
        {
            var result = 0;
            if (value?.Contains(".") == true)
            {
                var values = value.Split('.');
                if (values.Length > 1)
                {
                    result = values[values.Length - 1].Length;
                    if (IsPercent)
                    {
                        // A percent is shown multiplied by 100, which uses up two fraction digits;
                        // for example 0.125 (3 places) displays as 12.5%, with 1 place.
                        result = mDecimalPlacesHasValue ? result : result > 2 ? result - 2 : 0;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the validation message
        /// </summary>
        /// <param name="decimalPlaces">The decimal places</param>
        private void _SetValidationMessage(int decimalPlaces)
        {
            // Messages say "greater" or "less" even though the bounds are inclusive.
            ValidationMessage = mMinimumHasValue && mMaximumHasValue
                                    ? $"Must be between {_ToString(mMinimumValue, decimalPlaces)} and {_ToString(mMaximumValue, decimalPlaces)}"
                                    : mMinimumHasValue
                                        ? $"Must be greater than {_ToString(mMinimumValue, decimalPlaces)}"
                                        : $"Must be less than {_ToString(mMaximumValue, decimalPlaces)}";
        }

        /// <summary>
        /// Constructs a string with the given decimal places
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="decimalPlaces">The decimal places</param>
        /// <returns>The constructed string</returns>
        private string _ToString(decimal value, int decimalPlaces)
        {
            if (IsPercent)
            {
                value = 100 * value;
            }
            var retVal = value.ToStringUsingDecimalPlaces(decimalPlaces);
            if (IsCurrency)
            {
                // Currency takes precedence over percent for the symbol, but the percent scaling
                // above still applies.
                retVal = @"$" + retVal;
            }
            else if (IsPercent)
            {
                retVal += @"%";
            }
            return retVal;
        }
    }
}
