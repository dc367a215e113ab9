using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels.Validation
{
    /// <summary>
    /// Class that holds validation rule to see if the data being entered is on an internal list (such as supplier)
    /// </summary>
    /// <typeparam name="T">The type of data to be validated</typeparam>
    public class IsInListValidRule<T> : IValidationRule<T>
    {
        #region Fields

        /// <summary>
        /// The local list of strings to validate the data against
        /// </summary>
        private readonly List<string> mListItems;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IsInListValidRule{T}"/> class
        /// </summary>
        /// <param name="listItems">The items to evaluate the input against</param>
        public IsInListValidRule(List<string> listItems)
        {
            mListItems = listItems;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the validation message for this rule
        /// </summary>
        public virtual string ValidationMessage
        {
            get { return "Not on file"; }
            set { }
        }

        #endregion Properties

        #region Others

        /// <summary>
        /// Checks if the value is valid
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>A value indicating whether valid</returns>
        public bool Check(T value)
        {
            // Null never matches. Values that are not strings are passed as null to Matches.
            return (null != value) && mListItems.Any(item => item.Matches(value as string));
        }

        #endregion Others
    }
}
