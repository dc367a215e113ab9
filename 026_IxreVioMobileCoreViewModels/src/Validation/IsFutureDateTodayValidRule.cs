using System;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels.Validation
{
    /// <summary>
    /// Validation rule for future date today
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    public class IsFutureDateTodayValidRule<T> : IValidationRule<T>
    {
        /// <summary>
        /// The date formats
        /// </summary>
        private string[] mDateFormats;

        /// <summary>
        /// Initializes a new instance of the <see cref="IsFutureDateTodayValidRule{T}"/> class
        /// </summary>
        /// <param name="dateFormats">The date formats</param>
        public IsFutureDateTodayValidRule(string[] dateFormats)
        {
            mDateFormats = dateFormats;
        }

        /// <summary>
        /// Gets or sets the validation message
        /// </summary>
        public string ValidationMessage
        {
            get { return "Date must be greater than or equal to today"; }
            set { }
        }

        /// <summary>
        /// The check
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>A value indicating whether valid</returns>
        public bool Check(T value)
        {
            var result = false;
            if ((null != value) && (value as string).TryParseDate(mDateFormats, out var d))
            {
                // Only the date parts are compared, so any time today passes; a value that will
                // not parse fails.
                result = d.Date >= DateTime.Today.Date;
            }
            return result;
        }
    }
}
