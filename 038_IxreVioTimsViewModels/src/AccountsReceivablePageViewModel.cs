/*
 * Shows a customer's accounts receivable documents as a paged, filterable list, with current and
 * past-due totals in one summary line. Pages come from local storage through the document data
 * access, or from the server through the accounts manager. Both paths resolve the customer code
 * the same way. A per-customer flag in CurrentCustomer.Instance.RefreshTypes tracks whether an AR
 * refresh is running: RefreshData sets it and CheckRefreshingProperty reads it. A successful
 * refresh message copies the customer's totals into this view model and notifies the summary text.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Pagination;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    public class AccountsReceivablePageViewModel : BasePaginatedListPageViewModel<AccountsReceivableViewModel, ArDocumentsRefreshedMessage, CustomerArDocument>
    {
        private readonly LazyDependency<IAccountsManager> mAccountsManager =
            new LazyDependency<IAccountsManager>();

        private readonly LazyDependency<ICustomerArDocumentDataAccess> mCustomerArDocumentDataAccess =
            new LazyDependency<ICustomerArDocumentDataAccess>();

        /// <summary>
        /// Both totals stay at zero until a successful refresh message copies them from the current
        /// customer, so the summary shows zero amounts before the first refresh.
        /// </summary>
        private decimal mTotalCurrentAmount;
        private decimal mTotalPastDueAmount;

        /// <summary>
        /// The C format uses the current culture's currency, so a current amount of 1234.5 under an
        /// en-US culture appears as "Current: $1,234.50".
        /// </summary>
        public string FormattedCurrentPastDue => $"Current: {mTotalCurrentAmount:C} | Past due: {mTotalPastDueAmount:C}";

        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        protected ICustomerArDocumentDataAccess CustomerArDocumentDataAccess => mCustomerArDocumentDataAccess.Value;

        public override int? ItemsPerPage => PaginatedPageSize.TiaAccountsReceivable;

        public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing, CurrentCustomer.Instance.LastRefreshDates[RefreshType.RefreshTypeArDocuments]);

        public override string SearchBarPlaceholderText => "Filter documents";

        public void Initialize()
        {
            PageTitle = "Accounts Receivable";
            ExecuteTapToRefresh = true;

            // The delegate reads the shared flag each time it is called, so it sees a refresh that
            // RefreshData or other code has started since Initialize ran.
            CheckRefreshingProperty = () => CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeArDocuments];

            InitializePageCache();
        }

        public override void LoadRefreshedData(ArDocumentsRefreshedMessage message)
        {
            // The base class handles the message first. The totals change only on success, so
            // after a failed refresh the previous amounts stay on screen.
            base.LoadRefreshedData(message);

            if (message.IsSuccess)
            {
                mTotalCurrentAmount = CurrentCustomer.Instance.TotalCurrentAmount;
                mTotalPastDueAmount = CurrentCustomer.Instance.TotalPastDueAmount;

                // FormattedCurrentPastDue is computed and has no setter, so the change must be
                // raised by hand after the backing totals change.
                RaisePropertyChanged(() => FormattedCurrentPastDue);
            }
        }

        public override async Task RefreshData()
        {
            // The flag is set before the base refresh starts, so a repeated call while the flag is
            // still true does nothing and refreshes cannot overlap.
            if (!CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeArDocuments])
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeArDocuments] = true;

                base.RefreshData();
            }
        }

        protected override AccountsReceivableViewModel ConvertToListItem(CustomerArDocument value)
            => new AccountsReceivableViewModel(value);

        /// <summary>
        /// The customer code comes from the accounts manager rather than straight from the
        /// customer. GetTimsPage resolves it the same way, so stored and fetched pages refer to the
        /// same customer.
        /// </summary>
        protected override IPaginatedResponse<CustomerArDocument> GetAllAsLocalPage()
            => CustomerArDocumentDataAccess.SelectAllAsPageByIndex(AccountsManager.ResolveArDocumentCustomerCode(CurrentCustomer.Instance));

        /// <summary>
        /// Matching ignores case under the current culture and accepts a hit in either field. For
        /// example, a filter of "inv" keeps a document numbered "INV1001".
        /// </summary>
        protected override List<AccountsReceivableViewModel> GetFilteredListItems()
            => ListItems.Where(document => document.DocumentNumber.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                || document.FormattedDetailedDocumentType.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase))
                .ToList();

        protected override IPaginatedResponse<CustomerArDocument> GetLocalPage(int pageNumber, string[] primaryKeys)
            => CustomerArDocumentDataAccess.Select(pageNumber, primaryKeys);

        /// <summary>
        /// CustomerCode is assigned in the object initializer after the constructor has taken the
        /// id and paging values. Because of ConfigureAwait(false), any code after the await may run
        /// off the UI thread.
        /// </summary>
        protected override async Task GetTimsPage(int? pageNumber, int? pageSize)
            => await AccountsManager.RetrieveCustomerArDocuments(new CustomerArDocumentRequest(CurrentCustomer.Instance.CustomerId, pageNumber, pageSize)
            {
                CustomerCode = AccountsManager.ResolveArDocumentCustomerCode(CurrentCustomer.Instance)
            })
            .ConfigureAwait(false);

        protected override void ItemSelectedAction()
        {
            // While a refresh is running, a tap shows nothing and page actions are not unlocked
            // here.
            if (!IsRefreshing)
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = "Additional Information",
                    Message = "No additional information is available.",
                    ButtonAcceptText = "OK",
                    AcceptAction = new Action(() =>
                        {
                            // Accepting the dialog clears the item's highlight and drops the
                            // selection.
                            SelectedViewModel.IsSelected = false;
                            SelectedViewModel = null;
                            return;
                        })
                });

                // Locks for this page are released right after Show is called, keyed by the page
                // name.
                ActionLockCoordinator.UnlockAllActions(GetName());
            }
        }

        /// <summary>
        /// The initializer runs once, when the object is built, so the id stays tied to whichever
        /// customer was current then.
        /// </summary>
        public override string UniqueLocalPaginationInfoId { get; } = new CustomerArDocumentRequest(CurrentCustomer.Instance.CustomerId).UniqueLocalPaginationInfoId;
    }
}
