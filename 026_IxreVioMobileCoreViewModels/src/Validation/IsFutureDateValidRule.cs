using System;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels.Validation
{
    /// <summary>
    /// Validation rule for future date
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    public class IsFutureDateValidRule<T> : IValidationRule<T>
    {
        /// <summary>
        /// The date formats
        /// </summary>
        private string[] mDateFormats;

        /// <summary>
        /// Initializes a new instance of the <see cref="IsFutureDateValidRule{T}"/> class
        /// </summary>
        /// <param name="dateFormats">The date formats</param>
        public IsFutureDateValidRule(string[] dateFormats)
        {
            mDateFormats = dateFormats;
        }

        /// <summary>
        /// Gets or sets the validation message
        /// </summary>
        public string ValidationMessage
        {
            get { return "Future date required"; }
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
                // The comparison is strict: today fails, and tomorrow is the first date that
                // passes.
                result = d.Date > DateTime.Today.Date;
            }
            return result;
        }
    }
}
