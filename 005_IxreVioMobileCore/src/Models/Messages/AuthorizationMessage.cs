/*
 * Carries one settable Data string and no other state.
 */
namespace IxreVio.MobileCore.Models.Messages
{
    public class AuthorizationMessage
    {
        #region Properties
        public string Data { get; set; }
        #endregion Properties
    }
}
