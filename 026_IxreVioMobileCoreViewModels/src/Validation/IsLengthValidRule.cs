namespace IxreVio.MobileCore.ViewModels.Validation
{
    /// <summary>
    /// Validation rule for text length
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    public class IsLengthValidRule<T> : IValidationRule<T>
    {
        /// <summary>
        /// A value indicating whether maximum length has value
        /// </summary>
        private readonly bool mMaximumLengthHasValue;

        /// <summary>
        /// A value indicating whether minimum length has value
        /// </summary>
        private readonly bool mMinimumLengthHasValue;

        /// <summary>
        /// The maximum length value
        /// </summary>
        private readonly int mMaximumLengthValue;

        /// <summary>
        /// The minimum length value
        /// </summary>
        private readonly int mMinimumLengthValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="IsLengthValidRule{T}"/> class
        /// </summary>
        /// <param name="minimumLength">The minimum length</param>
        /// <param name="maximumLength">The maximum length</param>
        public IsLengthValidRule(int? minimumLength, int? maximumLength)
        {
            // A minimum of zero or less is treated as no minimum.
            mMinimumLengthHasValue = ((null != minimumLength) && (minimumLength > 0));
            if (mMinimumLengthHasValue)
            {
                mMinimumLengthValue = minimumLength.Value;
            }
            mMaximumLengthHasValue = (null != maximumLength);
            if (mMaximumLengthHasValue)
            {
                mMaximumLengthValue = maximumLength.Value;
            }
        }

        /// <summary>
        /// Gets or sets the validation message
        /// </summary>
        public string ValidationMessage { get; set; }

        /// <summary>
        /// The check
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>A value indicating whether value is valid</returns>
        public bool Check(T value)
        {
            ValidationMessage = null;
            var result = (null != value);
            if (result)
            {
                switch (value as string)
                {
                    // The value is not null but is not a string either, so its length cannot be
                    // checked.
                    case null:
                        result = false;
                        ValidationMessage = @"Value cannot be interpreted";
                        break;

                    // An empty string always passes, even when a minimum is set; required values
                    // need a non-blank rule.
                    case "":
                        result = true;
                        break;

                    default:
                        var valueLength = (value as string).Length;
                        result = ((!mMinimumLengthHasValue) || (valueLength >= mMinimumLengthValue)) &&
                                 ((!mMaximumLengthHasValue) || (valueLength <= mMaximumLengthValue));
                        if (!result)
                        {
                            _SetValidationMessage();
                        }
                        break;
                }
            }
            else
            {
                if (mMinimumLengthHasValue)
                {
                    // A null value fails; when a minimum is set, the length message is shown
                    // instead of the null message.
                    _SetValidationMessage();
                }
                else
                {
                    ValidationMessage = @"Value cannot be null";
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the validation message
        /// </summary>
        private void _SetValidationMessage()
        {
            ValidationMessage = (mMinimumLengthHasValue && mMaximumLengthHasValue
                                     ? string.Format(
                                         "Length must be between {0} and {1}",
                                         mMinimumLengthValue,
                                         mMaximumLengthValue)
                                     : mMinimumLengthHasValue
                                         ? string.Format("Length must be greater than {0}", mMinimumLengthValue - 1)
                                         : string.Format("Length must be less than {0}", mMaximumLengthValue + 1));
        }
    }
}
