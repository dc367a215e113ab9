using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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
    /// Orders on the current truck, grouped by handheld status; pull to refresh downloads them again.
    /// </summary>
    public class TruckOrdersPageViewModel : BaseRefreshListPageViewModel<TruckOrderViewModel, TruckOrdersRefreshedMessage>
    {
        #region Properties

        public string GenericInformation => $"{CurrentTruck.Instance.TruckNumber} - {CurrentTruck.Instance.Description}";

        public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing, CurrentTruck.Instance.LastRefreshDates[RefreshType.RefreshTypeOrders]);

        public override string SearchBarPlaceholderText => "Filter orders";

        #endregion

        #region Functions

        public void Initialize()
        {
            PageTitle = $"Truck {CurrentTruck.Instance.TruckNumber} Orders";

            ExecuteTapToRefresh = true;
            // The truck detail page sets this flag while the download it started is running.
            CheckRefreshingProperty = () => CurrentTruck.Instance.RefreshTypes[RefreshType.RefreshTypeOrders];

            // A new message carries no Value, so the first fill comes from the current truck.
            _LoadRefreshedData(new TruckOrdersRefreshedMessage());
        }

        public override void LoadRefreshedData(TruckOrdersRefreshedMessage message)
        {
            if (message.IsAuthorizationFailure)
            {
                HandleAuthorizationFailure(NavigateForward);
                return;
            }

            if (message.IsSuccess)
            {
                _LoadRefreshedData(message);
            }
            else
            {
                DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = message.Message, Title = "Truck Orders Refresh Failure" });
            }

            RaiseRefreshProperties();
        }

        public override async Task RefreshData()
        {
            // The shared flag keeps a second download from starting while one is running; the
            // manager clears it.
            if (!CurrentTruck.Instance.RefreshTypes[RefreshType.RefreshTypeOrders])
            {
                CurrentTruck.Instance.RefreshTypes[RefreshType.RefreshTypeOrders] = true;
                await TrucksManager.RetrieveTruckOrders(CurrentTruck.Instance.TruckId).ConfigureAwait(false);
            }
        }

        private void _LoadRefreshedData(TruckOrdersRefreshedMessage refreshedMessage)
        {
            var orders = refreshedMessage.Value ?? CurrentTruck.Instance.Orders ?? new List<TruckOrder>();

            ListItems = orders.Select(order => new TruckOrderViewModel(order)).ToList();

            FinalizeListItems();
        }

        #endregion

        #region Overrides

        protected override List<TruckOrderViewModel> GetFilteredListItems()
        {
            return ListItems.Where(item => item.Order.FormattedOrderNumber.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                           || item.Order.CustomerCode.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                           || item.Order.ShippingName.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        /// <summary>
        /// Marks the first order of each status, after sorting, so its status heading shows.
        /// </summary>
        protected override void PostFinalizationProcessing()
        {
            HandheldOrderStatus? previousStatus = null;
            foreach (var item in FinalizedListItems)
            {
                item.IsFirstInGrouping = item.Order.HandheldOrderStatus != previousStatus;
                previousStatus = item.Order.HandheldOrderStatus;
            }

            base.PostFinalizationProcessing();
        }

        #endregion

        #region Dependencies

        private readonly LazyDependency<ITrucksManager> mTrucksManager = new LazyDependency<ITrucksManager>();
        protected ITrucksManager TrucksManager => mTrucksManager.Value;

        #endregion
    }
}
