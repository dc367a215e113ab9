/*
 * Backs the detail page for one transfer location, chosen beforehand and held in
 * CurrentTransferLocation, with CurrentCustomer holding its warehouse customer. One command opens
 * the open-transfers list, fetching its first page from the server only when the data
 * synchronization manager reports that an orders refresh is due; the other starts a new transfer
 * order for that customer and opens the order page. Initialize must run after the location is
 * selected, and Back clears the shared customer, location and order before leaving.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Pagination;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    public class TransferLocationDetailPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        #region Members

        private readonly LazyDependency<IDataSynchronizationManager> mDataSynchronizationManager = new LazyDependency<IDataSynchronizationManager>();
        private readonly LazyDependency<IOrdersManager> mOrdersManager = new LazyDependency<IOrdersManager>();
        private TimsRelayCommand mInitiateTransferCommand;
        private TimsRelayCommand mOpenTransfersCommand;

        #endregion Members

        #region Properties

        public TimsRelayCommand InitiateTransferCommand => mInitiateTransferCommand ?? (
            mInitiateTransferCommand = new TimsRelayCommand(() =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mInitiateTransferCommand.Name)))
                {
                    _InitiateTransfer();
                }
            }));

        public bool IsOrdersActivated { get; set; }

        protected IDataSynchronizationManager DataSynchronizationManager => mDataSynchronizationManager.Value;

        protected IOrdersManager OrdersManager => mOrdersManager.Value;

        public LocationViewModel LocationViewModel { get; set; }

        public TimsRelayCommand OpenTransfersCommand => mOpenTransfersCommand ?? (
            mOpenTransfersCommand = new TimsRelayCommand(async () =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mOpenTransfersCommand.Name)))
                {
                    await _GetOpenTransfers();
                }
            }));

        #endregion Properties

        #region Methods

        public void Initialize()
        {
            // The selection must already be in CurrentTransferLocation, as the locations list
            // stores it before navigating here.
            LocationViewModel = new LocationViewModel(CurrentTransferLocation.Instance);
            PageTitle = "Location Details";
            IsOrdersActivated = true;
        }

        protected override void Back(object data)
        {
            // Clearing the three shared instances before base navigation keeps the next page from
            // seeing this location's customer or order.
            CurrentCustomer.Instance = null;
            CurrentTransferLocation.Instance = null;
            CurrentOrder.Instance = null;
            base.Back(data);
        }

        private async Task _GetOpenTransfers()
        {
            if (DataSynchronizationManager.IsRefreshRequired(CurrentCustomer.Instance, RefreshType.RefreshTypeOrders))
            {
                // The orders refresh flag is recorded on the current customer before navigation,
                // and the first page request, with 0 as its second argument, is sent only on this
                // branch.
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrders] = true;

                // Navigation comes before the fetch, so the page opens without waiting for the
                // server; WarehouseCustomerId must hold a value, or .Value throws
                // InvalidOperationException.
                NavigateForward(DestinationMappings.OpenOrdersPage);

                // Fetch the first page of orders to trigger the initial server call. This only needs to be called once.
                await OrdersManager.RetrieveOpenTransfers(new OpenOrdersRequest(CurrentTransferLocation.Instance.WarehouseCustomerId.Value, 0, PaginatedPageSize.TiaOpenOrders))
                    .ConfigureAwait(continueOnCapturedContext: false);
            }
            else
            {
                NavigateForward(DestinationMappings.OpenOrdersPage);
            }
        }

        private void _InitiateTransfer()
        {
            // Nothing here persists the order; it is only filled and stored in CurrentOrder before
            // navigating to the order page.
            var transferOrder = new Order
            {
                Customer = CurrentCustomer.Instance
            };

            // Pre-populate the necessary data to initiate a new order to the warehouse (transfer order).
            OrdersManager.OrderHeaderFill(transferOrder, CurrentCustomer.Instance);

            // Save the order to the data model.
            CurrentOrder.Instance = transferOrder;

            // Create a new order page model configured to initiate a new order process.
            var pageModel = new OrderPageModel { IsEditMode = false };

            // Navigate to edit the new transfer order.
            NavigateForward(DestinationMappings.OrderPage, pageModel);
        }

        #endregion Methods
    }
}
