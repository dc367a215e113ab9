/*
 * Builds a vertical panel of prospect account actions: a blue heading label followed by clickable
 * rows, each given a caption and a command name string. Most rows are always added, in the order
 * shown. The quote row is added only when the quote system is activated and the current customer
 * passes the suspension check, evaluated once when the view is constructed. The contacts row is
 * always added, but its visibility follows a binding.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Settings.Contracts;
using Xamarin.Forms;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Views
{
    public class ProspectsAccountActionsView : StackLayout
    {
        protected IAccountsManager AccountsManager => mAccountsManager.Value;
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();

        protected ILocalSettings LocalSettings => mLocalSettings.Value;
        readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        public ProspectsAccountActionsView()
        {
            Children.Add(new Label
            {
                Style = AppStyles.Size16TextStyle,
                Margin = new Thickness(5.0f, 5.0f, 0.0f, 5.0f),
                TextColor = AppColors.BlueTims,
                Text = "ACCOUNT ACTIONS"
            });
            Children.Add(new RightArrowClickableView("Edit prospect", "EditProspectCommand"));
            if (StaticConfiguration.Order.IsQuoteSystemActivated)
            {
                // Short-circuit evaluation means the accounts manager is consulted only for a
                // suspended customer. A non-suspended customer gets the quote row without that
                // call.
                if (!CurrentCustomer.Instance.IsCustomerSuspended || (CurrentCustomer.Instance.IsCustomerSuspended && AccountsManager.IsCustomerSuspendedHandlingNoWarning(CurrentCustomer.Instance)))
                {
                    Children.Add(new RightArrowClickableView("Create quote", "QuoteCommand"));
                }
            }
            var addContactCommand = new RightArrowClickableView
                ("Contacts", "ContactsCommand");
            // Visibility tracks AllowContactsSelection on the binding context, so unlike the quote
            // row it can change after construction.
            addContactCommand.SetBinding(IsVisibleProperty, "AllowContactsSelection");
            Children.Add(addContactCommand);
            Children.Add(new RightArrowClickableView("Notes", "NotesCommand"));
            Children.Add(new RightArrowClickableView("Tasks", "TasksCommand"));

            Children.Add(new RightArrowClickableView("Record interaction", "RecordInteractionCommand"));
        }
    }
}
