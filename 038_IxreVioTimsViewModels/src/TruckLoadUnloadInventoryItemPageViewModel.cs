/*
 * Backs the page where one truck inventory item's loaded or unloaded quantity and its tracking
 * entries are edited. Initialize must run first: it snapshots the item with Copy, wires the item
 * view model's callbacks back to this page, and fills the list from the item's tracking
 * information. On first appearance the quantity and the serialized tracking data are captured as
 * baselines, and saving is enabled only in add mode or when either differs from its baseline.
 * Results from the scan page arrive through Refresh and are merged into the item; leaving through
 * Back restores the snapshot, while SaveCommand keeps the edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.MessengerService;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.ViewModels
{
    public class TruckLoadUnloadInventoryItemPageViewModel
        : BaseListPageHelperViewModel<ITruckInventoryTrackingInformationViewModel, ViewModelHelper>
    {
        public bool CanScanTrackingInformation
        {
            get
            {
                // Because && binds tighter than ||, scanning is allowed for a hardgood that needs
                // no serial number, or for an item with tracking information that either was not
                // loaded by quantity or has no tracking entries yet.
                return ItemViewModel.InventoryItem.ItemType == ItemType.Hardgood &&
                        !ItemViewModel.InventoryItem.IsSerialNumberRequired ||
                        ItemViewModel.HasTrackingInformation &&
                        (!ItemViewModel.LoadedByQuantity ||
                         ItemViewModel.LoadedByQuantity && ItemViewModel.TrackingInformationViewModels.Count == 0);
            } 
        }

        public ITruckInventoryViewModel ItemViewModel { get; set; }

        public TimsRelayCommand SaveCommand
        {
            get
            {
                return mSaveCommand ?? (mSaveCommand =
                    new TimsRelayCommand(() =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name)))
                        {
                            // The item's callbacks are detached before saving and navigating back,
                            // so the item view model stops calling into this page once it closes.
                            ItemViewModel.RaiseCanExecute = null;
                            ItemViewModel.TrackingInfoUpdatedAction = null;
                            ItemViewModel.Save();

                            base.Back(ItemViewModel);
                        }
                    }, _CanSave));
            }
        }

        public TimsRelayCommand ScanCommand
        {
            get
            {
                return mScanCommand ?? (mScanCommand =
                    new TimsRelayCommand(() =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mScanCommand.Name)))
                        {
                            // Edits are saved before moving to the scan page, and the scan result
                            // comes back through Refresh.
                            ItemViewModel.Save();
                            NavigateForward(DestinationMappings.TruckLoadUnloadScanPage, ItemViewModel.InventoryItem);
                        }
                    }));
            }
        }

        public override string SearchBarPlaceholderText { get { return ItemViewModel.FilterText ?? ""; } }

        /// <summary>
        /// Going back asks for confirmation only when there are unsaved changes, using the same
        /// test that enables Save.
        /// </summary>
        protected override bool ConfirmOnBack { get { return _CanSave(); } }

        public void Initialize(Tuple<ITruckInventoryViewModel, bool> inventoryItemInfo)
        {
            mIsLoad = CurrentTruck.Instance.IsBeingLoaded;
            PageTitle = $"Truck {(mIsLoad ? "Load" : "Unload")} Item";
            ShowBackIcon = false;

            ItemViewModel = inventoryItemInfo.Item1;
            mInAddMode = inventoryItemInfo.Item2;
            // This snapshot is what Back restores and what _LoadItem takes the stock and order
            // quantities from.
            mSavedItem = ItemViewModel.InventoryItem.Copy();
            mSavedQtyLoadedUnloaded = ItemViewModel.GetQuantityLoadedUnloaded();
            ItemViewModel.TrackingInfoUpdatedAction = (vm, type) => { _PopulateList(); };
            ItemViewModel.RaiseCanExecute = SaveCommand.RaiseCanExecuteChanged;
            ItemViewModel.RefreshTrackingInformation();
            ItemViewModel.DistributeLoadedUomQuantities();
            _PopulateList();
        }

        public override void OnPageAppearing()
        {
            base.OnPageAppearing();

            if (IsInitialPageAppearance)
            {
                // Baselines are taken on first appearance, after Initialize has distributed
                // quantities, so _CanSave compares later edits with the state first shown; the
                // quantity is compared as text formatted with zero decimal places.
                mOrginalQuantityLoadedUnloaded = ItemViewModel.GetQuantityLoadedUnloaded().ToStringUsingDecimalPlaces(0);

                if (ItemViewModel.HasTrackingInformation)
                {
                    mOriginalTrackingInformation = _GetSerializedTrackingInformation();
                }

                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public override void Refresh(object data)
        {
            base.Refresh(data);

            // Only a List<Inventory> counts as a scan result, and only its first element is used;
            // an empty list gives null, which clears the tracking entries in _LoadItem.
            var scanItems = data as List<Inventory>;

            if (scanItems != null)
            {
                _LoadItem(scanItems.FirstOrDefault());
            }
        }

        protected override void Back(object data = null)
        {
            ItemViewModel.RaiseCanExecute = null;
            ItemViewModel.TrackingInfoUpdatedAction = null;
            // Unsaved edits are discarded by restoring the snapshot taken in Initialize.
            ItemViewModel.ResetItem(mSavedItem);
            base.Back(data);
        }

        protected override List<ITruckInventoryTrackingInformationViewModel> GetFilteredListItems()
        {
            // Keeps entries whose primary identifier contains the filter text as a substring.
            return ListItems.Where(item => item.PrimaryIdentifier.Contains(FilterText)).ToList();
        }

        private bool _CanSave()
        {
            // Add mode always allows saving; otherwise the formatted quantity is compared, and the
            // tracking JSON only when the item has tracking information.
            return mInAddMode ||
                !Equals(mOrginalQuantityLoadedUnloaded, ItemViewModel.GetQuantityLoadedUnloaded().ToStringUsingDecimalPlaces(0)) ||
                (ItemViewModel.HasTrackingInformation &&
                    !string.Equals(mOriginalTrackingInformation, _GetSerializedTrackingInformation()));
        }

        private string _GetSerializedTrackingInformation()
        {
            // Serializing the backing objects turns the tracking state into one string, so entry
            // order as well as content affects the comparison.
            return JsonConvert.SerializeObject(ItemViewModel.TrackingInformationViewModels
                .Select(info => info.GetTrackingInfoBacking()).ToArray());
        }

        private void _LoadItem(Inventory item)
        {
            // Runs on the main thread because it changes the item and the bound list.
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                if (item != null)
                {
                    // The scanned item keeps the snapshot's stock and order quantities; when
                    // unloading it also keeps the loaded, delivered and returned quantities, so
                    // only a load lets a scan change QuantityLoaded.
                    item.QuantityStock = mSavedItem.QuantityStock;
                    item.QuantityOnOrder = mSavedItem.QuantityOnOrder;

                    if (!mIsLoad)
                    {
                        item.QuantityLoaded = mSavedItem.QuantityLoaded;
                        item.QuantityDelivered = mSavedItem.QuantityDelivered;
                        item.QuantityReturned = mSavedItem.QuantityReturned;    
                    }

                    ItemViewModel.ResetItem(item);
                }
                else
                {
                    // With no scanned item, the tracking entries are cleared.
                    ItemViewModel.TrackingInformationViewModels =
                        new List<ITruckInventoryTrackingInformationViewModel>();
                }

                _PopulateList();
            });
        }

        private void _PopulateList()
        {
            // The list is rebuilt only when the item has tracking information, but the item's
            // properties are raised either way.
            if (ItemViewModel.HasTrackingInformation)
            {
                ListItems.Clear();
                
                foreach (var item in ItemViewModel.TrackingInformationViewModels)
                {
                    ListItems.Add(item);
                }

                FinalizeListItems();
                // Skipped on the initial appearance, because OnPageAppearing raises it after the
                // baselines are set.
                if (!IsInitialPageAppearance)
                {
                    SaveCommand.RaiseCanExecuteChanged();
                }
            }

            ItemViewModel.RaiseProperties();
        }

        private bool mInAddMode;
        private bool mIsLoad;
        private decimal mSavedQtyLoadedUnloaded;
        private Inventory mSavedItem;
        private TimsRelayCommand mSaveCommand;
        private TimsRelayCommand mScanCommand;
        private string mOrginalQuantityLoadedUnloaded;
        private string mOriginalTrackingInformation;
    }
}
