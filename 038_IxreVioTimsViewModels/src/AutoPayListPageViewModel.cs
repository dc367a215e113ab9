/*
 * Shows the customer's saved credit cards that can pay for the current order and passes the tapped
 * one back to the previous page. Initialize picks the merchant credential of the order's
 * destination branch and then builds the list. A refresh message given to LoadRefreshedData
 * rebuilds the list from the cards it carries, or from the local store when it carries none.
 * RefreshData starts an autopay download. The autopay entry of
 * CurrentCustomer.Instance.RefreshTypes is the in-progress flag, read by both RefreshData and
 * CheckRefreshingProperty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.CreditCard;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class AutoPayListPageViewModel : BaseRefreshListPageViewModel<CreditCardAutoPayViewModel, AutoPayRefreshMessage>
    {
        /// <summary>
        /// Combines the current refreshing state with the last autopay refresh date stored on the
        /// current customer.
        /// </summary>
        public override string RefreshText {
            get {
                return DataFormatter.FormatRefreshText(
                    IsRefreshing, CurrentCustomer.Instance.LastRefreshDates[RefreshType.RefreshTypeAutoPays]);
            }
        }

        public override string SearchBarPlaceholderText { get { return "Filter cards on file"; } }

        public void Initialize(CreditCardProcessingInformation creditCardProcessingInformation)
        {
            PageTitle = "Cards On File";
            ExecuteTapToRefresh = true;

            var preAuthBranch = creditCardProcessingInformation.Order.DestinationBranch;
            // Branch codes are matched after trimming and ignoring case, and Array.Find returns
            // null when none matches. A missing branch or merchant leaves mCredentialId as
            // Guid.Empty, so only autopays whose CcdCredentialId is also Guid.Empty pass the
            // filter below.
            var preAuthLocation = Array.Find(creditCardProcessingInformation.Branches,
                                             branch => branch.BranchCode.StringsNullTrimMatchIgnoreCase(preAuthBranch));
            mCredentialId = preAuthLocation?.Merchant?.CredentialId ?? Guid.Empty;

            CheckRefreshingProperty = () => CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeAutoPays];

            // Builds the first list right away from a new message; when its Value is null, the
            // cards come from the local store.
            _LoadRefreshedData(new AutoPayRefreshMessage());
        }

        public override void LoadRefreshedData(AutoPayRefreshMessage message)
        {
            // Authorization failure is checked before success. The last branch shows the message
            // text in a dialog and leaves the current list as it is.
            if (message.IsAuthorizationFailure)
            {
                HandleAuthorizationFailure(NavigateForward);
            }
            else if (message.IsSuccess)
            {
                _LoadRefreshedData(message);
            }
            else
            {
                DialogManager.Show(
                    new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = message.Message,
                        Title = "Autopay Refresh Failure"
                    });
            }

            // Runs after every branch, failures included, so RefreshText and related bindings are
            // re-evaluated.
            RaiseRefreshProperties();
        }

        public override async Task RefreshData()
        {
            // The flag is set before the await, so a second call during a running download returns
            // without starting another. This method never clears the flag.
            if (!CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeAutoPays])
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeAutoPays] = true;
                await AccountsManager.RetrieveAutoPays(CurrentCustomer.Instance)
                                     .ConfigureAwait(continueOnCapturedContext: false);
            }
        }

        private void _LoadRefreshedData(AutoPayRefreshMessage refreshMessage)
        {
            // The list is cleared first, so each load fully replaces the earlier items.
            ListItems.Clear();

            // A card is kept only if it uses this page's credential, is active, is allowed in
            // order entry, and today falls within StartDate to ExpirationDate, both ends
            // inclusive. A card expiring today is still listed.
            var autoPays = (refreshMessage.Value ?? CustomerAutoPayDataAccess.SelectByIndex(CurrentCustomer.Instance.CustomerId))
                .Where(creditCardAutoPay => creditCardAutoPay.CcdCredentialId == mCredentialId
                                         && creditCardAutoPay.StartDate <= DateTime.Today
                                         && creditCardAutoPay.ExpirationDate >= DateTime.Today
                                         && creditCardAutoPay.ActiveStatus == (int)CreditCardActiveStatusType.Active
                                         && creditCardAutoPay.UseInOrderEntry).ToList();

            // A CreditCardAutoPayViewModel built with no card always goes first, ahead of the
            // cards sorted by company.
            ListItems.Add(new CreditCardAutoPayViewModel());
            foreach (var pay in autoPays.OrderBy(pay => pay.CreditCardCompany))
            {
                ListItems.Add(new CreditCardAutoPayViewModel(pay));
            }

            FinalizeListItems();
        }

        protected IAccountsManager AccountsManager { get { return mAccountsManager.Value; } }

        protected ICustomerAutoPayDataAccess CustomerAutoPayDataAccess { get { return mCustomerAutoPayDataAccess.Value; } }

        protected IMessengerService MessengerService { get { return mMessengerService.Value; } }

        protected override List<CreditCardAutoPayViewModel> GetFilteredListItems()
        {
            // A row matches when its card type or its card number contains the filter text,
            // ignoring case in the current culture.
            return ListItems.Where(pay => pay.CardType.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) ||
                                          pay.CardNumber.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase))
                                    .ToList();
        }

        protected override void ItemSelectedAction()
        {
            // Selection is ignored during a refresh or when the action lock refuses; otherwise the
            // selected card is handed to Back.
            if (!IsRefreshing &&  ActionLockCoordinator.CanActionExecute(BuildActionUri(), false))
            {
                Back(SelectedViewModel);
            }
        }

        private readonly LazyDependency<IAccountsManager> mAccountsManager = 
            new LazyDependency<IAccountsManager>();

        private readonly LazyDependency<ICustomerAutoPayDataAccess> mCustomerAutoPayDataAccess = 
            new LazyDependency<ICustomerAutoPayDataAccess>();

        private readonly LazyDependency<IMessengerService> mMessengerService = 
            new LazyDependency<IMessengerService>();

        /// <summary>
        /// Set in Initialize and compared against on every list load.
        /// </summary>
        private Guid mCredentialId;
    }
}
