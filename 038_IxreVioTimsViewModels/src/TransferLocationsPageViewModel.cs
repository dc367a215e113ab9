/*
 * Lists every locally stored location that has a warehouse customer id as a transfer target,
 * filtered by the search text and sorted by formatted location code. Selecting one stores it in
 * CurrentTransferLocation, finds or creates a local warehouse customer for it in CurrentCustomer,
 * and opens the transfer location detail page, which reads both. When the customer had to be
 * created, the server copy is requested after navigation.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    public class TransferLocationsPageViewModel : BaseListPageHelperViewModel<LocationViewModel, ViewModelHelper>
    {
        #region Members

        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new LazyDependency<ICustomerDataAccess>();
        private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();

        #endregion Members

        #region Properties

        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        protected ICustomerDataAccess CustomerDataAccess => mCustomerDataAccess.Value;

        protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;

        public override string SearchBarPlaceholderText => "Filter transfer to locations";

        #endregion Properties

        #region Methods

        public void Initialize()
        {
            ShowBackIcon = false;
            ShowMenuIcon = true;
            PageTitle = "Transfer To Locations";

            // Locations without a warehouse customer id are left out, which lets
            // ItemSelectedAction call WarehouseCustomerId.Value on any listed item.
            List<Location> locations = LocationDataAccess.SelectAll().Where(loc => loc.WarehouseCustomerId.HasValue).ToList();
            foreach (Location location in locations)
            {
                ListItems.Add(new LocationViewModel(location));
            }
            FinalizeListItems();

            // Clearing the current transfer location on entry keeps an earlier selection from
            // carrying over into this page.
            CurrentTransferLocation.Instance = null;
        }

        protected override List<LocationViewModel> GetFilteredListItems()
        {
            // Each LocationViewModel decides its own match against the trimmed filter text.
            return ListItems.Where(location => location.Filter(FilterText.NullTrim())).ToList();
        }

        protected override async void ItemSelectedAction()
        {
            // Set before navigation because the detail page's Initialize builds its view model
            // from this instance.
            CurrentTransferLocation.Instance = SelectedViewModel.Location;

            Customer customerToTransferFrom = CustomerDataAccess.Select(SelectedViewModel.Location.WarehouseCustomerId.Value);
            var isNew = false;
            if (customerToTransferFrom == null)
            {
                // When no customer is stored for the warehouse id, a placeholder is built from the
                // location: code from the location code, first name from its description, class W.
                // Its refresh types are reset and it is saved locally before the server is asked
                // for the full record.
                customerToTransferFrom = new Customer
                {
                    CustomerId = SelectedViewModel.Location.WarehouseCustomerId.Value,
                    Location = SelectedViewModel.Location.LocationCode,
                    CustomerCode = CurrentTransferLocation.Instance.LocationCode,
                    FirstName = CurrentTransferLocation.Instance.Description,
                    CustomerClass = "W",
                    ElectronicCustomerForm = new CustomerForm(),
                    IsMyCustomer = false
                };
                customerToTransferFrom.ResetRefreshTypes();


                // Save the customer.
                CustomerDataAccess.Save(customerToTransferFrom);

                isNew = true;
            }

            CurrentCustomer.Instance = customerToTransferFrom;

            // Navigate to the Transfer Location Detail page.
            NavigateForward(DestinationMappings.TransferLocationDetailPage);


            // If the customer is newly created, we need to retrieve it from the server.
            if (isNew)
            {
                // Runs after navigation, so the detail page opens on the placeholder while the
                // warehouse customer is retrieved; customers found locally never trigger this
                // call.
                await AccountsManager.RetrieveWarehouseCustomer(SelectedViewModel.Location.WarehouseCustomerId.Value).ConfigureAwait(continueOnCapturedContext: false);
            }
        }

        protected override void SortFinalizedListItems()
        {
            // Ordering uses the formatted location codes with string.Compare's culture-sensitive
            // comparison, not the raw codes.
            FinalizedListItems.Sort((thisObj, objToCompareTo) => string.Compare(DataFormatter.FormatLocation(thisObj.LocationCode), DataFormatter.FormatLocation(objToCompareTo.LocationCode)));
        }

        #endregion Methods
    }
}
