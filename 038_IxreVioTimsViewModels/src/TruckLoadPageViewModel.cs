/*
 * Builds and maintains the list of inventory rows shown while loading a truck, reading and writing
 * the shared CurrentTruck.Instance state. Initialize sets the page title and a filter for the rows
 * that are kept. If the load type is already known, Initialize builds the list straight away;
 * otherwise OnUserInterfaceReadyForInteraction asks the user to choose New or Update and builds
 * the list after that choice. _LoadInventory merges the truck's inventory and its pending order
 * lines into ListItems, keyed by supplier and part, and Refresh later merges rows handed back from
 * other pages. Save sends the load request and returns to the previous page only when the save
 * succeeds.
 */
namespace IxreVio.Tims.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using IxreVio.MobileCore.Models.Enums;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.Tims.Models;

    public class TruckLoadPageViewModel : TruckLoadUnloadBasePageViewModel
    {
        public override bool IsTruckLoad =>
            true;

        /// <summary>
        /// Reading this property also resets PageTitle, so raising a change notification for
        /// LoadType refreshes the title as a side effect.
        /// </summary>
        public override string LoadType
        {
            get
            {
                this._SetPageTitle();
                return CurrentTruck.Instance.TruckLoadUnloadType.ToDescription();
            }
        }

        public void Initialize()
        {
            this._SetPageTitle();

            // Used only by the Refresh paths to drop non-order rows that have nothing to show: a
            // row with stock 0, on order 0 and loaded 0 is removed, while one with stock 0 and on
            // order 2 is kept.
            this.AdditionalItemsFilter = (item) =>
            {
                return
                    item.InventoryItem.QuantityStock != 0 ||
                    item.InventoryItem.QuantityOnOrder != 0 ||
                    item.InventoryItem.QuantityLoaded != 0;
            };

            // With an Unknown type the list stays empty until _PromptForLoadType records a choice
            // and builds it.
            if (CurrentTruck.Instance.TruckLoadUnloadType != TruckLoadUnloadType.Unknown)
            {
                this._LoadInventory();
            }
        }

        public override void OnUserInterfaceReadyForInteraction()
        {
            if (CurrentTruck.Instance.TruckLoadUnloadType == TruckLoadUnloadType.Unknown)
            {
                this._PromptForLoadType();
            }
        }

        public override void Refresh(object data)
        {
            // The base refresh runs first; a list of rows or a single row is then merged in, and
            // any other data type gets only the base handling.
            base.Refresh(data);

            switch (data)
            {
                case List<ITruckInventoryViewModel> items:
                    this._LoadInventoryViewModels(items);
                    break;

                case ITruckInventoryViewModel item:
                    this._LoadNewInventoryViewModel(item);
                    break;
            }
        }

        /// <summary>
        /// Returns true in every case; only the navigation back depends on loadSaved.Success, and
        /// the loading indicator is hidden before navigating.
        /// </summary>
        public override async Task<bool> Save()
        {
            var navigateBack = false;
            this.UserDialogs.ShowLoading("Saving truck load...");
            var loadSaved = await this.TrucksManager.LoadTruck(this.BuildTruckLoadRequest());

            if (loadSaved.Success)
            {
                navigateBack = true;
            }

            this.UserDialogs.HideLoading();

            if (navigateBack)
            {
                this.Back();
            }

            return true;
        }

        private void _LoadInventory()
        {
            this.ListItems.Clear();

            var truck = CurrentTruck.Instance;
            var inventoryItems = truck.Inventory;

            // A New load zeroes the quantities on the shared truck inventory items themselves, so
            // existing loaded counts are lost; this is what the "Load Exists" confirmation warns
            // about.
            if (truck.TruckLoadUnloadType == TruckLoadUnloadType.New)
            {
                foreach (var singleItem in inventoryItems)
                {
                    singleItem.QuantityDelivered = 0;
                    singleItem.QuantityLoaded = 0;
                    singleItem.QuantityReturned = 0;
                    singleItem.QuantityUnloaded = 0;
                    singleItem.QuantityOnTruck = 0;
                }
            }

            // Loaded starts from the on-truck count: 0 after a New reset, or the existing on-truck
            // figure for an Update.
            foreach (var invItem in inventoryItems)
            {
                invItem.QuantityLoaded = invItem.QuantityOnTruck;

            }

            // Entries that share a supplier and part collapse into one row: two entries of the
            // same part loaded 3 and 2 give a single row loaded 5, with both entries' tracking
            // information merged.
            foreach (var singleItem in inventoryItems.Where(singleItem => this.mItemTypeFilter(singleItem)))
            {
                var matchingInventoryItem = this.TryGetExistingViewModel(
                    singleItem.Supplier,
                    singleItem.Part);

                if (matchingInventoryItem != null)
                {
                    matchingInventoryItem.InventoryItem.QuantityLoaded += singleItem.QuantityLoaded;
                    matchingInventoryItem.InventoryItem.MergeInventoryItemTrackingInformation(singleItem);
                }
                else
                {
                    var newItem = TruckInventoryViewModelFactory.CreateInventoryItemViewModel(singleItem);
                    this.ListItems.Add(newItem);
                }
            }

            // Relies on the enum ordering: any status at or below InTransit counts as pending, and
            // orders without lines are skipped.
            var pendingOrders = truck.Orders.Where(singleOrder => singleOrder.HandheldOrderStatus <= HandheldOrderStatus.InTransit && singleOrder.TruckOrderLines.HasData());

            foreach (var singleOrder in pendingOrders)
            {
                // Fee lines never become rows; each remaining line is translated to an inventory
                // item once for the filter and again, below, to create a row.
                foreach (var line in singleOrder.TruckOrderLines.Where(line => !line.IsFeeItem && this.mItemTypeFilter(ModelTranslator.TranslateTruckOrderLineToInventoryItem(line))))
                {
                    var matchingViewModel = this.TryGetExistingViewModel(line.Supplier, line.Part);

                    if (matchingViewModel != null)
                    {
                        // Quantities from several order lines for the same part add up: lines of 4
                        // and 6 give on order 10.
                        matchingViewModel.InventoryItem.QuantityOnOrder += line.Quantity;
                        continue;
                    }

                    var viewModel = TruckInventoryViewModelFactory.CreateInventoryItemViewModel(ModelTranslator.TranslateTruckOrderLineToInventoryItem(line));
                    viewModel.InventoryItem.QuantityOnOrder += line.Quantity;
                    this.ListItems.Add(viewModel);
                }
            }

            // Every list build in this class ends with this base step.
            this.FinalizeListItems();
        }

        /// <summary>
        /// Incoming rows take stock and on-order figures from the existing rows they replace,
        /// because those figures come from the truck and its orders rather than from the page that
        /// edited the rows. Example: existing row A has stock 5 and on order 2, and incoming A is
        /// loaded 4; incoming A ends with stock 5, on order 2, loaded 4, and replaces the old row.
        /// </summary>
        private void _LoadInventoryViewModels(List<ITruckInventoryViewModel> viewModels)
        {
            foreach (var singleViewModel in viewModels)
            {
                var matchingItem = this.TryGetExistingViewModel(
                    singleViewModel.Supplier,
                    singleViewModel.Part);

                if (matchingItem != null)
                {
                    singleViewModel.InventoryItem.QuantityStock = matchingItem.InventoryItem.QuantityStock;
                    singleViewModel.InventoryItem.QuantityOnOrder = matchingItem.InventoryItem.QuantityOnOrder;
                }
            }

            // Order rows stay even when an incoming row has the same supplier and part.
            this.ListItems.RemoveAll(tempViewModel =>
            {
                return !tempViewModel.IsOrder &&
                    viewModels.Any(viewModel => viewModel.SupplierPart.Matches(tempViewModel.SupplierPart));
            });

            // Non-order rows that were not replaced lose their delivered, loaded, returned and
            // unloaded counts, but keep their on-truck count; if they then fail the filter below,
            // they disappear.
            foreach (var tempViewModel in this.ListItems.Where(tempViewModel => !tempViewModel.IsOrder))
            {
                tempViewModel.InventoryItem.QuantityDelivered = 0;
                tempViewModel.InventoryItem.QuantityLoaded = 0;
                tempViewModel.InventoryItem.QuantityReturned = 0;
                tempViewModel.InventoryItem.QuantityUnloaded = 0;
            }

            this.ListItems.AddRange(viewModels);
            this.ListItems.RemoveAll(tempViewModel => !tempViewModel.IsOrder && !this.AdditionalItemsFilter(tempViewModel));

            this.FinalizeListItems();
        }

        /// <summary>
        /// Replaces only the one matching row after it has passed its stock and on-order figures to
        /// the incoming row; unlike the list path, the other rows keep their quantities.
        /// </summary>
        private void _LoadNewInventoryViewModel(ITruckInventoryViewModel viewModel)
        {
            var matchingItem = this.TryGetExistingViewModel(viewModel.Supplier, viewModel.Part);

            if (matchingItem != null)
            {
                viewModel.InventoryItem.QuantityStock = matchingItem.InventoryItem.QuantityStock;
                viewModel.InventoryItem.QuantityOnOrder = matchingItem.InventoryItem.QuantityOnOrder;
                this.ListItems.Remove(matchingItem);
            }

            this.ListItems.Add(viewModel);
            this.ListItems.RemoveAll(tempViewModel => !tempViewModel.IsOrder && !this.AdditionalItemsFilter(tempViewModel));

            this.FinalizeListItems();
        }

        /// <summary>
        /// Choosing New while any item already has an on-truck quantity above zero asks for
        /// confirmation first; declining reopens this action sheet, and cancelling the action sheet
        /// navigates back. continueAction builds the list and then updates the displayed load type
        /// and title.
        /// </summary>
        private void _PromptForLoadType()
        {
            Action continueAction = () =>
            {
                this._LoadInventory();
                this.RaisePropertyChanged(() => this.LoadType);
                this._SetPageTitle();
            };

            var actionSheet = new MobileCore.Models.DialogActionSheet
            {
                Title = "Load Type",
                Prompts = new List<string>
                {
                    TruckLoadUnloadType.New.ToDescription(),
                    TruckLoadUnloadType.Update.ToDescription()
                },
                SelectedActionString = selected =>
                {
                    // Any selection other than the New description is treated as Update.
                    if (selected.Matches(TruckLoadUnloadType.New.ToDescription()))
                    {
                        var inventoryItems = CurrentTruck.Instance.Inventory;

                        if (inventoryItems.HasData() && inventoryItems.Any(item => item.QuantityOnTruck > 0))
                        {
                            this.DialogManager.Show(new MobileCore.Models.DialogQuestion
                            {
                                IsYesNoAlert = true,
                                AcceptAction = () =>
                                {
                                    CurrentTruck.Instance.TruckLoadUnloadType = TruckLoadUnloadType.New;
                                    continueAction();
                                },
                                DeclineAction = this._PromptForLoadType,
                                Message = "Load information already exists for the truck/ship date. Are you sure you want to do a new load and lose all existing loaded information?",
                                Title = "Load Exists"
                            });

                            return;
                        }

                        CurrentTruck.Instance.TruckLoadUnloadType = TruckLoadUnloadType.New;
                        continueAction();

                        return;
                    }

                    CurrentTruck.Instance.TruckLoadUnloadType = TruckLoadUnloadType.Update;
                    continueAction();
                },
                CancelledAction = () =>
                {
                    this.Back();
                }
            };

            this.DialogManager.Show(actionSheet);
        }

        /// <summary>
        /// Produces "Truck Load", or "Truck Load - " followed by the type description once a type
        /// is set.
        /// </summary>
        private void _SetPageTitle()
        {
            var pageTitle = "Truck Load";

            if (CurrentTruck.Instance.TruckLoadUnloadType != TruckLoadUnloadType.Unknown)
            {
                pageTitle += $" - {CurrentTruck.Instance.TruckLoadUnloadType.ToDescription()}";
            }

            this.PageTitle = pageTitle;
        }
    }
}
