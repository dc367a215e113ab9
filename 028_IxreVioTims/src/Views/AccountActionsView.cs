using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    /// <summary>
    /// Menu panel of customer actions, built once in the constructor from the current customer and
    /// static configuration, so later changes to either are not reflected until the view is
    /// rebuilt.
    /// </summary>
    public class AccountActionsView : StackLayout
    {
        /// <summary>
        /// Resolved on first access through the property below, so constructing the view does not
        /// itself resolve the dependency.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<IConfigurationManager> mConfigurationManager = new LazyDependency<IConfigurationManager>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        /// <summary>
        /// Rows appear in the order they are added, so the sequence of Children.Add calls is the
        /// on-screen order.
        /// </summary>
        public AccountActionsView()
        {
            // Header — label "ACCOUNT ACTIONS"
            Children.Add(new Label
            {
                Margin = new Thickness(5, 5, 0, 5),
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.BlueTims,
                Text = "ACCOUNT ACTIONS"
            });

            // Inventory price and availability
            Children.Add(new RightArrowClickableView("Inventory price and availability", "InventoryCommand"));

            // Skip the order, quote, and delivery actions if the customer specified in the stored BranchId has
            // been suspended. This means they cannot create orders, but the cashier may still have a 'no warning'
            // override allowance, in which case we allow them to perform the action and show the warning that they
            // are indeed suspended.
            if (!CurrentCustomer.Instance.IsCustomerSuspended || (CurrentCustomer.Instance.IsCustomerSuspended && AccountsManager.IsCustomerSuspendedHandlingNoWarning(CurrentCustomer.Instance)))
            {
                // Order
                Children.Add(new RightArrowClickableView("Create order", "OrderCommand"));

                // Delivery
                Children.Add(new RightArrowClickableView("Create delivery", "DeliveryCommand"));

                // Quote
                if (StaticConfiguration.Order.IsQuoteSystemActivated)
                {
                    // Quotes sit inside the suspension check, so a suspended customer without the
                    // no-warning allowance never sees this row even when quotes are enabled.
                    Children.Add(new RightArrowClickableView("Create quote", "QuoteCommand"));
                }
            }

            // Contacts
            if (StaticConfiguration.Application.IsContactSystemEnabled)
            {
                var view = new RightArrowClickableView("Contacts", "ContactsCommand");
                // Visibility follows the BindingContext, so this row shows only when the inherited
                // context exposes AllowContactsSelection as true.
                view.SetBinding(IsVisibleProperty, nameof(CustomerDetailPageViewModel.AllowContactsSelection));
                Children.Add(view);
            }

            // Notes
            Children.Add(new RightArrowClickableView("Notes", "NotesCommand"));

            // Tasks
            if (StaticConfiguration.Application.IsTaskSystemEnabled)
            {
                // Shown only when the task system is enabled; the check runs once at construction.
                Children.Add(new RightArrowClickableView("Tasks", "TasksCommand"));
            }

            // Record interction
            if (StaticConfiguration.Application.IsSalesPipelineSystemEnabled)
            {
                Children.Add(new RightArrowClickableView("Record interaction", "RecordInteractionCommand"));
            }

            // EIS screens (the view model's EisCommand)
            Children.Add(new RightArrowClickableView("EIS screens", "EisCommand"));
        }

        protected IAccountsManager AccountsManager => mAccountsManager.Value;
        protected IConfigurationManager ConfigurationManager => mConfigurationManager.Value;
        protected ILocalSettings LocalSettings => mLocalSettings.Value;
    }
}
