/*
 * Stages cylinder scans for the current order and writes them back to order lines as gas serial
 * numbers. When built with an order-line view model it works on that one line and hands the
 * updated line back. Without one it works across all of the order's cylinder-tracked lines, and on
 * save it can add missing lines before filling them in. mSavedViewModel holds the scan being
 * edited while a popup or another page is open. Refresh hands returned data to the right loader,
 * and each loader re-stages the scan and clears mSavedViewModel. The managers are resolved lazily
 * through LazyDependency.
 */
namespace IxreVio.Tims.ViewModels
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Acr.UserDialogs;
    using IxreVio.MobileCore.Core;
    using IxreVio.MobileCore.Core.Validation.Cylinder;
    using IxreVio.MobileCore.IocService;
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Enums;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.MobileCore.Models.Messages;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.MobileCore.ViewModels.Contracts;
    using IxreVio.Tims.Managers.Contracts;
    using IxreVio.Tims.Models;
    using GalaSoft.MvvmLight.Command;

    /// <summary>
    /// Adds to the base staging view model the order-specific loading, popup saving, inventory
    /// lookups and save action for this screen.
    /// </summary>
    public class CylinderStagingPageViewModel : CylinderStagingPageViewModelBase<ViewModelHelper>
    {
        private TimsRelayCommand mSavePopupCommand;
        private TimsRelayCommand mScanLotNumberCommand;
        /// <summary>
        /// Set to false before each whole-order save and to true when the exact inventory lookup
        /// fails, so the save action navigates back only after a successful retrieval.
        /// </summary>
        private bool mRetrieveItemsFailed;
        /// <summary>
        /// True when configuration says volume is not entered for variable-volume gases;
        /// SearchForMatchingCylinder then takes the cylinder volume from the special factor.
        /// </summary>
        private readonly bool mUseInventorySpecialFactorVariableVolume;
        /// <summary>
        /// True when configuration says volume is not entered for volume-in-quantity gases;
        /// SearchForMatchingCylinder then takes the cylinder volume from the special factor.
        /// </summary>
        private readonly bool mUseInventorySpecialFactorVolumeInQuantity;

        /// <summary>
        /// Null in whole-order mode; IsOrderLineScanning is set from this in the constructor, and
        /// every branch that reads it first checks that flag.
        /// </summary>
        private readonly IOrderLineViewModel mOrderLineViewModel;
        /// <summary>
        /// Its location code seeds mGasLocation and is the location for new order lines, exact
        /// inventory requests, lot scanning and the override page.
        /// </summary>
        private readonly Location mDefaultLocation;
        /// <summary>
        /// Each manager is created on first read of the matching protected property at the end of
        /// the class.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager;
        private readonly LazyDependency<IInventoryManager> mInventoryManager;
        private readonly LazyDependency<ILocationManager> mLocationManager;

        /// <summary>
        /// A null orderLineViewModel selects whole-order mode; a non-null one limits staging to
        /// that line.
        /// </summary>
        public CylinderStagingPageViewModel(IOrderLineViewModel orderLineViewModel)
        {
            /////////////////////  DEPENDENCY INITIALIZATION
            mAccountsManager = new LazyDependency<IAccountsManager>();
            mInventoryManager = new LazyDependency<IInventoryManager>();
            mLocationManager = new LazyDependency<ILocationManager>();

            // The configuration flags are inverted: when volume is not entered by hand, the
            // inventory special factor is used as the volume.
            mUseInventorySpecialFactorVariableVolume = !StaticConfiguration.Cylinder.DoEnterVolumeForVariableVolumeGases;
            mUseInventorySpecialFactorVolumeInQuantity = !StaticConfiguration.Cylinder.DoEnterVolumeForVolumeInQtyGases;

            mOrderLineViewModel = orderLineViewModel;

            // The session default location wins; otherwise the customer's default is fetched,
            // which reads AccountsManager and so needs the lazy dependencies created above.
            mDefaultLocation = ViewModelHelper.LocalSettings.SessionDefaultLocation ??
                AccountsManager.RetrieveCustomersDefaultLocation(CurrentCustomer.Instance);

            if (mOrderLineViewModel != null)
            {
                // Set before _InitializeStagingConfiguration, which reads it to pick the desired
                // supplier and part.
                IsOrderLineScanning = true;

                // True only for a new, customer-owned line that already carries gas serial
                // numbers.
                mExistingCustomerOwnedLineWithTagIds =
                    mOrderLineViewModel.OrderLine.IsCustomerOwned &&
                    mOrderLineViewModel.OrderLine.OrderLineState == ObjectStateType.New &&
                    mOrderLineViewModel.OrderLine.GasSerialNumbers.HasData();

                _AddExistingLineScansToList(mOrderLineViewModel.OrderLine);

                mIsCylinderExchangeItem = mOrderLineViewModel.OrderLine.IsCylinderExchangeItem;
            }
            else
            {
                // Lines are visited in descending order of their formatted supplier-part key, so
                // scans from a line whose key sorts later get lower scan indexes.
                foreach (OrderLine orderLine in CurrentOrder.Instance.CurrentAcmOrderLines()
                                                                     .OrderByDescending(
                                                                         line => DataFormatter.FormatSupplierPart(
                                                                             line.Supplier, line.Part)))
                {
                    // Every cylinder-tracked line on the order adds its formatted supplier-part
                    // key to mValidSupPart.
                    mValidSupPart.Add(DataFormatter.FormatSupplierPart(orderLine.Supplier, orderLine.Part));

                    _AddExistingLineScansToList(orderLine);
                }
            }

            // True when at least one scan was loaded from existing order lines in either mode.
            mExistingTags = mScanViewModels.Any(); // we already have loaded tagids for an existing record that has some.

            // Must run after IsOrderLineScanning and mOrderLineViewModel are set, because the
            // configuration copies the line's supplier and part from them.
            _InitializeStagingConfiguration();
            _InitializeSaveAction();

            // Scans and lookups start at the default location until something changes
            // mGasLocation.
            mGasLocation = mDefaultLocation.LocationCode;

            // Re-evaluates the scan button now that the mode and the loaded scans are known.
            ScanButtonCommand.RaiseCanExecuteChanged();

            // Cylinder geocoordinates are requested in the background; the constructor returns
            // without waiting for the request to finish.
            Task.Run(
                async () =>
                {
                    return LocationManager.RetrieveCylinderGeocoordinates();
                }).ConfigureAwait(false);
        }


        /// <summary>
        /// Empty in whole-order mode; in order-line mode, the supplier-part text of the line being
        /// scanned.
        /// </summary>
        public string GenericInformation
        {
            get
            {
                if (!IsOrderLineScanning)
                {
                    return string.Empty;
                }

                return mOrderLineViewModel.SupplierPart;
            }
        }

        /// <summary>
        /// Created once on first read. It saves whichever popup is open: the exchange-quantity
        /// popup, or the volume and lot popup for the scan held in mSavedViewModel. It can run
        /// unless the exchange popup is open with an invalid quantity.
        /// </summary>
        public TimsRelayCommand SavePopupCommand
        {
            get
            {
                return mSavePopupCommand ?? (mSavePopupCommand = new TimsRelayCommand(
                    async () =>
                    {
                        // The action lock, keyed by the command's name, stops a second tap from
                        // running this body again until the delayed unlock.
                        if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mSavePopupCommand.Name)))
                        {
                            return;
                        }

                        // The exchange-quantity popup closes first. In order-line mode the line's
                        // own item is staged at once. Otherwise the override page is opened, and
                        // the item picked there comes back through Refresh to _LoadItem.
                        if (mIsExchangeQtyPopup)
                        {
                            mIsExchangeQtyPopup = false;
                            TogglePopup.Invoke(null, false);

                            if (IsOrderLineScanning)
                            {
                                _LoadItem(
                                    ModelTranslator.TranslateOrderLineToInventoryItem(
                                        mOrderLineViewModel.OrderLine));
                            }
                            else
                            {
                                NavigateForward(
                                    DestinationMappings.InventoryOverridePage,
                                    new InventoryOverridePageModel(
                                        mDefaultLocation.LocationCode, true, false));
                            }

                            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSavePopupCommand.Name));
                            return;
                        }

                        // A volume counts as valid when it can't be edited, or when the validator
                        // returns null, meaning no error.
                        bool isVolumeValid = !CanEditVolume ||
                                             (CanEditVolume &&
                                              MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ValidateVolume(mVolume) == null);

                        // A lot counts as valid when it can't be edited, or when it is non-empty
                        // after trimming.
                        bool isValid = !CanEditLotNumber || !string.IsNullOrEmpty(LotNumber.NullTrim());

                        // If both checks fail, the message reads "Invalid volume and lot number",
                        // and accepting it moves focus to the volume field before the lot field.
                        if (!isVolumeValid || !isValid)
                        {
                            List<string> invalidFields = new List<string>();
                            if (!isVolumeValid)
                            {
                                invalidFields.Add("volume");
                            }

                            if (!isValid)
                            {
                                invalidFields.Add("lot number");
                            }

                            DialogManager.Show(
                                new DialogMessage
                                {
                                    ButtonAcceptText = "OK",
                                    Message = "Invalid " + string.Join(" and ", invalidFields),
                                    Title = "Invalid Volume/Lot",
                                    AcceptAction = () =>
                                    {
                                        if (!isVolumeValid)
                                        {
                                            SendMessageOnUiThread(
                                                new FocusMessage { FieldName = "VolumeEntryField" });
                                        }
                                        else
                                        {
                                            SendMessageOnUiThread(
                                                new FocusMessage { FieldName = "LotEntryField" });
                                        }
                                    }
                                });
                        }
                        else
                        {
                            // With expanded lot tracking on, an editable lot that differs from the
                            // saved scan's lot is checked against inventory at the gas location
                            // first. An unchanged lot, or the feature turned off, stages the scan
                            // directly.
                            if (StaticConfiguration.Order.IsExpandedLotTrackingEnabled &&
                                CanEditLotNumber && !mSavedViewModel.LotNumber.Matches(LotNumber))
                            {
                                // The loading dialog covers only the awaited search and is hidden
                                // before the result is checked.
                                UserDialogs.ShowLoading("Verifying lot number...");

                                Result<List<Inventory>> inventoryResults = await InventoryManager.SearchInventory(new Inventory
                                {
                                    SearchText = LotNumber,
                                    Supplier = mSavedViewModel.Supplier,
                                    Part = mSavedViewModel.Part,
                                    Locations = new List<InventoryLocation> { new InventoryLocation { Location = mGasLocation } },
                                    RetrieveMatchingInventoryType = RetrieveMatchingInventoryType.LotNumber
                                });

                                UserDialogs.HideLoading();

                                // The lot is accepted only on a successful search whose results
                                // include at least one item with the saved scan's supplier and
                                // part.
                                if (inventoryResults.Success && inventoryResults.Value != null &&
                                    inventoryResults.Value.Any(
                                        item => item.Supplier.Matches(mSavedViewModel.Supplier) &&
                                                item.Part.Matches(mSavedViewModel.Part)))
                                {
                                    // Staging happens only when at most one returned item matches
                                    // that supplier and part; with two or more matches the popup
                                    // stays open and nothing is staged.
                                    if (inventoryResults.Value
                                        .Where(item => item.Supplier.Matches(mSavedViewModel.Supplier))
                                        .Where(item => item.Part.Matches(mSavedViewModel.Part)).ToList().Count <= 1)
                                    {
                                        _StageSavedScan();
                                    }
                                }
                                else
                                {
                                    // The service's own message is preferred over the default
                                    // text, and accepting returns focus to the lot field.
                                    DialogManager.Show(
                                        new DialogMessage
                                        {
                                            ButtonAcceptText = "OK",
                                            Message = inventoryResults.Message ??
                                                      "The lot number entered is invalid",
                                            Title = "Invalid Lot Number",
                                            AcceptAction = () =>
                                            {
                                                SendMessageOnUiThread(
                                                    new FocusMessage { FieldName = "LotEntryField" });
                                            }
                                        });
                                }
                            }
                            else
                            {
                                // Same steps as _StageSavedScan: close the popup, copy the lot and
                                // volume onto the saved scan, re-stage it as a one-cylinder
                                // successful result, then clear mSavedViewModel.
                                TogglePopup.Invoke(null, false);

                                mSavedViewModel.LotNumber = LotNumber;
                                mSavedViewModel.Volume = Volume;

                                Result<List<Cylinder>> result = new Result<List<Cylinder>>
                                                                {
                                                                    Success = true,
                                                                    Value = new List<Cylinder> { mSavedViewModel.Cylinder }
                                                                };

                                // The scan is rebuilt around the same scan and cylinder, keeping
                                // its index, order line tie and outside-of-app flag, so it returns
                                // to its old place and line.
                                IStagedCylinderScan unmatchedScan = new StagedCylinderUnmatchedScan(
                                    mSavedViewModel.Scan,
                                    mSavedViewModel.Cylinder)
                                                                    {
                                                                        Type = 6,
                                                                        Index = mSavedViewModel.Index,
                                                                        OrderTieLineId = mSavedViewModel.Scan.OrderTieLineId,
                                                                        TagIdAddedOutsideOfApp = mSavedViewModel.Scan.TagIdAddedOutsideOfApp
                                                                    };

                                HandleTagIdResults(result, unmatchedScan);

                                mSavedViewModel = null;
                            }
                        }
                        // Reached after the invalid-field dialog, after the lot check and after
                        // direct staging alike, so the lock is released on every path past the
                        // exchange branch.
                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSavePopupCommand.Name));
                    },
                    () => (mIsExchangeQtyPopup && !ExchangeQtyInvalid) || !mIsExchangeQtyPopup,
                    "DefaultTimsRelayCommandName"));
            }
        }

        /// <summary>
        /// Opens the general scanning page in lot-number mode for the saved scan's supplier and
        /// part. The scanned lot comes back through Refresh as a LotTrackingInformationResponse. It
        /// needs mSavedViewModel to be set.
        /// </summary>
        public TimsRelayCommand ScanLotNumberCommand
        {
            get
            {
                return mScanLotNumberCommand ?? (mScanLotNumberCommand = new TimsRelayCommand(
                    () =>
                    {
                        if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mScanLotNumberCommand.Name)))
                        {
                            return;
                        }

                        GeneralScanningModel scanningModel = new GeneralScanningModel
                                                             {
                                                                 IsLotNumber = true,
                                                                 Location = mDefaultLocation.LocationCode,
                                                                 Supplier = mSavedViewModel.Supplier,
                                                                 Part = mSavedViewModel.Part
                                                             };
                        NavigateForward(DestinationMappings.GeneralScanningPage, scanningModel);
                    },
                    "DefaultTimsRelayCommandName"));
            }
        }
       
        /// <summary>
        /// Receives data returned from another page and dispatches it by runtime type. An Inventory
        /// goes to _LoadItem, a Cylinder to _LoadCylinder and a lot response to _LoadLotNumber.
        /// Null or any other type does only the base refresh.
        /// </summary>
        public override void Refresh(object data)
        {
            base.Refresh(data);

            Inventory item = data as Inventory;
            if (item != null)
            {
                _LoadItem(item);
            }
            else
            {
                Cylinder cylinder = data as Cylinder;

                if (cylinder != null)
                {
                    _LoadCylinder(cylinder);
                }
                else
                {
                    LotTrackingInformationResponse existingLot = data as LotTrackingInformationResponse;

                    if (existingLot != null)
                    {
                        _LoadLotNumber(existingLot);
                    }
                }
            }

            // Save availability is re-evaluated after every refresh, whether or not any data was
            // loaded.
            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Looks up cylinders by tag ID and manufacturer serial number, then adjusts each returned
        /// cylinder's volume in place before returning the same result object.
        /// </summary>
        public override async Task<Result<List<Cylinder>>> SearchForMatchingCylinder(
            string tagId,
            string mfgSerialNumber)
        {
            Result<List<Cylinder>> cylinderResult = await InventoryManager.RetrieveCylinder(
                                                        new Cylinder
                                                        {
                                                            Barcode = tagId,
                                                            ManufacturerSerialNumber = mfgSerialNumber
                                                        });

            // The service refuses a tag ID not on file with its not-on-file code (the one CylinderManager maps):
            // staging counts that as a search with no rows, so the tag is staged as not found.
            if (!cylinderResult.Success && cylinderResult.Message.Matches("DE45D70D-93EA-4D05-9FF8-9B2758C24FB5"))
                cylinderResult.Success = true;

            // Volume rules, checked in order. A variable-volume gas takes the special factor when
            // its flag is set. A volume-in-quantity gas does the same under its own flag. A
            // cylinder of neither kind takes the special factor only when its volume is zero. For
            // example, a plain cylinder with volume 0 and special factor 300 ends with 300. A
            // variable-volume gas whose volume is entered by hand keeps its volume.
            if (cylinderResult.Success && cylinderResult.Value != null)
            {
                foreach (
                    Cylinder foundCylinder in
                    cylinderResult.Value)
                {
                    if (foundCylinder.IsVariableVolumeGas && mUseInventorySpecialFactorVariableVolume)
                    {
                        foundCylinder.CylinderVolume = foundCylinder.SpecialFactor;
                    }
                    else if (foundCylinder.IsVolumeInQuantity && mUseInventorySpecialFactorVolumeInQuantity)
                    {
                        foundCylinder.CylinderVolume = foundCylinder.SpecialFactor;
                    }
                    else if (!foundCylinder.IsVariableVolumeGas && !foundCylinder.IsVolumeInQuantity &&
                             foundCylinder.CylinderVolume == decimal.Zero)
                    {
                        foundCylinder.CylinderVolume = foundCylinder.SpecialFactor;
                    }
                }
            }

            return cylinderResult;
        }

        /// <summary>
        /// Turns each gas serial number already on the line into a matched staged scan. A null or
        /// empty list adds nothing.
        /// </summary>
        private void _AddExistingLineScansToList(OrderLine line)
        {
            List<OrderLineGasSerialNumber> gasSerialNumbers = line.GasSerialNumbers;

            // For each scanned item add to staging list.
            // The scans are not added to the Order itself yet. That only happens when save happens.
            if (gasSerialNumbers != null && gasSerialNumbers.Any())
            {
                foreach (
                    OrderLineGasSerialNumber matchedScan in
                    gasSerialNumbers.OrderByDescending(serial => serial.GasSerialNumber))
                {
                    Cylinder cylinder = matchedScan.TranslateOrderLineGasSerialNumberToCylinder();
                    // The line's supplier, part, location and volume settings are copied onto each
                    // cylinder, so the staged scan carries the line's item details.
                    cylinder.Supplier = line.Supplier;
                    cylinder.Part = line.Part;
                    cylinder.Location = line.Location;
                    cylinder.IsVariableVolumeGas = line.IsVariableVolumeGas;
                    cylinder.IsVolumeInQuantity = line.IsVolumeInQuantity;
                    cylinder.IsLotTracked = line.IsLotTracked;
                    cylinder.DecimalsInVolume = line.DecimalsInVolume;

                    // OrderTieLineId ties the scan to its line, so _SaveScans skips it and
                    // _PopulateOrderLinesWithScans returns it to that same line by ID.
                    IStagedCylinderScan scan = new StagedCylinderMatchedScan(
                        matchedScan.GasSerialNumber,
                        cylinder)
                                               {
                                                   Type = 33,
                                                   Index = mScanCounter++,
                                                   OrderTieLineId = line.OrderLineId,
                                                   TagIdAddedOutsideOfApp = matchedScan.StateType == ObjectStateType.New
                                               };

                    // Each view model shares the page's tap command and takes its ship or return
                    // choice and its lot from the stored serial.
                    StagedCylinderScanViewModel viewModel =
                        new StagedCylinderScanViewModel(scan)
                                         {
                                             ListItemTappedCommand = ListItemTappedCommand,
                                             ShipOrReturn = matchedScan.ShipOrReturnItem,
                                             LotNumber = matchedScan.LotNumber
                                         };

                    mScanViewModels.Add(viewModel);
                }
            }
        }

        /// <summary>
        /// Assigns mSaveAction. In order-line mode it rebuilds that line's serials and navigates
        /// back with the line. In whole-order mode it runs _SaveScans and navigates back with a
        /// force-refresh marker only if the item retrieval did not fail.
        /// </summary>
        private void _InitializeSaveAction()
        {
            mSaveAction = async () =>
                          {
                              if (IsOrderLineScanning)
                              {
                                  // The line view model saves first, so the OrderLine read next
                                  // holds its current edits.
                                  mOrderLineViewModel.Save();

                                  OrderLine orderLine = mOrderLineViewModel.OrderLine;

                                  // The serial list is replaced rather than appended to, so scans
                                  // removed from staging drop off the line.
                                  orderLine.GasSerialNumbers = new List<OrderLineGasSerialNumber>();

                                  foreach (
                                      StagedCylinderScanViewModel stagedCylinderScanViewModel in
                                      mScanViewModels.Where(scan => scan.CanBeSaved))
                                  {
                                      OrderLineGasSerialNumber newGasSerialNumber =
                                          _MapScanToOrderLineGasSerialNumber(stagedCylinderScanViewModel);

                                      orderLine.GasSerialNumbers.Add(newGasSerialNumber);
                                  }

                                  // For example, ship scans with volumes 100, 100 and 50 plus one
                                  // return give QuantityOrdered 3, QuantityShipped 3 and Volume
                                  // 250. Only ship scans are counted.
                                  orderLine.QuantityOrdered =
                                      orderLine.GasSerialNumbers.Count(
                                          serial => serial.ShipOrReturnItem == ShipOrReturn.Ship);

                                  orderLine.QuantityShipped = orderLine.QuantityOrdered;

                                  decimal volume =
                                      orderLine.GasSerialNumbers.Where(
                                          serial => serial.ShipOrReturnItem == ShipOrReturn.Ship)
                                               .Sum(serial => serial.Volume);

                                  // For volume-in-quantity lines the ordered quantity becomes the
                                  // shipped volume (250 in the example), while QuantityShipped
                                  // keeps the count.
                                  if (orderLine.IsVolumeInQuantity)
                                  {
                                      orderLine.QuantityOrdered = volume;
                                  }

                                  orderLine.Volume = volume;

                                  // Recomputes the line total and swaps the saved line into the
                                  // order.
                                  _UpdateLineTotal(orderLine);

                                  Back(orderLine);
                              }
                              else
                              {
                                  // Reset on every save, so an earlier failure does not block
                                  // navigation this time.
                                  mRetrieveItemsFailed = false;
                                  await _SaveScans();

                                  if (!mRetrieveItemsFailed)
                                  {
                                      Back(new ForceRefreshData());
                                  }
                              }
                          };
        }

        /// <summary>
        /// Copies configuration and the current order and customer into the validator configuration
        /// once, at construction; later changes are not picked up here.
        /// </summary>
        private void _InitializeStagingConfiguration()
        {
            mCylinderStagingValidatorConfiguration = new CylinderStagingValidatorConfiguration
                                                     {
                                                         MobileEnableItemOverrideReturns = StaticConfiguration.Cylinder.DoEnableItemOverrideReturns,
                                                         DefaultTruckFrozenState = StaticConfiguration.Cylinder.DefaultTruckFrozenState.State,
                                                         DefaultTruckFullState = StaticConfiguration.Cylinder.DefaultTruckFullState.State,
                                                         IsExpandedLotTrackingActivated = StaticConfiguration.Order.IsExpandedLotTrackingEnabled,
                                                         TagFormat = StaticConfiguration.Cylinder.TagFormatType,
                                                         IsWarehouseTransfer = CurrentOrder.Instance.IsWarehouseTransfer,
                                                         CustomerCode = CurrentCustomer.Instance.CustomerCode,
                                                         OwnerShipOnlyMobile = StaticConfiguration.Cylinder.DoShipCustomerOwnedToCustomerOnly,
                                                         IncorrectStatusWarning = StaticConfiguration.Cylinder.DoWarnIncorrectStatus,
                                                         DesiredSupplier = IsOrderLineScanning ? mOrderLineViewModel.OrderLine.Supplier : string.Empty,
                                                         DesiredPart = IsOrderLineScanning ? mOrderLineViewModel.OrderLine.Part : string.Empty,
                                                         RetestMobile = StaticConfiguration.Cylinder.DoValidateRetestDatesInMobileCustomerStop
                                                     };
        }

        /// <summary>
        /// Takes an inventory item chosen elsewhere. With a saved scan pending, the item overrides
        /// that scan's cylinder and the scan is re-staged. With no saved scan and an exchange
        /// quantity set, that many exchange cylinders are staged for return.
        /// </summary>
        private void _LoadItem(Inventory item)
        {
            if (mSavedViewModel != null)
            {
                // Clearing the line tie makes the overridden scan follow the new item's supplier
                // and part at save time, rather than its old line.
                mSavedViewModel.Scan.OrderTieLineId = null;

                // The status depends on direction: returns become filled inventory and ships
                // become empty inventory. It is set before the item's details are copied onto the
                // cylinder.
                mSavedViewModel.Cylinder.CylinderStatus = mSavedViewModel.ShipOrReturn == ShipOrReturn.Return
                                                              ? CylinderStatusType.FilledInventory
                                                              : CylinderStatusType.EmptyInventory;

                item.TranslateInventoryItemToCylinder(mSavedViewModel.Cylinder);

                // The override flag that gets saved follows the tagged type: true for a full or a
                // partial override.
                mSavedViewModel.Cylinder.OverrideItem = mSavedViewModel.Cylinder.TaggedType == TaggedType.Overridden ||
                                                        mSavedViewModel.Cylinder.TaggedType == TaggedType.PartialOverride;

                // A scan that was not found keeps its scanned barcode on the cylinder.
                if (mSavedViewModel.StateType == StagedCylinderScanStateType.NotFound)
                {
                    mSavedViewModel.Cylinder.Barcode = mSavedViewModel.Barcode;
                }
                else if (mSavedViewModel.StateType == StagedCylinderScanStateType.NotFound)
                {
                    mSavedViewModel.Cylinder.ManufacturerSerialNumber = mSavedViewModel.Barcode;
                    mSavedViewModel.Cylinder.Barcode = "888888";
                    mSavedViewModel.Scan.Barcode = mSavedViewModel.Cylinder.Barcode;
                }

                // The ship and return counts are refreshed on the main thread, because this can
                // run from a navigation callback.
                ThreadCoordinator.BeginInvokeOnMainThread(
                    () =>
                    {
                        RaisePropertyChanged(() => ShipCount);
                        RaisePropertyChanged(() => ReturnCount);
                    });

                Result<List<Cylinder>> result = new Result<List<Cylinder>>
                                                {
                                                    Success = true,
                                                    Value = new List<Cylinder> { mSavedViewModel.Cylinder }
                                                };

                // Re-staged with its existing index, so it replaces the entry it came from.
                IStagedCylinderScan unmatchedScan = new StagedCylinderUnmatchedScan(mSavedViewModel.Scan,
                    mSavedViewModel.Cylinder)
                                                    {
                                                        Type = 6,
                                                        Index = mSavedViewModel.Index
                                                    };

                HandleTagIdResults(result, unmatchedScan);

                mSavedViewModel = null;
            }
            else
            {
                // For example, an exchange quantity of 3 stages three separate return cylinders,
                // each with a new Guid and the next scan index. With no exchange quantity nothing
                // is staged.
                if (mExchangeQuantity != null)
                {
                    int quantity = Convert.ToInt32(mExchangeQuantity);

                    for (int i = 0; i < quantity; i++)
                    {
                        // Each cylinder takes the item's first location, or an empty one, and uses
                        // the special factor as its volume.
                        Cylinder cylinder = new Cylinder
                                            {
                                                Supplier = item.Supplier,
                                                Part = item.Part,
                                                ItemDescription = item.Description,
                                                IsLotTracked = false,
                                                Location = item.Locations.HasData() ? item.Locations[0].Location : string.Empty,
                                                IsVariableVolumeGas = item.IsVariableVolumeGas,
                                                DecimalsInVolume = item.DecimalsInVolume,
                                                IsVolumeInQuantity = item.IsVolumeInQuantity,
                                                CylinderVolume = item.SpecialFactor,
                                                SpecialFactor = item.SpecialFactor,
                                                Barcode = "888888",
                                                IsCylinderExchangeItem = true,
                                                TaggedType = TaggedType.ExchangeQty
                                            };

                        Result<List<Cylinder>> result = new Result<List<Cylinder>>
                                                        {
                                                            Success = true,
                                                            Value = new List<Cylinder> { cylinder }
                                                        };

                        IStagedCylinderScan unmatchedScan = new StagedCylinderUnmatchedScan(
                            Guid.NewGuid(),
                            cylinder,
                            ShipOrReturn.Return)
                                                            {
                                                                Type = 6,
                                                                Index = mScanCounter++
                                                            };

                        HandleTagIdResults(result, unmatchedScan);
                    }

                    // Cleared so that a later Refresh with an Inventory does not stage the
                    // exchange again.
                    mExchangeQuantity = null;
                }
            }
        }

        /// <summary>
        /// Needs mSavedViewModel set, as it is when lot scanning starts from the popup. Because
        /// both lots now match, a scanned lot skips the inventory check when the popup is saved.
        /// </summary>
        private void _LoadLotNumber(LotTrackingInformationResponse lot)
        {
            LotNumber = lot.LotNumber;
            mSavedViewModel.LotNumber = LotNumber;
        }

        /// <summary>
        /// Builds the serial record saved on an order line; it is used both for staged scans and
        /// for deleted existing scans.
        /// </summary>
        private OrderLineGasSerialNumber _MapScanToOrderLineGasSerialNumber(
            StagedCylinderScanViewModel stagedCylinderScanViewModel)
        {
            return new OrderLineGasSerialNumber
                   {
                       Volume = stagedCylinderScanViewModel.Cylinder.CylinderVolume,
                       DeliveryTime = DateTime.Now,
                       GasSerialNumber = stagedCylinderScanViewModel.Cylinder.Barcode,
                       RequiresAcknowledgement = stagedCylinderScanViewModel.Cylinder.RequiresAcknowledgement,
                       IsRedTagged = stagedCylinderScanViewModel.Cylinder.IsRedTagged,
                       LotNumber = stagedCylinderScanViewModel.LotNumber,
                       ManufacturerCode = stagedCylinderScanViewModel.Cylinder.ManufacturerCode,
                       ManufacturerSerialNumber = stagedCylinderScanViewModel.Cylinder.ManufacturerSerialNumber,
                       ReturnFull = stagedCylinderScanViewModel.Cylinder.ReturnFull,
                       ShipOrReturnItem = stagedCylinderScanViewModel.ShipOrReturn,
                       OverrideItem = stagedCylinderScanViewModel.Cylinder.OverrideItem,

                       StateType = stagedCylinderScanViewModel.Scan.TagIdAddedOutsideOfApp ? ObjectStateType.New : ObjectStateType.Existing,
                       TaggedType = stagedCylinderScanViewModel.Cylinder.TaggedType
                   };
                   
        }

        /// <summary>
        /// Rebuilds the gas serials of every cylinder-tracked line from the staged scans. Matched
        /// scans with no line to go to are skipped.
        /// </summary>
        private void _PopulateOrderLinesWithScans()
        {
            // Reset all order lines' gas serial numbers.
            foreach (OrderLine line in CurrentOrder.Instance.CurrentAcmOrderLines())
            {
                // Each line's serials are cleared before scans are re-added, so this can run on
                // lines that already hold serials.
                line.GasSerialNumbers = new List<OrderLineGasSerialNumber>();

                // Deleted scans that were loaded from this line are mapped and appended to the
                // line's deleted list.
                line.GasSerialNumbersDeleted.AddRange(
                    mDeletedExistingScanViewModels
                        .Where(
                            scan => scan.Scan.OrderTieLineId == line.OrderLineId)
                        .Select(
                            _MapScanToOrderLineGasSerialNumber));
            }

            foreach (
                StagedCylinderScanViewModel stagedCylinderScanViewModel in
                mScanViewModels.Where(scan => scan.IsMatched))
            {
                string supplier = stagedCylinderScanViewModel.Supplier.NullTrim();
                string part = stagedCylinderScanViewModel.Part.NullTrim();

                // A scan tied to a line goes to that line by ID; an untied one goes to the
                // cylinder-tracked line found by trimmed supplier and part.
                OrderLine orderLine =
                    stagedCylinderScanViewModel.Scan.OrderTieLineId.HasValue
                    ? CurrentOrder.Instance.TryGetCurrentOrderLineById(stagedCylinderScanViewModel.Scan.OrderTieLineId.Value)
                    : CurrentOrder.Instance.TryGetCurrentAcmOrderLine(supplier, part);

                if (orderLine != null)
                {
                    OrderLineGasSerialNumber newGasSerialNumber =
                        _MapScanToOrderLineGasSerialNumber(stagedCylinderScanViewModel);

                    orderLine.GasSerialNumbers.Add(newGasSerialNumber);

                    // Quantities and volume are recomputed after each added scan, using the same
                    // ship-only formula as the order-line save, so the values after the last scan
                    // cover all of them.
                    orderLine.QuantityOrdered =
                        orderLine.GasSerialNumbers.Count(
                            serial => serial.ShipOrReturnItem == ShipOrReturn.Ship);

                    orderLine.QuantityShipped = orderLine.QuantityOrdered;

                    decimal volume =
                        orderLine.GasSerialNumbers.Where(
                            serial => serial.ShipOrReturnItem == ShipOrReturn.Ship)
                                 .Sum(serial => serial.Volume);

                    if (orderLine.IsVolumeInQuantity)
                    {
                        orderLine.QuantityOrdered = volume;
                    }

                    orderLine.Volume = volume;

                    _UpdateLineTotal(orderLine);
                }
            }
        }

        /// <summary>
        /// Makes sure every savable untied scan has an order line, then fills the lines. Lines are
        /// created from validated items first, or else from one exact inventory request for the
        /// rest.
        /// </summary>
        private async Task _SaveScans()
        {
            // Update items on the CurrentOrder so we can start saving items.
            List<Inventory> validatedItems = mValidatedItems
                .Select(item => (Inventory)item).ToList();

            ExactInventoryRequest inventoryRequest = new ExactInventoryRequest
                                                     {
                                                         CustomerId = CurrentCustomer.Instance.CustomerId
                                                     };
            List<ExactInventoryItemRequest> exactItems = new List<ExactInventoryItemRequest>();

            // Scans already tied to a line are skipped here, because their line exists.
            foreach (StagedCylinderScanViewModel scanViewModel in mScanViewModels
                .Where(scan => scan.CanBeSaved && !scan.Scan.OrderTieLineId.HasValue))
            {
                string supplier = scanViewModel.Supplier.NullTrim();
                string part = scanViewModel.Part.NullTrim();

                OrderLine existingLine = CurrentOrder.Instance.TryGetCurrentAcmOrderLine(supplier, part);

                if (existingLine == null)
                {
                    // A pair with no line on the order gets a new line, built from the validated
                    // item with the same supplier and part.
                    Inventory matchingInventoryItem =
                        validatedItems.Find(
                            item => (item.Supplier.Matches(supplier) && item.Part.Matches(part)));

                    if (matchingInventoryItem != null)
                    {
                        // The new line starts at the default location with zero quantity, is
                        // marked as cylinder tracked and takes the next line number. It is added
                        // to the order at once.
                        existingLine = matchingInventoryItem.TranslateInventoryItemToOrderLine();

                        existingLine.Location = mDefaultLocation.LocationCode;

                        existingLine.QuantityOrdered = decimal.Zero;
                        existingLine.IsCylinderAcmTracked = true;
                        existingLine.MobileOrderMode = CurrentOrder.Instance.MobileOrderMode;
                        existingLine.LineNumber = CurrentOrder.Instance.GetNextLineNumber();
                        
                        CurrentOrder.Instance.OrderLines.Add(existingLine);
                    }
                }

                // Pairs still without a line are requested once each. For example, two untied
                // scans of the same pair request it a single time with quantity 1. Trimmed,
                // case-insensitive matching avoids duplicates.
                if (existingLine == null && !exactItems.Any(
                    item => item.Supplier.StringsNullTrimMatchIgnoreCase(supplier) &&
                            item.Part.StringsNullTrimMatchIgnoreCase(part)))
                {
                    exactItems.Add(
                        new ExactInventoryItemRequest
                        {
                            Location = mDefaultLocation.LocationCode,
                            Part = part,
                            Supplier = supplier,
                            Quantity = 1
                        });
                }
            }

            // With no requests to make, the scans are placed on lines right away.
            if (exactItems.Any())
            {
                UserDialogs.ShowLoading("Retrieving items...");

                // Get the inventory items so does not match in SaveOrder.
                inventoryRequest.Items = exactItems.ToArray();

                Result<List<Inventory>> result =
                    await InventoryManager.RetrieveExactInventory(inventoryRequest);

                UserDialogs.HideLoading();

                // An empty result list counts as a failure, the same as an unsuccessful call.
                if (result.Success && result.Value != null && result.Value.Any())
                {
                    // Each returned item becomes a new zero-quantity, cylinder-tracked line with
                    // the next line number, before the scans are placed.
                    foreach (OrderLine existingLine in result.Value.Select(
                        matchingInventoryItem =>
                        matchingInventoryItem.TranslateInventoryItemToOrderLine()))
                    {
                        existingLine.QuantityOrdered = decimal.Zero;
                        existingLine.IsCylinderAcmTracked = true;
                        existingLine.MobileOrderMode = CurrentOrder.Instance.MobileOrderMode;
                        existingLine.LineNumber = CurrentOrder.Instance.GetNextLineNumber();

                        CurrentOrder.Instance.OrderLines.Add(existingLine);
                    }

                    // Runs only after the new lines exist, so the untied scans can find them by
                    // supplier and part.
                    _PopulateOrderLinesWithScans();
                }
                else
                {
                    // The flag stops the save action from navigating back; the save lock is
                    // released only when the user dismisses the error.
                    mRetrieveItemsFailed = true;
                    DialogManager.Show(
                        new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Message = "Error retrieving items: " + result.Message,
                            Title = "Retrieve Failure",
                            AcceptAction = () =>
                            {
                                ActionLockCoordinator.UnlockAction(BuildActionUri(SaveCommand.Name));
                            }
                        });
                }
            }
            else
            {
                _PopulateOrderLinesWithScans();
            }
        }

        /// <summary>
        /// Closes the popup and copies the edited lot and volume onto the saved scan. It then
        /// passes the scan to HandleTagIdResults as a successful one-cylinder result and clears
        /// mSavedViewModel so no later refresh acts on it.
        /// </summary>
        private void _StageSavedScan()
        {
            TogglePopup.Invoke(null, false);

            mSavedViewModel.LotNumber = LotNumber;
            mSavedViewModel.Volume = Volume;

            Result<List<Cylinder>> result = new Result<List<Cylinder>>
                                            {
                                                Success = true,
                                                Value = new List<Cylinder> { mSavedViewModel.Cylinder }
                                            };

            // The rebuilt scan keeps the saved index, line tie and outside-of-app flag, so it
            // lands where it was and saves back to the same line.
            IStagedCylinderScan unmatchedScan = new StagedCylinderUnmatchedScan(
                mSavedViewModel.Scan,
                mSavedViewModel.Cylinder)
                                                {
                                                    Type = 6,
                                                    Index = mSavedViewModel.Index,
                                                    OrderTieLineId = mSavedViewModel.Scan.OrderTieLineId,
                                                    TagIdAddedOutsideOfApp = mSavedViewModel.Scan.TagIdAddedOutsideOfApp
                                                };

            HandleTagIdResults(result, unmatchedScan);

            mSavedViewModel = null;
        }

        /// <summary>
        /// Recomputes the line total through a fresh line view model. It then makes the order hold
        /// exactly that view model's line: it removes the first entry with the same OrderLineId,
        /// then appends, so a line not yet on the order is simply added.
        /// </summary>
        private void _UpdateLineTotal(OrderLine line)
        {
            IOrderLineViewModel viewModel = OrderLineViewModelFactory.CreateOrderLineViewModel(line);

            viewModel.UpdateTotalAmount();
            viewModel.Save();

            OrderLine existingLine =
                CurrentOrder.Instance.OrderLines.Find(
                    orderline => orderline.OrderLineId == viewModel.OrderLine.OrderLineId);

            if (existingLine != null)
            {
                CurrentOrder.Instance.OrderLines.Remove(existingLine);
            }

            CurrentOrder.Instance.OrderLines.Add(viewModel.OrderLine);
        }

        /// <summary>
        /// Reading these properties resolves the lazy dependency on first use.
        /// </summary>
        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        protected ILocationManager LocationManager => mLocationManager.Value;

        /// <summary>
        /// The cached inventory results are replaced with an empty list before leaving, so later
        /// searches do not reuse results from this page.
        /// </summary>
        protected override void Back(object data = null)
        {
            InventoryManager.CacheInventoryResults(new List<Inventory>());
            base.Back(data);
        }

        /// <summary>
        /// Uses the same routing as the exchange popup's save: the line's own item in order-line
        /// mode, otherwise the override page at the default location.
        /// </summary>
        protected override void HandleExchangeQuantity()
        {
            if (IsOrderLineScanning)
            {
                _LoadItem(
                    ModelTranslator.TranslateOrderLineToInventoryItem(
                        mOrderLineViewModel.OrderLine));
            }
            else
            {
                NavigateForward(
                    DestinationMappings.InventoryOverridePage,
                    new InventoryOverridePageModel(
                        mDefaultLocation.LocationCode, true, false));
            }
        }

        /// <summary>
        /// In order-line mode the line's own item overrides the scan at once. Otherwise the
        /// override page is given the saved scan's not-found state and its supplier and part, so
        /// mSavedViewModel must be set.
        /// </summary>
        protected override void HandleOverrideItem()
        {
            if (IsOrderLineScanning)
            {
                _LoadItem(
                    ModelTranslator.TranslateOrderLineToInventoryItem(
                        mOrderLineViewModel.OrderLine));
            }
            else
            {
                NavigateForward(
                    DestinationMappings.InventoryOverridePage,
                    new InventoryOverridePageModel(
                        mDefaultLocation.LocationCode, false, IsNotFound(mSavedViewModel.StateType), mSavedViewModel.Supplier,
                        mSavedViewModel.Part));
            }
        }

        /// <summary>
        /// True for ships only when tags are required for ships, and for returns only when tags are
        /// required for returns; any other value gives false.
        /// </summary>
        protected override bool RequireCylmasMatch(ShipOrReturn shipOrReturn)
        {
            return
                ((shipOrReturn == ShipOrReturn.Ship) && StaticConfiguration.Cylinder.DoRequireTagForShips) ||
                ((shipOrReturn == ShipOrReturn.Return) && StaticConfiguration.Cylinder.DoRequireTagForReturns);
        }

        /// <summary>
        /// Looks up the cylinder's item at the gas location only, keeping exact supplier and part
        /// matches.
        /// </summary>
        protected override async Task<Result<List<InventoryItemBase>>> TimsExactInventorySearch(Cylinder matchingCylinder)
        {
            Result<List<Inventory>> result = await InventoryManager.SearchInventoryLocations(new Inventory
            {
                SearchText = DataFormatter.FormatSupplierPart(matchingCylinder.Supplier, matchingCylinder.Part),
                Locations = new List<InventoryLocation> { new InventoryLocation { Location = mGasLocation } },
                RetrieveMatchingInventoryType = RetrieveMatchingInventoryType.SupplierPart
            });

            // Success, error code, message and failure type are passed through unchanged, and a
            // null result list stays null because of the null-conditional operator.
            return new Result<List<InventoryItemBase>>
            {
                Success = result.Success,
                ErrorCode = result.ErrorCode,
                Message = result.Message,
                ValidationFailureType = result.ValidationFailureType,
                Value = result.Value?.Where(item => item.Supplier.Matches(matchingCylinder.Supplier) && item.Part.Matches(matchingCylinder.Part))
                    .Select(ModelTranslator.TranslateInventoryItemToInventoryItemBase).ToList()
            };
        }
    }
}
