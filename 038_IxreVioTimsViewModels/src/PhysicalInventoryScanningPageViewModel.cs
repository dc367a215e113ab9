/*
 * Drives a physical inventory scan page that takes either a bin location or an item barcode, from
 * the scanner or from typed filter text, and hands each accepted result to the OnScanSuccess
 * callback set by the owner. SearchCommand picks a handler by BarcodeScanType: bin codes pass
 * straight through, while item codes are length-checked, looked up first in the hardgood details
 * returned by the PhysicalInventoryHardgoodDetails callback and then through a server search, and
 * rejected with a dialog when none, several, or a serial number away from Location is found. Both
 * callbacks and Location must be set before scanning, since the code uses them without null
 * checks.
 */
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    public class PhysicalInventoryScanningPageViewModel : BaseScanningViewModel
    {
        #region Members

        /// <summary>
        /// Initialized directly, so IsScanningBin stays false until BarcodeScanType is assigned
        /// through the property.
        /// </summary>
        private BarcodeScanType mBarcodeScanType = BarcodeScanType.BinLocation;
        private bool mIsBinScanned = false;
        private bool mIsItemScanned = false;
        private bool mIsScanning = false;
        private bool mIsScanningBin = false;
        private bool mIsScanningItem = false;
        private TimsRelayCommand<object> mSearchCommand;
        /// <summary>
        /// Search request built once from Location on the first server lookup, then reused with
        /// only SearchText replaced, so a later change to Location does not reach it.
        /// </summary>
        private Inventory mSearchInventory;
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
        private string mBarcode;

        #endregion Members

        #region Properties

        public BarcodeScanType BarcodeScanType
        {
            get => mBarcodeScanType;
            set
            {
                Set(ref mBarcodeScanType, value);
                // Exactly one of the two flags is true for Item or BinLocation; for any other
                // value both are false.
                IsScanningBin = mBarcodeScanType == BarcodeScanType.BinLocation;
                IsScanningItem = mBarcodeScanType == BarcodeScanType.Item;
            }
        }

        public bool DoPromptForBinLocations { get; set; }

        public string FilterText
        {
            get => mBarcode;
            set
            {
                Set(ref mBarcode, value);
            }
        }

        public bool IsBinScanned
        {
            get => mIsBinScanned;
            set
            {
                Set(ref mIsBinScanned, value);
            }
        }

        public bool IsItemScanned
        {
            get => mIsItemScanned;
            set
            {
                Set(ref mIsItemScanned, value);
            }
        }

        public bool IsScanning
        {
            get => mIsScanning;
            set
            {
                Set(ref mIsScanning, value);

                // PageTitle follows the current scan type's description, and
                // SearchBarPlaceholderText returns PageTitle, so its change has to be raised by
                // hand here.
                PageTitle = BarcodeScanType.ToDescription();
                RaisePropertyChanged(() => SearchBarPlaceholderText);
            }
        }

        public bool IsScanningBin
        {
            get => mIsScanningBin;
            set
            {
                Set(ref mIsScanningBin, value);
            }
        }

        public bool IsScanningItem
        {
            get => mIsScanningItem;
            set
            {
                Set(ref mIsScanningItem, value);
            }
        }

        public string Location { get; set; }

        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        public Action<object> OnScanSuccess { get; set; }

        public Func<List<PhysicalInventoryHardgoodDetail>> PhysicalInventoryHardgoodDetails { get; set; }

        public string SearchBarPlaceholderText => PageTitle;

        public override TimsRelayCommand<object> SearchCommand => mSearchCommand ?? (
            mSearchCommand = new TimsRelayCommand<object>(async barcode =>
            {
                // A scan that arrives while this command's action is locked is dropped. During
                // handling the scanner-type change action is locked so the mode cannot switch
                // mid-lookup, and both actions are released with a delay afterwards.
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name)))
                {
                    ActionLockCoordinator.LockAction(BuildActionUri(ChangeScannerTypeCommand.Name));

                    Barcode barcodeObj = null;
                    // A null parameter means a typed search, so the search bar text is wrapped as
                    // the barcode; any other parameter must be a Barcode, or the cast throws
                    // InvalidCastException.
                    if (barcode == null)
                    {
                        barcodeObj = new Barcode(FilterText);
                    }
                    else
                    {
                        barcodeObj = (Barcode)barcode;
                    }

                    switch (BarcodeScanType)
                    {
                        case BarcodeScanType.Item:
                            await _HandleItemScan(barcodeObj);
                            break;

                        case BarcodeScanType.BinLocation:
                            _HandleBinLocationScan(barcodeObj);
                            break;
                    }
                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSearchCommand.Name));
                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(ChangeScannerTypeCommand.Name));
                }
            }, "SearchCommand"));

        #endregion Properties

        #region Methods

        /// <summary>
        /// Any bin code is accepted without checks; its primary barcode text becomes the result,
        /// then the search bar is cleared.
        /// </summary>
        private async Task _HandleBinLocationScan(Barcode barcode)
        {
            // Bin locations are assumed to be valid and need no further checks
            OnScanSuccess(new ScanResult { IsSuccess = true, Result = barcode.PrimaryBarcode, BarcodeScanType = BarcodeScanType.BinLocation });
            FilterText = string.Empty;
        }

        private async Task _HandleItemScan(Barcode barcode)
        {
            // Codes shorter than MIN_ITEM_LENGTH after trimming skip the lookup and get a
            // synthetic failed result, which the last branches tell apart from a service failure
            // by rechecking this flag.
            bool invalidBarcodeLength = barcode.PrimaryBarcode.NullTrim().Length < CoreConstants.MIN_ITEM_LENGTH;
            Result<List<Inventory>> itemLookupresult = invalidBarcodeLength ?
                new Result<List<Inventory>> { Success = false, Value = null } : await _TryRetrieveItem(barcode.PrimaryBarcode);
            if (itemLookupresult.Success)
            {
                if (!itemLookupresult.Value.HasData())
                {
                    DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = "Item not found", Title = "Item" });
                    return;
                }

                if (itemLookupresult.Value.Count > 1)
                {
                    DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = "The search returned more than one result", Title = "Item" });
                    return;
                }

                bool isValidItem = true;
                Inventory inventoryItem = itemLookupresult.Value.First();
                // For a serial-numbered hardgood, at least one location must both carry serial
                // numbers and match the scanned bin Location; otherwise a dialog refuses the item
                // and the search text is kept.
                if (inventoryItem.RetrieveMatchingInventoryType == RetrieveMatchingInventoryType.HardgoodSerialNumber &&
                    inventoryItem.Locations.FirstOrDefault(loc => loc.HardgoodSerialNumbers.HasData() && loc.Location.Matches(Location)) == null)
                {
                    isValidItem = false;
                    DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = $"Serial number doesn't exist at location {DataFormatter.FormatLocation(Location).Trim()}", Title = "Item" });
                }

                if (isValidItem)
                {
                    var scanResult = new ScanResult { IsSuccess = true, Result = inventoryItem, BarcodeScanType = BarcodeScanType.Item };
                    OnScanSuccess(scanResult);
                    FilterText = string.Empty;
                }
            }
            else if (invalidBarcodeLength)
            {
                DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = "Barcode length must be 2 or more characters", Title = "Item" });
            }
            else
            {
                // A failed lookup of a valid-length code shows the service error message carried
                // by the result.
                DisplayServiceCallError(itemLookupresult.Message);
            }
        }

        /// <summary>
        /// Back is reported to the owner as a null scan result instead of running the base
        /// navigation.
        /// </summary>
        protected override void Back(object data = null)
        {
            OnScanSuccess(null);
        }

        /// <summary>
        /// Attempts to perform a server call to retrieve the item based on the barcode parameter.
        /// </summary>
        /// <param name="barcode">The barcode to look up.</param>
        /// <returns></returns>
        private async Task<Result<List<Inventory>>> _TryRetrieveItem(string barcode)
        {
            // Local matching tries three keys in order and stops at the first hit: supplier and
            // part parsed from the code, then the whole code as a manufacturer part number, then
            // the whole code as the UPC of any unit of measure. If two details share a matching
            // UPC, the first in the list wins.
            Tuple<string, string> supplierAndPart = barcode.ParseStringIntoSupplierPart();
            string supplier = supplierAndPart.Item1;
            string part = supplierAndPart.Item2;

            List<PhysicalInventoryHardgoodDetail> physInvHardgoods = PhysicalInventoryHardgoodDetails();
            PhysicalInventoryHardgoodDetail physInvHardgood = physInvHardgoods.FirstOrDefault(detail => detail.Supplier.Matches(supplier) && detail.Part.Matches(part));
            if (physInvHardgood == null)
            {
                physInvHardgood = physInvHardgoods.FirstOrDefault(detail => detail.ManufacturerPartNumber.Matches(barcode));
            }
            if (physInvHardgood == null)
            {
                physInvHardgood = physInvHardgoods.FirstOrDefault(detail => detail.UnitofMeasures.HasData() && detail.UnitofMeasures.Any(uom => uom.UpcNumber.Matches(barcode)));
            }

            // A local hit becomes a one-element list, so the caller's empty and multiple-result
            // checks pass.
            var itemLookupresult = new Result<List<Inventory>>
            {
                Success = physInvHardgood != null,
                Value = physInvHardgood != null ? new[] { ModelTranslator.TranslateToInventory(physInvHardgood) }.ToList() : null
            };

            if (physInvHardgood == null)
            {
                if (mSearchInventory == null)
                {
                    mSearchInventory = InventoryManager.CreatPhysicalInventorySearchInventory(Location);
                }

                mSearchInventory.SearchText = barcode;

                // The search task starts before the loading dialog appears and is awaited after
                // it, so the request is already under way while the loader shows.
                Task<Result<List<Inventory>>> performSearchTask = InventoryManager.SearchInventory(mSearchInventory);
                UserDialogs.ShowLoading("Searching for item...");
                itemLookupresult = await performSearchTask;

                // We need to verify and handle any multiple matches that were found.
                if (itemLookupresult.Value.HasData())
                {
                    // Only non-empty results go through the multiple-match hierarchy; anything
                    // else is returned as the search gave it.
                    itemLookupresult.Value = InventoryManager.ApplyMultipleMatchInventoryHierarchy(itemLookupresult.Value);
                }

                // Hide the loader.
                UserDialogs.HideLoading();
            }
            return itemLookupresult;
        }

        #endregion Methods
    }
}
