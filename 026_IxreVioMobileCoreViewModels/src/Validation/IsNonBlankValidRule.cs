namespace IxreVio.MobileCore.ViewModels.Validation
{
    /// <summary>
    /// Validation rule for NonBlank
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    public class IsNonBlankValidRule<T> : IValidationRule<T>
    {
        /// <summary>
        /// Gets or sets the validation message
        /// </summary>
        public virtual string ValidationMessage
        {
            get { return "Non-blank value required"; }
            set { }
        }

        /// <summary>
        /// The check
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>A value indicating whether valid</returns>
        public bool Check(T value)
        {
            // Values that are not strings become null after the cast and therefore count as blank.
            return (null != value) && !string.IsNullOrEmpty(value as string);
        }
    }
}
