/*
 * Configures the shared select-list popup for email addresses. It fixes the title and entry
 * placeholder, takes the popup type from its constructor, and shows a one-button dialog for a
 * duplicate or invalid address. Pressing OK in either dialog releases the action lock registered
 * under the default command name.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Email;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.ViewModels.SelectListPopup
{
    public class EmailListPopupViewModel : BaseSelectListPopupViewModel
    {
        #region Fields
        /// <summary>
        /// Holds the IEmail dependency inside a LazyDependency; the Email property returns its
        /// Value.
        /// </summary>
        private readonly LazyDependency<IEmail> mEmail = new LazyDependency<IEmail>();

        private readonly PopupType mPopupType;
        #endregion
        
        #region Properties
        public override string NewItemEntryPlaceholder => "Add a new email address";

        public override string Title => "Select email addresses";

        protected IEmail Email => mEmail.Value;

        protected override PopupType PopupType => mPopupType;
        #endregion
        
        #region Constructor
        /// <summary>
        /// Unlike the fax popup, the popup type is chosen by the caller, which decides what
        /// ShowPopup passes to TogglePopup.
        /// </summary>
        public EmailListPopupViewModel(PopupType popupType)
        {
            mPopupType = popupType;
        }
        #endregion

        #region Methods
        protected override void NotifyDuplicateValue(string value)
        {
            // The message names the rejected address, which is the text the user just tried to
            // add.
            DialogMessage message = new DialogMessage
            {
                Title = "Duplicate Email Address",
                Message = $"Email address {value} is already added",
                ButtonAcceptText = "OK",
                AcceptAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri("DefaultTimsRelayCommandName"))
            };
            DialogManager.Show(message);
        }

        protected override void NotifyInvalidValue()
        {
            DialogMessage message = new DialogMessage
            {
                Title = "Invalid Email Address",
                Message = "Enter a valid email address",
                ButtonAcceptText = "OK",
                AcceptAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri("DefaultTimsRelayCommandName"))
            };
            DialogManager.Show(message);
        }
        #endregion
    }
}
