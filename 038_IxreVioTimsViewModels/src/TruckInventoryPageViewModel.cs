using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Inventory on the current truck; an item with tracking information opens its tracking list.
    /// </summary>
    public class TruckInventoryPageViewModel : BaseRefreshListPageViewModel<ITruckInventoryViewModel, TruckInventoryRefreshedMessage>
    {
        #region Properties

        public string GenericInformation => $"{CurrentTruck.Instance.TruckNumber} - {CurrentTruck.Instance.Description}";

        public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing, CurrentTruck.Instance.LastRefreshDates[RefreshType.RefreshInventory]);

        public override string SearchBarPlaceholderText => "Filter items";

        #endregion

        #region Functions

        public void Initialize()
        {
            PageTitle = $"Truck {CurrentTruck.Instance.TruckNumber} Inventory";

            ExecuteTapToRefresh = true;
            CheckRefreshingProperty = () => CurrentTruck.Instance.RefreshTypes[RefreshType.RefreshInventory];

            // A new message carries no Value, so the first fill comes from the current truck.
            _LoadRefreshedData(new TruckInventoryRefreshedMessage());
        }

        public override void LoadRefreshedData(TruckInventoryRefreshedMessage message)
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
                DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = message.Message, Title = "Truck Inventory Refresh Failure" });
            }

            RaiseRefreshProperties();
        }

        public override async Task RefreshData()
        {
            if (!CurrentTruck.Instance.RefreshTypes[RefreshType.RefreshInventory])
            {
                CurrentTruck.Instance.RefreshTypes[RefreshType.RefreshInventory] = true;
                await TrucksManager.RetrieveTruckInventory(CurrentTruck.Instance.TruckId).ConfigureAwait(false);
            }
        }

        private void _LoadRefreshedData(TruckInventoryRefreshedMessage refreshedMessage)
        {
            var inventory = refreshedMessage.Value ?? CurrentTruck.Instance.Inventory ?? new List<Inventory>();

            ListItems = inventory.Select(TruckInventoryViewModelFactory.CreateInventoryItemViewModel).ToList();

            FinalizeListItems();
        }

        #endregion

        #region Overrides

        protected override List<ITruckInventoryViewModel> GetFilteredListItems()
        {
            return ListItems.Where(item => CoreListViewFilterer.StandardItemFilterClause(item.Supplier, item.Part, item.Description, FilterText)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            // Only items with tracking entries have a detail list to open.
            if (!IsRefreshing && SelectedViewModel.HasTrackingInformation && ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                NavigateForward(DestinationMappings.TruckInventoryItemPage, SelectedViewModel);
            }

            SelectedViewModel.IsSelected = false;
            SelectedViewModel = null;
        }

        #endregion

        #region Dependencies

        private readonly LazyDependency<ITrucksManager> mTrucksManager = new LazyDependency<ITrucksManager>();
        protected ITrucksManager TrucksManager => mTrucksManager.Value;

        #endregion
    }
}
