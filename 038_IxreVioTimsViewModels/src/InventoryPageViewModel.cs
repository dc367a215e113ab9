/*
 * Backs the inventory list page. It fills the list from the manager's cached inventory on
 * Initialize, replaces it from navigation data in Refresh, and replaces it again with server
 * results in Search. Tapping an item takes an action lock, fetches that item's locations, then
 * opens the detail page. The selected item's lock is released only from the accept action of the
 * failure dialog in _GetItemLocations. ListItems, FilterText and SelectedViewModel are shared by
 * all these paths.
 */
namespace IxreVio.Tims.ViewModels
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using IxreVio.MobileCore.Core;
    using IxreVio.MobileCore.IocService;
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Enums;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.Tims.Managers.Contracts;
    using IxreVio.Tims.Models;
    using Acr.UserDialogs;
    using GalaSoft.MvvmLight.Command;
    using System;
    using System.Linq;
    using IxreVio.MobileCore.Models.Extensions;

    public class InventoryPageViewModel : BaseListPageHelperViewModel<IInventoryViewModel, ViewModelHelper>
    {
        /// <summary>
        /// The manager is resolved lazily, on the first read of the InventoryManager property.
        /// </summary>
        readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();

        private TimsRelayCommand mInventoryScanCommand;
        public TimsRelayCommand InventoryScanCommand
        {
            get
            {
                // The command is built once and cached. The lambda reads
                // mInventoryScanCommand.Name only when it runs, and by then the field has been
                // assigned.
                return this.mInventoryScanCommand ?? (this.mInventoryScanCommand =
                           new TimsRelayCommand(
                               () =>
                               {
                                   // If the coordinator refuses the action, the command returns
                                   // without navigating.
                                   if (!ActionLockCoordinator.CanActionExecute(
                                       BuildActionUri(this.mInventoryScanCommand.Name),
                                       true))
                                   {
                                       return;
                                   }

                                   NavigateForward(DestinationMappings.InventoryScanningPage);
                               }));
            }
        }

        /// <summary>
        /// Items are customer priced whenever a current customer instance exists.
        /// </summary>
        public bool IsCustomerPriced => CurrentCustomer.Instance != null;

        private TimsRelayCommand mItemLocationsCommand;
        public TimsRelayCommand ItemLocationsCommand
        {
            get
            {
                // The cached command runs the location lookup asynchronously when it executes.
                return mItemLocationsCommand ?? (mItemLocationsCommand =
                           new TimsRelayCommand(async () => await _GetItemLocations()));
            }
        }

        public override string SearchBarPlaceholderText => "Filter and search inventory";

        private bool mAllowBackNavigation;

        /// <summary>
        /// The field defaults to false, so back navigation stays disabled until Initialize passes
        /// true.
        /// </summary>
        public override bool CanBackCommandExecute()
        {
            return mAllowBackNavigation;
        }

        /// <summary>
        /// Search rejects a trimmed filter shorter than this. For example, " a " trims to "a"
        /// (length 1) and is refused.
        /// </summary>
        protected const int MinimumSearchLength = 2;

        public virtual void Initialize(bool allowBackNavigation)
        {
            PageTitle = "Inventory";

            mAllowBackNavigation = allowBackNavigation;

            // The menu icon shows exactly when back navigation is off, so the page offers one of
            // the two.
            ShowMenuIcon = !mAllowBackNavigation;

            // Cached items keep the cache's order, unsorted. They are forced to customer priced
            // and not yet priced, unlike the items built in Refresh and Search.
            foreach (Inventory inv in InventoryManager.GetCachedInventory())
            {
                ListItems.Add(new InventoryViewModel(inv, StaticConfiguration.Order.CanViewCost)
                {
                    ListItemTappedCommand = ListItemTappedCommand,
                    IsCustomerPriced = true,
                    HasBeenCustomerPriced = false
                });
            }

            FinalizeListItems();
        }

        public override void Refresh(object data)
        {
            base.Refresh(data);

            // Only a non-empty List<Inventory> replaces the items, sorted by Supplier and then
            // Part. Null, an empty list or any other type leaves the current list alone.
            if (data is List<Inventory> inventoryList && inventoryList.Any())
            {
                ListItems.Clear();

                foreach (Inventory inventory in inventoryList.OrderBy(item => item.Supplier).ThenBy(item => item.Part))
                {
                    ListItems.Add(new InventoryViewModel(inventory, StaticConfiguration.Order.CanViewCost)
                    {
                        ListItemTappedCommand = ListItemTappedCommand,
                        IsCustomerPriced = IsCustomerPriced
                    });
                }

                ClearFilterText();

                // IsCustomerPriced is derived from CurrentCustomer, so bindings are told to
                // re-read it after the list rebuild.
                RaisePropertyChanged(() => IsCustomerPriced);
            }
        }

        protected IInventoryManager InventoryManager => mInventoryManager.Value;


        public override async Task Search()
        {
            if (FilterText.NullTrim().Length >= MinimumSearchLength)
            {
                UserDialogs.ShowLoading("Searching inventory...");

                // Old results are cleared and the list is finalized before the await, so the page
                // shows an empty list while the server search runs.
                ListItems.Clear();

                FinalizeListItems();

                Result<List<Inventory>> result =
                    await InventoryManager.SearchInventory(new Inventory { SearchText = FilterText });

                // When the authorization failure is handled, the result, the filter and the
                // loading dialog are all left untouched here.
                if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
                {
                    if (result.Success)
                    {
                        foreach (Inventory inventory in result.Value.OrderBy(item => item.Supplier).ThenBy(item => item.Part))
                        {
                            ListItems.Add(new InventoryViewModel(inventory, StaticConfiguration.Order.CanViewCost)
                            {
                                ListItemTappedCommand = ListItemTappedCommand,
                                IsCustomerPriced = IsCustomerPriced
                            });
                        }
                    }
                    else
                    {
                        // The loading overlay is hidden before the error dialog appears, so it
                        // does not cover the dialog.
                        UserDialogs.HideLoading();
                        DialogManager.Show(new DialogMessage { Title = "Inventory Search Failed", Message = result.Message, ButtonAcceptText = "OK" });
                    }

                    // The filter is cleared so the search text is not applied again locally to the
                    // new server results.
                    ClearFilterText();

                    UserDialogs.HideLoading();
                }
            }
            else
            {
                // This message matches MinimumSearchLength, which is 2.
                DialogManager.Show(new DialogMessage
                {
                    Title = "Inventory Search Failed",
                    Message = "Search query must be 2 or more characters",
                    ButtonAcceptText = "OK"
                });
            }
        }

        protected override List<IInventoryViewModel> GetFilteredListItems()
        {
            // This filter works only locally, over the items already loaded.
            return ListItems.Where(ListViewFilterer.StandardItemFilterClause(FilterText)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            // The lock URI uses the same name that the failure dialog unlocks. Execute starts the
            // async lookup without awaiting it, so the item is deselected before the locations
            // arrive.
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction)), true))
            {
                ItemLocationsCommand.Execute(null);

                SelectedViewModel.IsSelected = false;
            }
        }

        private async Task _GetItemLocations()
        {
            UserDialogs.ShowLoading("Retrieving locations...");

            // The request holds one location entry, keyed by the selected item's Identity.
            Result<List<InventoryLocation>> result =
                await InventoryManager.RetrieveInventoryLocations(new List<InventoryLocation>
                {
                    new InventoryLocation { InventoryId = SelectedViewModel.Identity }
                });

            UserDialogs.HideLoading();

            if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
            {
                if (!result.Success)
                {
                    DialogManager.Show(new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Title = "Inventory Locations Failed",
                        Message = $"Locations failed with error: {result.Message}.",
                        AcceptAction = () =>
                        {
                            ActionLockCoordinator.UnlockAction(BuildActionUri(nameof(ItemSelectedAction)));
                        }
                    });
                }
                else
                {
                    // A null value becomes an empty list, so the detail page always receives
                    // non-null Locations.
                    SelectedViewModel.Item.Locations = result.Value ?? new List<InventoryLocation>();

                    NavigateForward(DestinationMappings.InventoryDetailPage, new InventoryDetailPageModel { InventoryItem = SelectedViewModel.Item });
                }
            }
        }
    }
}
