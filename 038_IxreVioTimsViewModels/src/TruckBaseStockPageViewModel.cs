using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Base stock of the current truck; pull to refresh downloads it again.
    /// </summary>
    public class TruckBaseStockPageViewModel : BaseRefreshListPageViewModel<TruckBaseStockItemViewModel, TruckBaseStockRefreshedMessage>
    {
        #region Properties

        public string GenericInformation => $"{CurrentTruck.Instance.TruckNumber} - {CurrentTruck.Instance.Description}";

        public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing, CurrentTruck.Instance.LastRefreshDates[RefreshType.RefreshTypeTruckBaseStock]);

        public override string SearchBarPlaceholderText => "Filter items";

        #endregion

        #region Functions

        public void Initialize()
        {
            PageTitle = $"Truck {CurrentTruck.Instance.TruckNumber} Base Stock";

            ExecuteTapToRefresh = true;
            CheckRefreshingProperty = () => CurrentTruck.Instance.RefreshTypes[RefreshType.RefreshTypeTruckBaseStock];

            // A new message carries no Value, so the first fill comes from the current truck.
            _LoadRefreshedData(new TruckBaseStockRefreshedMessage());
        }

        public override void LoadRefreshedData(TruckBaseStockRefreshedMessage message)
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
                DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = message.Message, Title = "Truck Base Stock Refresh Failure" });
            }

            RaiseRefreshProperties();
        }

        public override async Task RefreshData()
        {
            if (!CurrentTruck.Instance.RefreshTypes[RefreshType.RefreshTypeTruckBaseStock])
            {
                CurrentTruck.Instance.RefreshTypes[RefreshType.RefreshTypeTruckBaseStock] = true;
                await TrucksManager.RetrieveTruckBaseStock(CurrentTruck.Instance.TruckId).ConfigureAwait(false);
            }
        }

        private void _LoadRefreshedData(TruckBaseStockRefreshedMessage refreshedMessage)
        {
            var baseStock = refreshedMessage.Value ?? CurrentTruck.Instance.BaseStock ?? new List<TruckBaseStockInventoryItem>();

            ListItems = baseStock.Select(item => new TruckBaseStockItemViewModel(item)).ToList();

            FinalizeListItems();
        }

        #endregion

        #region Overrides

        protected override List<TruckBaseStockItemViewModel> GetFilteredListItems()
        {
            return ListItems.Where(item => CoreListViewFilterer.StandardItemFilterClause(item.Item.Supplier, item.Item.Part, item.Description, FilterText)).ToList();
        }

        #endregion

        #region Dependencies

        private readonly LazyDependency<ITrucksManager> mTrucksManager = new LazyDependency<ITrucksManager>();
        protected ITrucksManager TrucksManager => mTrucksManager.Value;

        #endregion
    }
}
