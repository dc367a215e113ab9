namespace IxreVio.MobileCore.ViewModels.Validation
{
    /// <summary>
    /// Validation rule for DateNonBlank
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    public class IsDateNonBlankValidRule<T> : IsNonBlankValidRule<T>
    {
        /// <summary>
        /// The validation message
        /// </summary>
        private string mValidationMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="IsDateNonBlankValidRule{T}"/> class
        /// </summary>
        public IsDateNonBlankValidRule()
        {
            // Adds only the date-specific message; a value still passes when it is neither null
            // nor empty.
            mValidationMessage = "Non-blank date required";
        }

        /// <summary>
        /// Gets the validation message
        /// </summary>
        public override string ValidationMessage
        {
            get { return mValidationMessage; }
            set { mValidationMessage = value; }
        }
    }
}
