/*
 * Fills the shared truck detail list from the current truck's Orders and downloads orders through
 * the trucks manager on refresh. Each order is wrapped in a TruckOrderViewModel, whose comparison
 * sorts by handheld status. After finalization, the first row of each status run is marked so the
 * status heading can show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Orders on the current truck, grouped by handheld status; pull to refresh downloads them again.
    /// </summary>
    public class TruckOrdersPageViewModel : BaseTruckDetailListPageViewModel<TruckOrderViewModel, TruckOrder, TruckOrdersRefreshedMessage>
    {
        #region Constructors

        public TruckOrdersPageViewModel() : base(RefreshType.RefreshTypeOrders, "Orders")
        {
        }

        #endregion

        #region Properties

        public override string SearchBarPlaceholderText => "Filter orders";

        #endregion

        #region Overrides

        protected override List<TruckOrder> CurrentTruckItems => CurrentTruck.Instance.Orders;

        protected override TruckOrderViewModel CreateItemViewModel(TruckOrder item) => new TruckOrderViewModel(item);

        protected override Task RetrieveTruckItems(Guid truckId) => TrucksManager.RetrieveTruckOrders(truckId);

        protected override List<TruckOrderViewModel> GetFilteredListItems()
        {
            // An order stays when the filter text appears, ignoring case, in its formatted order
            // number, customer code or shipping name.
            return ListItems.Where(item => item.Order.FormattedOrderNumber.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                           || item.Order.CustomerCode.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                           || item.Order.ShippingName.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        /// <summary>
        /// Marks the first order of each status, after sorting, so its status heading shows.
        /// </summary>
        protected override void PostFinalizationProcessing()
        {
            // Starts as null so the first row always starts a group. Example: statuses A, A, B, A
            // give true, false, true, true. The headings therefore rely on the sort keeping each
            // status together.
            HandheldOrderStatus? previousStatus = null;
            foreach (var item in FinalizedListItems)
            {
                item.IsFirstInGrouping = item.Order.HandheldOrderStatus != previousStatus;
                previousStatus = item.Order.HandheldOrderStatus;
            }

            // Base post-processing runs after the grouping flags are set.
            base.PostFinalizationProcessing();
        }

        #endregion
    }
}
