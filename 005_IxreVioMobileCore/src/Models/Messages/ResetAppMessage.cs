/*
 * The parameterless constructor leaves Message null and PreserveRegistration false. The other
 * constructor sets both, with PreserveRegistration defaulting to false, and private setters keep
 * them fixed.
 */
namespace IxreVio.MobileCore.Models.Messages
{
    public class ResetAppMessage
    {
        #region Constructors
        public ResetAppMessage()
        {
        }

        public ResetAppMessage(string message, bool preserveRegistration = false)
        {
            Message = message;
            PreserveRegistration = preserveRegistration;
        }
        #endregion Constructors

        #region Properties
        public string Message { get; private set; }

        public bool PreserveRegistration { get; private set; }
        #endregion Properties
    }
}
