/*
 * Base for refresh results, carrying a success flag, an authorization-failure flag and a message.
 */
using IxreVio.MobileCore.Interfaces.RefreshData;

namespace IxreVio.MobileCore.Models.RefreshData
{
    public abstract class BaseRefreshMessage
    {
        #region Protected Constructors

        protected BaseRefreshMessage()
        {
            // Messages start as successful, so a failed refresh must set IsSuccess to false
            // explicitly.
            IsSuccess = true;
        }

        #endregion Protected Constructors

        #region Public Properties

        public bool IsAuthorizationFailure { get; set; }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        #endregion Public Properties
    }
}
