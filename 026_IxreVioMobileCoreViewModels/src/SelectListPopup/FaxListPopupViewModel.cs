/*
 * Configures the shared select-list popup for fax numbers, with a fixed popup type and telephone
 * entry turned on through IsPhoneNumber. A duplicate or invalid entry opens a one-button dialog
 * whose OK action releases an action lock.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.ViewModels.SelectListPopup
{
    public class FaxListPopupViewModel : BaseSelectListPopupViewModel
    {
        /// <summary>
        /// Makes the base class report CUEntryBehaviorType.Telephone instead of Email for the
        /// new-item entry.
        /// </summary>
        public override bool IsPhoneNumber => true;

        public override string NewItemEntryPlaceholder => "Add a new fax number";

        public override string Title => "Select fax numbers";

        protected override PopupType PopupType => PopupType.FaxNumbersPopup;
        
        protected override void NotifyDuplicateValue(string value)
        {
            DialogMessage message = new DialogMessage
            {
                Title = "Duplicate Fax Number",
                Message = $"Fax number {value} is already added",
                ButtonAcceptText = "OK",
                AcceptAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri("DefaultTimsRelayCommandName"))
            };
            DialogManager.Show(message);
        }

        protected override void NotifyInvalidValue()
        {
            // Here OK releases the lock built from the name of NewItemInvalidCommand, which takes
            // that lock before calling this method. The duplicate dialog above releases the
            // default command name instead.
            DialogMessage message = new DialogMessage
            {
                Title = "Invalid Fax Number",
                Message = "Fax number must be 10 digits.\nEx. (123) 555-1234",
                ButtonAcceptText = "OK",
                AcceptAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(NewItemInvalidCommand.Name))
            };
            DialogManager.Show(message);

        }
    }
}
