/*
 * Runs a customer search page: filter text goes to the accounts manager, each returned customer is
 * wrapped for the list, and a selection is sent back. A filter passed in through Initialize is
 * held aside and applied only when SetFilterText is called. Search enforces a minimum query
 * length, shows a loading dialog, hands authorization errors to the base handler and otherwise
 * fills the list or shows a no-results dialog.
 */
namespace IxreVio.Tims.ViewModels
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Acr.UserDialogs;
    using IxreVio.MobileCore.BusinesLogic;
    using IxreVio.MobileCore.Core;
    using IxreVio.MobileCore.IocService;
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Enums;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.Tims.Managers.Contracts;
    using IxreVio.Tims.Models;
    using IxreVio.Tims.Settings.Contracts;

    public class CustomerListPageViewModel : BaseListPageHelperViewModel<CustomerViewModel, ViewModelHelper>
    {
        #region Fields
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        /// <summary>
        /// Filter text held from Initialize until SetFilterText applies it once.
        /// </summary>
        private string mSavedFilterText;
        #endregion

        #region Binding Properties
        public override string SearchBarPlaceholderText => "Filter and search customers";
        #endregion

        #region Methods
        /// <summary>
        /// Stores the incoming filter without putting it into FilterText, so no filtering or search
        /// happens yet.
        /// </summary>
        public void Initialize(CustomerListPageModel model)
        {
            mSavedFilterText = model.FilterText;
            PageTitle = "Customers";
        }

        /// <summary>
        /// Shorter queries only get a too-short dialog and leave the list alone. Otherwise the list
        /// is cleared before the call, so a failed search leaves it empty.
        /// </summary>
        public override async Task Search()
        {
            if (FilterText.Length >= CoreConstants.AllowedSearchLength(SearchType.Customer))
            {
                ListItems.Clear();
                UserDialogs.ShowLoading("Searching customers...");
                var result =
                    await AccountsManager.SearchCustomers(string.Empty, FilterText, CustomerSearchType.Both);

                UserDialogs.HideLoading();
                // On an authorization failure the method returns here, skipping the results and
                // ClearFilterText, so the filter text stays.
                if (TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
                {
                    return;
                }

                // A successful call with zero customers gets the same dialog as a failure; the
                // error text is added only when the result carries a message.
                if (result.Success && result.Value != null && result.Value.Any())
                {
                    foreach (var customer in result.Value)
                    {
                        ListItems.Add(new CustomerViewModel(customer));
                    }
                }
                else
                {
                    DialogManager.Show(new DialogMessage()
                    {
                        Title = "Customer Search",
                        Message = string.IsNullOrEmpty(result.Message) ?
                               "No customers found" : $"No customers found due to error {result.Message}",
                        ButtonAcceptText = "OK"
                    });
                }

                // Runs after both results and the no-results dialog, so the list then shows every
                // fetched customer.
                ClearFilterText();
            }
            else
            {
                DialogManager.Show(DialogMessageBuilder.BuildSearchQueryTooShortMessage(SearchType.Customer));
            }
        }

        /// <summary>
        /// Applies the saved filter only once: it is emptied after use, so later calls do nothing,
        /// and a blank saved filter is never applied.
        /// </summary>
        public void SetFilterText()
        {
            if (!string.IsNullOrWhiteSpace(mSavedFilterText))
            {
                FilterText = mSavedFilterText;
                mSavedFilterText = string.Empty;
            }
        }
        #endregion

        #region Dependency Properties
        protected IAccountsManager AccountsManager => mAccountsManager.Value;
        #endregion

        #region Private Helpers
        /// <summary>
        /// Filters the already-loaded customers in memory, matching the trimmed filter text with
        /// the billing address type.
        /// </summary>
        protected override System.Collections.Generic.List<CustomerViewModel> GetFilteredListItems()
        {
            return ListItems.Where(customer =>
                    customer.Filter(FilterText.NullTrim(), AddressType.Billing)).ToList();
        }

        /// <summary>
        /// The action lock, keyed by this method's action URI, stops a fast second selection from
        /// running Back twice.
        /// </summary>
        protected override void ItemSelectedAction()
        {
            if (ActionLockCoordinator.CanActionExecute(this.BuildActionUri((nameof(ItemSelectedAction))), true))
            {
                Back(SelectedViewModel.Customer);
            }
        }
        #endregion
    }
}
