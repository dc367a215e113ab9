/*
 * Builds the account inquiry section as a vertical stack: a styled header label, then arrow rows
 * each paired with a command name. Which rows appear is decided once in the constructor from the
 * current customer and static configuration.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class AccountInquiryView : StackLayout
    {
        private readonly LazyDependency<IConfigurationManager> mConfigurationManager = new LazyDependency<IConfigurationManager>();

        public AccountInquiryView()
        {
            // Header — label "ACCOUNT INQUIRY"
            Children.Add(new Label
            {
                Margin = new Thickness(5, 5, 0, 5),
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.BlueTims,
                Text = "ACCOUNT INQUIRY"
            });

            // Built before the branch so both paths reuse it; a null current customer makes the
            // check false, so the full list is shown.
            var openOrders = new RightArrowClickableView("Open orders", "OpenOrdersCommand");

            // Generic cash customers only get open orders.
            if (CurrentCustomer.Instance?.IsGenericCashCustomer() == true)
            {
                Children.Add(openOrders);

                // Stops here, leaving only the header and open orders.
                return;
            }

            // Accounts Receivable
            Children.Add(new RightArrowClickableView("Accounts receivable", "ArDocumentCommand"));

            // Open Orders
            Children.Add(openOrders);

            // Order History
            Children.Add(new RightArrowClickableView("Order history", "OrderHistoryCommand"));

            // Cylinder Balances
            Children.Add(new RightArrowClickableView("Cylinder balances", "CylinderBalancesCommand"));

            // Contracts
            Children.Add(new RightArrowClickableView("Contracts", "ContractsCommand"));

            // Interaction history
            if (StaticConfiguration.Application.IsSalesPipelineSystemEnabled)
            {
                // Added only when the sales pipeline system is enabled; when present it is the
                // last row.
                Children.Add(new RightArrowClickableView("Interaction history", "InteractionHistoryCommand"));
            }
        }

        /// <summary>
        /// Resolved on first access; the constructor never reads it.
        /// </summary>
        protected IConfigurationManager ConfigurationManager => mConfigurationManager.Value;
    }
}
