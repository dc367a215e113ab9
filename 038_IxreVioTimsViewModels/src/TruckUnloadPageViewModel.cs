/*
 * Builds the truck unload screen's item list by merging the current truck's inventory with lines
 * from delivered orders, then accepts replacement or added items and submits the unload.
 * Initialize clears and rebuilds ListItems from CurrentTruck.Instance, keying rows by supplier and
 * part through TryGetExistingViewModel so that each pair appears once and its quantities
 * accumulate. Refresh takes data handed back from other pages: a list replaces matching non-order
 * rows, and a single view model replaces one row. In both cases the existing row's counts are
 * copied onto the incoming item first. Every list change ends with FinalizeListItems, and Save
 * sends BuildTruckLoadRequest to the trucks manager.
 */
namespace IxreVio.Tims.ViewModels
{
    #region Using Directives

    using Acr.UserDialogs;
    using IxreVio.MobileCore.Core;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.Tims.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using IxreVio.MobileCore.Models.Enums;
    #endregion
    public class TruckUnloadPageViewModel : TruckLoadUnloadBasePageViewModel
    {

        #region Public Properties

        /// <summary>
        /// Fixed at false for this page, so any inherited logic that branches on IsTruckLoad takes
        /// its unload path.
        /// </summary>
        public override bool IsTruckLoad
        {
            get { return false; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the title and rebuilds the list from scratch, so rows already present are discarded
        /// rather than added to.
        /// </summary>
        public void Initialize()
        {
            PageTitle = "Truck Unload";

            _LoadInventory();
        }

        /// <summary>
        /// The base refresh runs first. The data is then tried as a list before a single item, so a
        /// list of view models is never handled as one item. Any other type, including null,
        /// changes nothing beyond the base call.
        /// </summary>
        public override void Refresh(object data)
        {
            base.Refresh(data);

            // handle data from barcode
            var viewModels = data as List<ITruckInventoryViewModel>;
            if (viewModels != null)
            {
                _LoadTruckInventoryItems(viewModels);
            }
            else
            {
                // handle new inventory item from scan or add from item lookup
                var newViewModel = data as ITruckInventoryViewModel;
                if (newViewModel != null)
                {
                    _LoadNewInventoryViewModel(newViewModel);
                }
            }
        }

        /// <summary>
        /// Shows a loading dialog around the UnloadTruck call and calls Back only when the result
        /// reports success, so on failure the page stays open. The returned value is true in both
        /// cases.
        /// </summary>
        public override async Task<bool> Save()
        {
            var navigateBack = false;

            UserDialogs.ShowLoading("Saving truck unload...");
            var request = BuildTruckLoadRequest();
            var result = await TrucksManager.UnloadTruck(request);
            UserDialogs.HideLoading();

            if (result.Success)
            {
                navigateBack = true;
            }

            UserDialogs.HideLoading();

            if (navigateBack)
            {
                Back();
            }

            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// For gas lines, serial-number entries take priority when present, and the result is the
        /// count of those marked Ship. Without serials, Quantity is used unless PrintShipReturns is
        /// set, in which case CylindersShipped is used. Non-gas lines always use Quantity. Example:
        /// a gas line with three serials, two marked Ship and one marked Return, yields 2 whatever
        /// its Quantity is.
        /// </summary>
        private int _DeriveDeliveredQuantity(TruckOrderLine line)
        {
            int qtyToUpdate = 0;
            if (line.ItemType == ItemType.Gas)
            {
                qtyToUpdate = line.GasSerialNumbers.HasData() ? line.GasSerialNumbers.Count(info => info.ShipOrReturnItem == ShipOrReturn.Ship) : !line.PrintShipReturns ? Convert.ToInt32(line.Quantity) : Convert.ToInt32(line.CylindersShipped);
            }
            else
            {
                qtyToUpdate = Convert.ToInt32(line.Quantity);
            }

            return qtyToUpdate;
        }

        /// <summary>
        /// Follows the same rule as the delivered count. For gas lines it counts the serials marked
        /// Return; with no serials it gives 0 unless PrintShipReturns is set, and then it gives
        /// CylindersReturned. Non-gas lines always give 0. The three-serial example yields 1 here.
        /// </summary>
        private int _DeriveReturnedQuantity(TruckOrderLine line)
        {
            int qtyToUpdate = 0;
            if (line.ItemType == ItemType.Gas)
            {
                qtyToUpdate = line.GasSerialNumbers.HasData() ? line.GasSerialNumbers.Count(info => info.ShipOrReturnItem == ShipOrReturn.Return) : !line.PrintShipReturns ? 0 : Convert.ToInt32(line.CylindersReturned);
            }
            else
            {
                qtyToUpdate = 0;
            }

            return qtyToUpdate;
        }

        /// <summary>
        /// Makes two passes over CurrentTruck.Instance, inventory first and then orders. Both
        /// passes use mItemTypeFilter and merge rows by supplier and part.
        /// </summary>
        private void _LoadInventory()
        {
            // Clearing first makes this a full rebuild. Without it, calling the method again would
            // add quantities onto the rows from the previous load.
            ListItems.Clear();

            var inventory = CurrentTruck.Instance.Inventory;

            // load inventory
            foreach (var item in inventory.Where(singleItem => mItemTypeFilter(singleItem)))
            {
                // find any existing line
                var viewModel = TryGetExistingViewModel(item.Supplier, item.Part);
                // Duplicate supplier/part inventory entries collapse into one row. Only
                // QuantityUnloaded is summed, and tracking details are merged into the first row's
                // item. Example: entries with 4 and 6 unloaded give one row showing 10.
                if (viewModel != null)
                {
                    viewModel.InventoryItem.QuantityUnloaded += item.QuantityUnloaded;
                    ModelTranslator.MergeInventoryItemTrackingInformation(viewModel.InventoryItem, item);
                }
                else
                {
                    var inventoryItemViewModel = TruckInventoryViewModelFactory.CreateInventoryItemViewModel(item);
                    ListItems.Add(inventoryItemViewModel);
                }
            }

            // load orders
            foreach (var truckOrder in CurrentTruck.Instance.Orders)
            {
                // Only orders flagged Delivered, or whose status value cast to int exceeds 3,
                // contribute lines. HasFlag tests a single bit, so Delivered still counts when it
                // is combined with other flags.
                if (truckOrder.HandheldOrderStatus.HasFlag(HandheldOrderStatus.Delivered) ||
                    (int)truckOrder.HandheldOrderStatus > 3)
                {
                    // Special lines and fee lines are skipped. Each remaining line is translated
                    // to an inventory item only to test it against the same type filter that the
                    // inventory pass used.
                    foreach (
                        var orderLine in
                        from line in truckOrder.TruckOrderLines
                        where !line.IsSpecial && !line.IsFeeItem
                              && mItemTypeFilter(ModelTranslator.TranslateTruckOrderLineToInventoryItem(line))
                        select line)
                    {
                        var deliveredQuantity = _DeriveDeliveredQuantity(orderLine);
                        var returnedQuantity = _DeriveReturnedQuantity(orderLine);

                        // The lookup covers rows added by the inventory pass and by earlier order
                        // lines, so a part that is both carried and delivered shares one row.
                        var orderViewModel = TryGetExistingViewModel(orderLine.Supplier, orderLine.Part);
                        // New rows take the derived counts as they are, and existing rows add to
                        // them. Example: two delivered orders that each return 1 cylinder of the
                        // same part give QuantityReturned 2.
                        if (orderViewModel == null)
                        {
                            orderViewModel =
                                TruckInventoryViewModelFactory.CreateInventoryItemViewModel(
                                    ModelTranslator.TranslateTruckOrderLineToInventoryItem(orderLine));
                            orderViewModel.InventoryItem.QuantityDelivered = deliveredQuantity;
                            orderViewModel.InventoryItem.QuantityReturned = returnedQuantity;
                            ListItems.Add(orderViewModel);
                        }
                        else
                        {
                            orderViewModel.InventoryItem.QuantityDelivered += deliveredQuantity;
                            orderViewModel.InventoryItem.QuantityReturned += returnedQuantity;
                        }
                    }
                }
            }
            // Runs once, after both passes, so finalization sees the complete list.
            FinalizeListItems();
        }

        /// <summary>
        /// A scanned or looked-up item replaces any row for the same supplier and part. It first
        /// inherits that row's counts through _TransferQuantities, so the loaded, stock, delivered
        /// and returned totals carry over.
        /// </summary>
        private void _LoadNewInventoryViewModel(ITruckInventoryViewModel viewModel)
        {
            var existingViewModel = TryGetExistingViewModel(viewModel.Supplier, viewModel.Part);
            if (existingViewModel != null)
            {
                // transfer quantities
                _TransferQuantities(viewModel, existingViewModel);
                ListItems.Remove(existingViewModel);
            }

            ListItems.Add(viewModel);
            // After the add, non-order rows that fail AdditionalItemsFilter are dropped, while
            // order rows are kept regardless. The new item is also subject to this filter, so it
            // can be removed straight after being added.
            ListItems.RemoveAll(tempViewModel => tempViewModel.IsOrder == false && !AdditionalItemsFilter(tempViewModel));
            FinalizeListItems();
        }

        /// <summary>
        /// Unlike the single-item path, matching here uses SupplierPart.Matches and considers only
        /// non-order rows, so rows built from orders are never replaced by barcode data.
        /// </summary>
        private void _LoadTruckInventoryItems(List<ITruckInventoryViewModel> viewModels)
        {
            // Counts are copied before the removal below discards the old rows. If the incoming
            // list holds two items for the same part, both receive that row's counts.
            foreach (var newViewModel in viewModels)
            {
                var existingViewModel = ListItems.Find(
                    tempViewModel =>
                        tempViewModel.IsOrder == false &&
                        newViewModel.SupplierPart.Matches(tempViewModel.SupplierPart));
                if (existingViewModel != null)
                {
                    _TransferQuantities(newViewModel, existingViewModel);
                }
            }

            // remove list items that are replaced by the new list
            ListItems.RemoveAll(
                tempViewModel =>
                    tempViewModel.IsOrder == false &&
                    viewModels.Any(viewModel => viewModel.SupplierPart.Matches(tempViewModel.SupplierPart)));

            ListItems.AddRange(viewModels);
            FinalizeListItems();
        }

        /// <summary>
        /// Overwrites five quantity fields on the incoming item with the old row's values.
        /// QuantityUnloaded is not among them, so the incoming item keeps its own unloaded value.
        /// </summary>
        private void _TransferQuantities(ITruckInventoryViewModel newViewModel, ITruckInventoryViewModel existingViewModel)
        {
            newViewModel.InventoryItem.QuantityLoaded = existingViewModel.InventoryItem.QuantityLoaded;
            newViewModel.InventoryItem.QuantityOnOrder = existingViewModel.InventoryItem.QuantityOnOrder;
            newViewModel.InventoryItem.QuantityStock = existingViewModel.InventoryItem.QuantityStock;
            newViewModel.InventoryItem.QuantityDelivered = existingViewModel.InventoryItem.QuantityDelivered;
            newViewModel.InventoryItem.QuantityReturned = existingViewModel.InventoryItem.QuantityReturned;
        }

        #endregion
    }
}
