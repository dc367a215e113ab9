/*
 * Searches the server's inventory and lists the results, hiding items whose type is not allowed
 * and items that match one passed in as sentItems. Initialize must run first, because it creates
 * the result list, the type filters and the ignore list that GetFilteredListItems reads. Search
 * checks connectivity and query length, then clears the list and awaits InventoryManager. It
 * builds view models sorted by supplier then part, and publishes them through FinalizeListItems.
 * Selecting a result replaces this page with the item page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.BusinesLogic;
using IxreVio.MobileCore.Interfaces.Connectivity;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
namespace IxreVio.Tims.ViewModels
{
    public class TruckLoadInventorySearchPageViewModel : BaseListPageHelperViewModel<IInventoryViewModel, ViewModelHelper>
    {
        #region Variables
        private readonly LazyDependency<IConnectivity> mConnectivity = new LazyDependency<IConnectivity>();
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();

        protected Func<Inventory, bool> mItemTypeFilter;
        protected Func<Inventory, bool>[] mItemTypeFilters;

        private List<IInventoryViewModel> mInventory;
        private List<Inventory> mItemsToIgnore;
        #endregion

        #region Properties
        protected IConnectivity Connectivity => mConnectivity.Value;
        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        public override string SearchBarPlaceholderText => "Filter and search inventory";
        #endregion

        /// <summary>
        /// A null sentItems becomes an empty list, so nothing is ignored and Any in
        /// GetFilteredListItems has a list to scan.
        /// </summary>
        public void Initialize(List<Inventory> sentItems)
        {
            mInventory = new List<IInventoryViewModel>();

            PageTitle = "Inventory Search";

            mItemTypeFilters = new Func<Inventory, bool>[]
            {
                item => item.ItemType == ItemType.Gas,
                item => item.ItemType == ItemType.Hardgood || item.ItemType == ItemType.Consignment,
                item => item.ItemType == ItemType.Rental,
            };

            // An item passes if any of the three filters accepts it, so Gas, Hardgood, Consignment
            // and Rental items show and every other type is hidden.
            mItemTypeFilter = item => mItemTypeFilters[0](item) ||
                                      mItemTypeFilters[1](item) ||
                                      mItemTypeFilters[2](item);

            mItemsToIgnore = sentItems ?? new List<Inventory>();

            FinalizeListItems();
        }

        public async override Task Search()
        {
            if (!Connectivity.IsConnected)
            {
                SendOkAlertMessage("Inventory Search", "Unable to connect to the network. Please connect to a wireless network and try again.");
                return;
            }

            // The minimum length comes from CoreConstants for inventory searches; a shorter query
            // shows a dialog and sends no request.
            if (FilterText.Length < CoreConstants.AllowedSearchLength(SearchType.Inventory))
            {
                DialogManager.Show(DialogMessageBuilder.BuildSearchQueryTooShortMessage(SearchType.Inventory));
                return;
            }

            UserDialogs.ShowLoading("Searching inventory...");
            // Old results are cleared and published as empty before the await, so they do not stay
            // visible while searching or after a failed search.
            mInventory = new List<IInventoryViewModel>();
            FinalizeListItems();

            var result = await InventoryManager.SearchInventory(new Inventory { SearchText = FilterText });

            // An authorization failure goes to HandleAuthorizationFailure with NavigateForward,
            // and the method returns before the list is published again.
            if (result.ErrorCode == ErrorCode.AuthorizationFailure)
            {
                HandleAuthorizationFailure(NavigateForward);
                return;
            }

            if (!result.Success)
            {
                UserDialogs.HideLoading();

                DialogManager.Show(new DialogMessage
                {
                    Title = "Inventory Search",
                    Message = result.Message,
                    ButtonAcceptText = "OK"
                });
            }
            else if (result.Value?.Any() == true)
            {
                // Results are ordered by Supplier, then Part, so supplier A part 2 comes before
                // supplier B part 1. Each view model shares this page's ListItemTappedCommand.
                // Prices are hidden for a warehouse transfer order, and a null
                // CurrentOrder.Instance counts as not a transfer.
                foreach (var item in result.Value.OrderBy(item => item.Supplier).ThenBy(item => item.Part))
                {
                    mInventory.Add(new InventoryViewModel(item, Models.StaticConfiguration.Order.CanViewCost)
                    {
                        ListItemTappedCommand = ListItemTappedCommand,
                        IsCustomerPriced = true,
                        HasBeenCustomerPriced = false,
                        CanViewPrice = !(CurrentOrder.Instance?.IsWarehouseTransfer ?? false)
                    });
                }
            }
            else
            {
                UserDialogs.HideLoading();

                DialogManager.Show(new DialogMessage
                {
                    Title = "Inventory Search",
                    Message = $"No inventory results found for the search query {FilterText}",
                    ButtonAcceptText = "OK"
                });
            }

            // The error and no-results branches also reach this line, so they publish the empty
            // list as well.
            FinalizeListItems();
            UserDialogs.HideLoading();
        }

        protected override void FinalizeListItems()
        {
            // ListItems is set to mInventory itself before the base class processes it.
            ListItems = mInventory;
            base.FinalizeListItems();
        }

        /// <summary>
        /// The chosen item opens in add mode in place of this search, so its save returns it to the
        /// load page.
        /// </summary>
        protected override void ItemSelectedAction()
        {
            // SelectedViewModel is dereferenced here, so it must be set when this action runs; its
            // Item goes through the factory before navigation.
            NavigateForwardRemoveFromStack(DestinationMappings.TruckLoadInventoryItemPage,
                new Tuple<ITruckInventoryViewModel, bool>(TruckInventoryViewModelFactory.CreateInventoryItemViewModel(SelectedViewModel.Item), true));
        }

        protected override List<IInventoryViewModel> GetFilteredListItems()
        {
            // Both sides go through DataFormatter.FormatSupplierPart before Matches. An item is
            // dropped when its formatted supplier and part match those of any ignored item,
            // whether or not they are the same object.
            return ListItems.Where(vm => mItemTypeFilter(vm.Item) &&
                                   !mItemsToIgnore.Any(ignoreItem => DataFormatter.FormatSupplierPart(vm.Item.Supplier, vm.Item.Part)
                                                                                   .Matches(DataFormatter.FormatSupplierPart(ignoreItem.Supplier, ignoreItem.Part)))).ToList();
        }
    }
}
