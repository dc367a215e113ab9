/*
 * Lists the current customer's interaction history, built from the customer record's sales
 * pipeline history. Pull to refresh sets the RefreshCustomerInteractionHistory flag and asks the
 * accounts manager for the full record of just this customer. The result comes back as a
 * FullCustomerRefreshMessage, and LoadRefreshedData rebuilds the list from the matching customer
 * in it. Tapping a row opens the interaction inquiry page with that row's view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// The current customer's interaction history, newest first; pull to refresh fetches the full
    /// customer again.
    /// </summary>
    public class InteractionHistoryPageViewModel : BaseRefreshListPageViewModel<InteractionHistoryViewModel, FullCustomerRefreshMessage>
    {
        /// <summary>
        /// Resolved on first use through AccountsManager.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();

        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        /// <summary>
        /// The opening page flags the fetch under RefreshCustomerInteractionHistory; the full customer fetch stamps its time
        /// under Prospect.
        /// </summary>
        public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing, CurrentCustomer.Instance.LastRefreshDates[RefreshType.Prospect]);

        public override string SearchBarPlaceholderText => "Filter interactions";

        public void Initialize()
        {
            PageTitle = "Interaction History";

            ExecuteTapToRefresh = true;
            // The refreshing state follows the shared flag, so a fetch started elsewhere under the
            // same flag also shows here.
            CheckRefreshingProperty = () => CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshCustomerInteractionHistory];

            _LoadHistory(CurrentCustomer.Instance);
        }

        public override void LoadRefreshedData(FullCustomerRefreshMessage message)
        {
            if (message.IsAuthorizationFailure)
            {
                // The handler navigates away, so nothing else is updated.
                HandleAuthorizationFailure(NavigateForward);
                return;
            }

            if (message.IsSuccess)
            {
                // The message carries a list of customers; the one whose ID matches the current
                // customer is used. If the list is null or has no match, the list is rebuilt from
                // CurrentCustomer.Instance.
                _LoadHistory(message.Value?.Find(customer => customer.CustomerId == CurrentCustomer.Instance.CustomerId) ?? CurrentCustomer.Instance);
            }
            else
            {
                DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = message.Message, Title = "Interaction History Refresh Failure" });
            }

            // Called on success and failure alike so the refresh text and refreshing state update.
            RaiseRefreshProperties();
        }

        public override async Task RefreshData()
        {
            // Set before the await, so a repeated pull during the fetch is ignored.
            if (!CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshCustomerInteractionHistory])
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshCustomerInteractionHistory] = true;
                // Requests only the current customer, wrapped in a one-element list.
                await AccountsManager.RetrieveFullCustomers(new List<Guid> { CurrentCustomer.Instance.CustomerId }).ConfigureAwait(false);
            }
        }

        private void _LoadHistory(Customer customer)
        {
            // A customer with no history gives an empty list instead of throwing.
            ListItems = (customer.SalesPipelineAccountHistory ?? new SalesPipelineAccountHistory[0])
                .Select(history => new InteractionHistoryViewModel(history)).ToList();

            FinalizeListItems();
        }

        protected override List<InteractionHistoryViewModel> GetFilteredListItems()
        {
            // A row matches when the filter text appears, ignoring case, in its event type, its
            // outcome title or its workflow state.
            return ListItems.Where(item => item.EventType.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                           || item.OutcomeDescription.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                           || item.WorkflowState.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            // Taps during a refresh, or while the action is locked, open nothing, but the
            // selection is still cleared.
            if (!IsRefreshing && ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                // Passes the row view model itself, which is what
                // InteractionInquiryPageViewModel.Initialize takes.
                NavigateForward(DestinationMappings.InteractionInquiryPage, SelectedViewModel);
            }

            SelectedViewModel.IsSelected = false;
            SelectedViewModel = null;
        }
    }
}
