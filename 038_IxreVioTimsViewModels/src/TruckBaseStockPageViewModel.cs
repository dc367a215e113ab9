/*
 * Plugs base stock into the shared truck detail list. The current truck's BaseStock list supplies
 * the rows, each wrapped in a TruckBaseStockItemViewModel. RetrieveTruckItems downloads them
 * through the trucks manager for a given truck id. The constructor passes the refresh type and the
 * "Base Stock" title to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Base stock of the current truck; pull to refresh downloads it again.
    /// </summary>
    public class TruckBaseStockPageViewModel : BaseTruckDetailListPageViewModel<TruckBaseStockItemViewModel, TruckBaseStockInventoryItem, TruckBaseStockRefreshedMessage>
    {
        #region Constructors

        public TruckBaseStockPageViewModel() : base(RefreshType.RefreshTypeTruckBaseStock, "Base Stock")
        {
        }

        #endregion

        #region Overrides

        protected override List<TruckBaseStockInventoryItem> CurrentTruckItems => CurrentTruck.Instance.BaseStock;

        protected override TruckBaseStockItemViewModel CreateItemViewModel(TruckBaseStockInventoryItem item) => new TruckBaseStockItemViewModel(item);

        protected override Task RetrieveTruckItems(Guid truckId) => TrucksManager.RetrieveTruckBaseStock(truckId);

        protected override List<TruckBaseStockItemViewModel> GetFilteredListItems()
        {
            // Filtering uses the shared supplier, part and description clause; the description is
            // joined from both description lines.
            return ListItems.Where(item => CoreListViewFilterer.StandardItemFilterClause(item.Item.Supplier, item.Item.Part, item.Description, FilterText)).ToList();
        }

        #endregion
    }
}
