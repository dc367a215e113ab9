using System;
using System.Linq;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels.Validation
{
    /// <summary>
    /// Validation rule for Date
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    public class IsDateValidRule<T> : IValidationRule<T>
    {
        /// <summary>
        /// The require future date
        /// </summary>
        private bool mRequireFutureDate;

        /// <summary>
        /// The require future date or today
        /// </summary>
        private bool mRequireFutureDateOrToday;

        /// <summary>
        /// The validation message
        /// </summary>
        private string mValidationMessage;

        /// <summary>
        /// The is future date today validation rule
        /// </summary>
        private IsFutureDateTodayValidRule<string> mIsFutureDateTodayValidRule;

        /// <summary>
        /// The is future date validation rule
        /// </summary>
        private IsFutureDateValidRule<string> mIsFutureDateValidRule;

        /// <summary>
        /// A constant for the default invalid date validation message
        /// </summary>
        private const string STANDARD_VALIDATION_MESSAGE = "Invalid date";

        /// <summary>
        /// The date formats
        /// </summary>
        private string[] mDateFormats;

        /// <summary>
        /// The predefined dates
        /// </summary>
        private string[] mPreDefinedDates;

        /// <summary>
        /// Initializes a new instance of the <see cref="IsDateValidRule{T}"/> class
        /// </summary>
        /// <param name="dateFormats">The date formats</param>
        public IsDateValidRule(string[] dateFormats)
        {
            mDateFormats = dateFormats;
            mValidationMessage = STANDARD_VALIDATION_MESSAGE;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IsDateValidRule{T}"/> class
        /// </summary>
        /// <param name="preDefinedDates">The pre defined dates</param>
        /// <param name="dateFormats">The date formats</param>
        public IsDateValidRule(string[] preDefinedDates, string[] dateFormats) : this(dateFormats)
        {
            mPreDefinedDates = preDefinedDates;
        }

        /// <summary>
        /// Gets or sets a value indicating whether require future date
        /// </summary>
        public bool RequireFutureDate
        {
            get { return mRequireFutureDate; }
            set
            {
                mRequireFutureDate = value;
                if (mRequireFutureDate)
                {
                    // The future-date rule is built from the formats set at construction time; if
                    // this flag is never enabled, the rule is never created.
                    mIsFutureDateValidRule = new IsFutureDateValidRule<string>(mDateFormats);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether require future date or today
        /// </summary>
        public bool RequireFutureDateOrToday
        {
            get { return mRequireFutureDateOrToday; }
            set
            {
                mRequireFutureDateOrToday = value;
                if (mRequireFutureDateOrToday)
                {
                    mIsFutureDateTodayValidRule = new IsFutureDateTodayValidRule<string>(mDateFormats);
                }
            }
        }

        /// <summary>
        /// Gets or sets the validation message
        /// </summary>
        public string ValidationMessage
        {
            get { return mValidationMessage; }
            set { mValidationMessage = value; }
        }

        /// <summary>
        /// The check
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>A value indicating whether valid</returns>
        public bool Check(T value)
        {
            // Set the validation message to the "standard" value in case the validation is re-checked
            mValidationMessage = STANDARD_VALIDATION_MESSAGE;
            var result = false;
            // An empty value is valid here; a required date has to be enforced by a non-blank
            // rule.
            if ((null == value) || string.IsNullOrEmpty(value as string))
            {
                result = true;
            }
            else
            {
                var stringValue = value as string;
                // Parsing runs even when a predefined entry matches, but its result is only used
                // when there is no such match.
                var preDefinedDateVerified = stringValue.TryParseDate(mDateFormats, out var d);
                if (mPreDefinedDates.HasData())
                {
                    // A predefined entry is accepted as it stands and skips the future-date
                    // checks.
                    result = mPreDefinedDates.Any(date => date.Matches(stringValue));
                }
                if ((!result) && (preDefinedDateVerified))
                {
                    // When both future flags are set, the "today or later" rule wins.
                    if (RequireFutureDateOrToday)
                    {
                        result = mIsFutureDateTodayValidRule.Check(stringValue);
                        if (!result)
                        {
                            // The inner rule's message replaces the standard one only for this
                            // failed check; the next check resets it.
                            mValidationMessage = mIsFutureDateTodayValidRule.ValidationMessage;
                        }
                    }
                    else if (RequireFutureDate)
                    {
                        result = mIsFutureDateValidRule.Check(stringValue);
                        if (!result)
                        {
                            mValidationMessage = mIsFutureDateValidRule.ValidationMessage;
                        }
                    }
                    else
                    {
                        result = preDefinedDateVerified;
                    }
                }
            }
            return result;
        }
    }
}
