/*
 * Lists every contact of the customers and prospects returned by SelectMyCustomers and
 * SelectMyProspects, grouped by company, and opens the account or the contact details when a row
 * is tapped. _LoadContacts rebuilds the list from the local store only once customers are loaded
 * and only when the stored customer refresh time differs from mSavedCustomerRefreshTime.
 * Initialize, page appearance, a forced refresh and refresh messages all go through it.
 * RefreshData downloads customers, and PostFinalizationProcessing marks the first row of each
 * company for group headers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using System;

namespace IxreVio.Tims.ViewModels
{
    public class MyContactsPageViewModel : BaseRefreshListPageHelperViewModel<ICustomerContactViewModel,
        CustomersRefreshedMessage, ViewModelHelper>
    {
        public void Initialize()
        {
            PageTitle = "My Contacts";

            // The page counts as refreshing until local settings report that customers are loaded.
            CheckRefreshingProperty = () => !ViewModelHelper.LocalSettings.AreCustomersLoaded;

            _LoadContacts();
        }

        public override string RefreshText
        {
            get
            {
                return DataFormatter.FormatRefreshText(IsRefreshing,
                    ViewModelHelper.LocalSettings.LastCustomerRefreshTime);
            }
        }

        public override string SearchBarPlaceholderText { get { return "Filter contacts"; } }

        public override void LoadRefreshedData(CustomersRefreshedMessage message)
        {
            if (message.IsAuthorizationFailure)
            {
                HandleAuthorizationFailure(NavigateForward);
            }
            else if (message.IsSuccess)
            {
                _LoadContacts();
            }
            else
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = "Refresh Failure",
                    Message = "Failure refreshing contacts: " + message.Message,
                    ButtonAcceptText = "OK"
                });
            }
        }

        public override void OnPageAppearing()
        {
            base.OnPageAppearing();

            // Cheap when nothing has changed, because _LoadContacts skips the rebuild unless the
            // refresh time differs.
            _LoadContacts();
        }

        public override void Refresh(object data)
        {
            base.Refresh(data);

            // Only ForceRefreshData resets the saved time; any other data returns after the base
            // refresh.
            if (!(data is ForceRefreshData))
            {
                return;
            }

            // Resetting to default(DateTime) makes the time check in _LoadContacts fail to match,
            // which forces a rebuild, unless LastCustomerRefreshTime is itself default.
            mSavedCustomerRefreshTime = default(DateTime);

            _LoadContacts();
        }

        public override async Task RefreshData()
        {
            // With ConfigureAwait(false), the rest of this method may run off the captured
            // context, and it does not touch the list.
            await AccountsManager.DownloadCustomersForApplicationSalespersons()
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            Messenger.Register<CustomersRefreshedMessage>(this, message =>
            {
                if (message.IsSuccess)
                {
                    // The rebuild is posted to the main thread because the message may be
                    // delivered off it and the list feeds the UI.
                    ThreadCoordinator.BeginInvokeOnMainThread(_LoadContacts);
                }
                else
                {
                    DialogManager.Show(new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = message.Message,
                        Title = "Customer Refresh Failure"
                    });
                }
            });
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            // Pairs with the registration in RegisterMessages.
            Messenger.Unregister<CustomersRefreshedMessage>(this);
        }

        private void _LoadContacts()
        {
            // Example: with a saved time of T1 and a settings time of T1, the rebuild is skipped.
            // Once the settings hold T2, the list is rebuilt and T2 is saved.
            if (ViewModelHelper.LocalSettings.AreCustomersLoaded &&
                mSavedCustomerRefreshTime != ViewModelHelper.LocalSettings.LastCustomerRefreshTime)
            {
                ListItems.Clear();

                var customers = CustomerDataAccess.SelectMyCustomers();
                // Prospects are appended after customers. A customer without contacts adds no
                // rows, and each contact becomes its own row that shares the page's tap command.
                customers.AddRange(CustomerDataAccess.SelectMyProspects());

                foreach (var cust in customers.Where(cust => cust.Contacts != null && cust.Contacts.Any()))
                {
                    foreach (var cont in cust.Contacts)
                    {
                        ListItems.Add(new CustomerContactViewModel(cont, cust)
                        {
                            ListItemTappedCommand = ListItemTappedCommand
                        });
                    }
                }

                ClearFilterText();

                mSavedCustomerRefreshTime = ViewModelHelper.LocalSettings.LastCustomerRefreshTime;
            }
        }

        protected ICustomerDataAccess CustomerDataAccess { get { return mCustomerDataAccess.Value; } }

        protected IAccountsManager AccountsManager { get { return mAccountsManager.Value; } }

        protected ISalespersonDataAccess SalespersonDataAccess { get { return mSalespersonDataAccess.Value; } }

        protected override List<ICustomerContactViewModel> GetFilteredListItems()
        {
            // The filter text is trimmed with NullTrim before each row's Filter tests it.
            return ListItems.Where(contact => contact.Filter(FilterText.NullTrim())).ToList();
        }

        protected override void ItemSelectedAction()
        {
            if (IsRefreshing ||
                !ActionLockCoordinator.CanActionExecute(BuildActionUri(), false))
            {
                return;
            }

            // The customer row navigates to the account, or to an error page for prospects since
            // they cannot order; other rows open the contact's details (edit, delete).
            if (SelectedViewModel.IsCustomer)
            {
                var customer = CustomerDataAccess.Select(SelectedViewModel.Contact.CustomerId);

                AccountsManager.HandleCustomerForNavigation(customer);

                NavigateForward(SelectedViewModel.IsProspect
                    ? DestinationMappings.ProspectDetailPage
                    : DestinationMappings.CustomerDetailPage, false);
            }
            else
            {
                NavigateForward(DestinationMappings.ContactDetailsPage, SelectedViewModel.Contact);
            }

            // Selection is cleared after navigating, in both branches.
            SelectedViewModel.IsSelected = false;
            SelectedViewModel = null;
        }

        protected override void PostFinalizationProcessing()
        {
            // Rows come in finalized order, and each run of equal company names, ignoring case,
            // gets one header. Example: the names A, a, B give true, false, true. Because
            // lastCompany starts empty and an empty name keeps it empty, every row with an empty
            // CustomerName is marked first.
            var lastCompany = string.Empty;
            foreach (var customerContact in FinalizedListItems)
            {
                // Every flag is reset first, so rows kept from an earlier pass lose a stale header
                // mark.
                customerContact.IsFirstInGrouping = false;

                if (string.IsNullOrEmpty(lastCompany)
                    || !string.Equals(lastCompany, customerContact.CustomerName,
                        StringComparison.CurrentCultureIgnoreCase))
                {
                    lastCompany = customerContact.CustomerName;
                    customerContact.IsFirstInGrouping = true;
                }
            }

            base.PostFinalizationProcessing();
        }

        private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess =
            new LazyDependency<ICustomerDataAccess>();

        private readonly LazyDependency<IAccountsManager> mAccountsManager =
            new LazyDependency<IAccountsManager>();

        private readonly LazyDependency<ISalespersonDataAccess> mSalespersonDataAccess =
            new LazyDependency<ISalespersonDataAccess>();

        /// <summary>
        /// The LastCustomerRefreshTime the list was last built for; starts at default(DateTime).
        /// </summary>
        private DateTime mSavedCustomerRefreshTime;
    }
}
