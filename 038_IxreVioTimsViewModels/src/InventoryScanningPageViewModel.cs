/*
 * Runs an inventory barcode-scanning page. Each typed or scanned barcode becomes an in-progress
 * row and is searched at the current location on a background task. That row is then replaced by
 * one matched row per found item, or marked as not found, as an error, as no connectivity, or as
 * already on the order. Rows live in a list guarded by a static lock, are added or updated by id,
 * and are listed with unmatched rows first and newest first. Initialize must run first, because it
 * creates that list, picks the location and, when scanning for an order, takes the order. Saving
 * either prices the matched items and merges them into the order's lines, or returns the distinct
 * matched items to the previous page.
 */
using System;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    public class InventoryScanningPageViewModel : BaseScanningViewModel
    {
        #region Fields

        /// <summary>
        /// Command fields start null and are built on first read of their properties, so each
        /// property hands out the same instance every time.
        /// </summary>
        private TimsRelayCommand mChangeLocationCommand;
        private string mFilterText;
        private RelayCommand<object> mListItemTappedCommand;
        private string mLocation;
        private TimsRelayCommand mSaveCommand;

        /// <summary>
        /// Each dependency is resolved only when its property is first read, not when the view
        /// model is constructed.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();

        /// <summary>
        /// Created in Initialize; any member that reads it, such as ConfirmOnBack, SaveCommand or
        /// _CanSaveExecute, needs Initialize to have run. The background match task and the UI
        /// thread both change it, so changes and the sorted copy are made under mScannedLinesLock.
        /// </summary>
        private List<ScanViewModel> mScanViewModels;

        private TimsRelayCommand<object> mSearchCommand;

        private ScanViewModel mSelectedViewModel;

        /// <summary>
        /// Static, so one lock is shared by every instance of this view model, not just this one.
        /// </summary>
        private static readonly object mScannedLinesLock = new object();

        /// <summary>
        /// Only ever incremented, so each new row gets a larger Index than the rows before it;
        /// ScanViewModels sorts on that Index to put newer rows first.
        /// </summary>
        private int mScanCounter;

        /// <summary>
        /// Snapshot of the location chosen in Initialize; it is not changed when Refresh moves
        /// mLocation.
        /// </summary>
        private Location mDefaultLocation;

        /// <summary>
        /// Set only when scanning for an order; the order-saving path and _TranslateItemToLine
        /// dereference it.
        /// </summary>
        private Order mOrder;
        #endregion Fields

        /// <summary>
        /// Action name under which tapping a row is locked and unlocked in ItemSelectedAction.
        /// </summary>
        private const string DEFAULT_COMMAND_NAME = "DefaultCommandName";

        #region Properties

        public TimsRelayCommand ChangeLocationCommand
        {
            get
            {
                return mChangeLocationCommand ?? (mChangeLocationCommand = new TimsRelayCommand(() =>
                {
                    // Proceeds only when the action coordinator allows the URI built from this
                    // command's name.
                    if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mChangeLocationCommand.Name)))
                    {
                        return;
                    }
                    // Passes the starting location and the current location as a pair; a Location
                    // sent back through Refresh replaces mLocation.
                    NavigateForward(DestinationMappings.LocationListPage, new Tuple<Location, Location>(mDefaultLocation, new Location { LocationCode = mLocation, Description = string.Empty }));
                }));
            }
        }

        public string FilterText
        {
            get { return mFilterText; }
            set { Set(nameof(FilterText), ref mFilterText, value); }
        }

        public bool IsCustomerPriced => CurrentCustomer.Instance != null;
        public bool IsScanningForOrder { get; set; }

        public RelayCommand<object> ListItemTappedCommand
        {
            get
            {
                // Deselects the previously selected row before replacing it; assigning the new row
                // runs ItemSelectedAction through the SelectedViewModel setter.
                return mListItemTappedCommand ?? (mListItemTappedCommand = new RelayCommand<object>((vm) => {
                    if (SelectedViewModel != null)
                    {
                        SelectedViewModel.IsSelected = false;
                    }

                    SelectedViewModel = (ScanViewModel)vm;
                }));
            }
        }

        public string Location
        {
            // FormatLocation output is left-trimmed only, then prefixed with the label.
            get { return "Location: " + DataFormatter.FormatLocation(mLocation).TrimStart(); }
        }

        public string SaveButtonText
        {
            get
            {
                if (IsScanningForOrder)
                    return "SAVE";
                return "DONE";
            }
        }

        public TimsRelayCommand SaveCommand
        {
            get
            {
                return mSaveCommand ?? (mSaveCommand = new TimsRelayCommand(() =>
                {
                    // Re-checks in-progress matches at run time, because a match can start after
                    // CanExecute was last evaluated.
                    if (mScanViewModels.Any(scan => scan.IsMatchInProgress))
                    {
                        return;
                    }

                    if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name)))
                    {
                        return;
                    }

                    if (IsScanningForOrder)
                    {
                        // The lock taken above is released only if the user declines or pricing
                        // fails; on success the page navigates away.
                        DialogManager.Show(new DialogQuestion
                        {
                            Title = "Create Order Lines",
                            Message = "Create order lines for all matched scans?",
                            IsYesNoAlert = true,
                            AcceptAction = async () => {
                                // Pricing stores a price on each matched item's first location;
                                // the lines built below take their price from there.
                                if (await _PriceScannedItems())
                                {
                                    var matchedViewModels = mScanViewModels.Where((viewModel) => viewModel.IsMatched).ToList();
                                    if (matchedViewModels.Any())
                                    {
                                        foreach (var matchedViewModel in matchedViewModels)
                                        {
                                            var inventoryItem = matchedViewModel.InventoryItem;

                                            // Lines are keyed by supplier, part and the item's
                                            // first location, which is the scanning location the
                                            // search was given.
                                            var existingLine = mOrder.TryGetOrderLine(inventoryItem.Supplier, inventoryItem.Part, inventoryItem.Locations[0].Location);
                                            if (existingLine != null)
                                            {
                                                // A serial-number match adds the scanned barcode,
                                                // upper-cased, as a serial number on the existing
                                                // line.
                                                if (matchedViewModel.InventoryMatchType == InventoryMatchType.HardgoodSerialNumber)
                                                {
                                                    if (existingLine.HardgoodSerialNumbers == null)
                                                    {
                                                        existingLine.HardgoodSerialNumbers = new List<OrderLineHardgoodSerialNumber>();
                                                    }

                                                    var serialNumber = new OrderLineHardgoodSerialNumber
                                                    {
                                                        SerialNumber = matchedViewModel.Barcode.ToUpper()
                                                    };
                                                    existingLine.HardgoodSerialNumbers.Add(serialNumber);
                                                }
                                                else if (matchedViewModel.InventoryMatchType == InventoryMatchType.LotNumber)
                                                {
                                                    if (existingLine.Lots == null)
                                                    {
                                                        existingLine.Lots = new List<OrderLot>();
                                                    }

                                                    string resolvedLotNumber = "dumb'";
                                                    string resolvedMfgLotNumber = "dumb";
                                                    var existingLot = existingLine.Lots.FirstOrDefault(lot => lot.LotNumber.Matches(resolvedLotNumber) && lot.ManufacturerLotNumber.Matches(resolvedMfgLotNumber));
                                                    if (existingLot != null)
                                                    {
                                                        existingLot.Quantity = existingLot.Quantity + 1;
                                                    }
                                                }

                                                // Each scan of an item already on the order adds
                                                // exactly one unit to the ordered quantity.
                                                existingLine.QuantityOrdered = existingLine.QuantityOrdered + 1;

                                                // Lines that print ships and returns also count one
                                                // more cylinder shipped per scan.
                                                if (existingLine.PrintShipsReturns)
                                                {
                                                    existingLine.CylindersShipped++;
                                                }

                                                // Example: QuantityOrdered 5 and QuantityAvailable 3
                                                // on a quantity-controlled, non-transfer line gives
                                                // Quantity 3, QuantityShipped 3 and
                                                // QuantityBackordered 2. With nothing available the
                                                // quantity is forced to 0, so all 5 are backordered.
                                                if (existingLine.IsQuantityControlled && existingLine.QuantityAvailable < existingLine.QuantityOrdered && !existingLine.IsWarehouseTransfer)
                                                {
                                                    existingLine.Quantity = existingLine.QuantityAvailable;

                                                    if (existingLine.QuantityAvailable < 1)
                                                    {
                                                        existingLine.Quantity = 0;
                                                    }
                                                }
                                                else
                                                {
                                                    existingLine.Quantity = existingLine.QuantityOrdered;
                                                }

                                                // Shipped follows the quantity just set, and
                                                // backorder and prices are derived from it. For
                                                // example, 3 shipped at an item price of 10 gives a
                                                // CustomerPortion of 30, which is also the extended
                                                // and extended actual price.
                                                existingLine.QuantityShipped = existingLine.Quantity;

                                                existingLine.QuantityBackordered = existingLine.QuantityOrdered - existingLine.QuantityShipped;
                                                existingLine.CustomerPortion = existingLine.QuantityShipped * existingLine.ItemPrice;
                                                existingLine.ExtendedPrice = existingLine.ExtendedActualPrice = existingLine.CustomerPortion;

                                                continue;
                                            }

                                            bool inventoryItemIsTracked = false;
                                            // Items not yet on the order are adjusted with the
                                            // customer's cylinder tracking method before
                                            // translation; this dereferences
                                            // CurrentCustomer.Instance.
                                            InventoryManager.UpdateQuantityControlled(out inventoryItemIsTracked, inventoryItem, mOrder, CurrentCustomer.Instance.CylinderTrackingMethod);

                                            var orderLine = _TranslateItemToLine(inventoryItem);

                                            mOrder.OrderLines.Add(orderLine);
                                            // Called after the new line has been added to the
                                            // order's lines.
                                            mOrder.GetNextComponentLineNumber();

                                        }
                                    }

                                    /* Update then navigate back to opening page */
                                    base.Back(new ForceRefreshData());
                                    return;
                                }

                                // Reached only when pricing failed, so the user stays on the page
                                // and Save can run again.
                                ActionLockCoordinator.UnlockAction(BuildActionUri(mSaveCommand.Name));   
                                
                            },
                            DeclineAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mSaveCommand.Name))
                        });
                        return;
                    }

                    // Path outside order scanning: the matched items are handed back to the
                    // previous page.
                    var matchedScans = mScanViewModels.Where(viewModel => viewModel.IsMatched).Distinct().ToList();
                    if (matchedScans.Any())
                    {
                        var items = new List<Inventory>();

                        // The Where is evaluated lazily during the loop, so each scan is checked
                        // against the items added so far. Supplier and part are compared trimmed
                        // and case-insensitively. For example, scans of A/1, "a "/1 and B/2 yield
                        // only A/1 and B/2.
                        foreach (var matchedScan in matchedScans.Where(matchedViewModel => !items.Any(item => item.Supplier.StringsNullTrimMatchIgnoreCase(matchedViewModel.InventoryItem.Supplier) && item.Part.StringsNullTrimMatchIgnoreCase(matchedViewModel.InventoryItem.Part))))
                        {
                            items.Add(matchedScan.InventoryItem);
                        }

                        // Uses the base Back so the items are passed on; this class's override
                        // would drop the data.
                        base.Back(items);
                        return;
                    }

                    // With no matches, goes back without data.
                    base.Back();
                }, _CanSaveExecute));
            }
        }

        public List<ScanViewModel> ScanViewModels
        {
            get
            {
                lock (mScannedLinesLock)
                {
                    // Returns a new sorted list built under the lock. Rows with IsMatched false
                    // come first, then newest first by Index; for example, indexes 1 matched, 2
                    // unmatched and 3 matched are listed as 2, 3, 1.
                    return mScanViewModels.OrderBy(scan => scan.IsMatched).ThenByDescending(line => line.Index).ToList();
                }
            }
        }

        public string SearchBarPlaceholderText => "Type barcode";

        public override TimsRelayCommand<object> SearchCommand
        {
            get
            {
                return mSearchCommand ?? (mSearchCommand = new TimsRelayCommand<object>(barcode =>
                  {
                      if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name), false))
                      {
                          return;
                      }

                      if (barcode != null)
                      {
                          // A Barcode argument from a hardware scan overwrites the search text and
                          // notifies the view; with no argument, the text already typed is used.
                          mFilterText = ((Barcode)barcode).PrimaryBarcode;
                          RaisePropertyChanged(() => FilterText);
                      }

                      // The barcode is captured before the Bluetooth branch clears the search
                      // text.
                      var barcodeText = mFilterText;
                      if (ViewModelHelper.LocalSettings.UseBluetoothScanner)
                      {
                          // With a Bluetooth scanner the field is emptied and refocused, so the
                          // next scan lands in an empty search bar.
                          FilterText = string.Empty;
                          SendMessageOnUiThread(new FocusMessage
                          {
                              FieldName = TextLibrary.SearchBarField
                          });
                      }

                      _PerformLookup(barcodeText);

                  }, barcode => true));
            }
        }

        public ScanViewModel SelectedViewModel
        {
            get { return mSelectedViewModel; }
            set
            {
                // Only a non-null value triggers the discard prompt; clearing the selection does
                // not.
                mSelectedViewModel = value;

                if (value != null)
                {
                    ItemSelectedAction();
                }
            }
        }

        #endregion Properties

        #region Properties

        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        /// <summary>
        /// Leaving the page asks for confirmation when any matched scan would be lost.
        /// </summary>
        protected override bool ConfirmOnBack => mScanViewModels.Any(scan => scan.IsMatched);
        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;
        #endregion Properties

        #region Methods

        /// <summary>
        /// Must be called before the page is used, because it creates the scan list that every
        /// command and property reads.
        /// </summary>
        public void Initialize(InventoryScanPageModel inventoryScanPageModel)
        {
            PageTitle = "Scan Inventory";
            ShowBackIcon = false;
            mScanViewModels = new List<ScanViewModel>();

            // Only the non-order branch uses this fallback location.
            var defaultLocation = LocalSettings.SessionDefaultLocation ?? LocationDataAccess.SelectDefaultLocation();

            if (inventoryScanPageModel?.IsScanningForOrder == true)
            {
                IsScanningForOrder = true;
                mOrder = inventoryScanPageModel.Order;

                // The session default location takes precedence over the customer's default
                // location; with neither, the code is empty, as below.
                var ohDefaultLocation = LocalSettings.SessionDefaultLocation ?? AccountsManager.RetrieveCustomersDefaultLocation(CurrentCustomer.Instance);
                mLocation = ohDefaultLocation?.LocationCode ?? string.Empty;

                if (CurrentTransferLocation.Instance != null)
                {
                    // With a current transfer location, scanning uses the alphabetically first
                    // other location code; if there is none, mLocation becomes null.
                    var locations = LocationDataAccess.SelectAll().Where(location => !location.LocationCode.Matches(CurrentTransferLocation.Instance.LocationCode));
                    var firstLocation = locations.OrderBy(loc => loc.LocationCode).FirstOrDefault();
                    mLocation = firstLocation?.LocationCode;
                }
            }
            else
            {
                // The customer's location is used when a customer is current and has one;
                // otherwise the default location's code, otherwise an empty string.
                mLocation = IsCustomerPriced && !string.IsNullOrEmpty(CurrentCustomer.Instance.Location) ? CurrentCustomer.Instance.Location : defaultLocation != null ? defaultLocation.LocationCode : string.Empty;
            }

            mDefaultLocation = new Location { LocationCode = mLocation, Description = string.Empty };
        }

        public override void OnPageAppearing()
        {
            base.OnPageAppearing();

            // Clears any selection left over from before the page reappeared, so the same row can
            // be tapped again.
            if (SelectedViewModel != null)
            {
                SelectedViewModel.IsSelected = false;
            }

            SelectedViewModel = null;
        }

        public override void Refresh(object data)
        {
            // Only Location data is handled: it changes where later scans are searched and
            // refreshes the label. Any other data is ignored.
            var location = data as Location;
            if (location != null)
            {
                mLocation = location.LocationCode;

                RaisePropertyChanged(() => Location);
            }
        }

        protected override void Back(object data = null)
        {
            if (IsScanningForOrder)
            {
                // When scanning for an order, back goes forward to the order details with the
                // order and removes this page from the stack, instead of popping.
                NavigateForwardRemoveFromStack(DestinationMappings.OpenOrderDetailsPage, mOrder);
                return;
            }

            base.Back();
        }

        protected void ItemSelectedAction()
        {
            // The discard dialog is shown only while the coordinator allows this action; the
            // unlock at the end runs right after the dialog is shown, whatever the answer.
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(DEFAULT_COMMAND_NAME)))
            {
                // A row that failed for lack of connectivity sends the user to log in instead of
                // offering a discard.
                if (SelectedViewModel.Type == (int)UnmatchedScanType.NoConnectivity)
                {
                    NavigateForward(DestinationMappings.LoginPage, LoginReasonType.NotAuthorized);
                }
                else
                {
                    DialogManager.Show(new DialogQuestion
                    {
                        Title = "Discard Scan",
                        Message = "Do you want to discard this scan?",
                        IsYesNoAlert = true,
                        AcceptAction = () =>
                        {
                            lock (mScannedLinesLock)
                            {
                                // Object.Equals compares the ids, so a null id on both sides also
                                // counts as equal.
                                var viewModel = mScanViewModels.FirstOrDefault
                                    (
                                    scan => Equals(scan.Id, SelectedViewModel.Id)
                                    );

                                if (viewModel != null)
                                {
                                    mScanViewModels.Remove(viewModel);

                                    RaisePropertyChanged(() => ScanViewModels);
                                }
                            }
                            // Removing the last matched row can disable Save.
                            SaveCommand.RaiseCanExecuteChanged();
                        },
                        DeclineAction = () =>
                        {
                            SelectedViewModel.IsSelected = false;
                            SelectedViewModel = null;
                        }
                    });
                }
            }

            ActionLockCoordinator.UnlockAction(BuildActionUri(DEFAULT_COMMAND_NAME));
        }

        private void _AddUpdateScanViewModel(IInventoryScan inventoryScan)
        {
            lock (mScannedLinesLock)
            {
                // Rows are matched by scan id: an existing row is updated in place, and a new row
                // gets the next counter value as its Index and shares this page's tap command.
                ScanViewModel viewModel = mScanViewModels.Find(scanViewModel => scanViewModel.Id == inventoryScan.Id);
                if (viewModel != null)
                {
                    viewModel.Update(inventoryScan);
                }
                else
                {
                    ++mScanCounter;
                    inventoryScan.Index = mScanCounter;
                    
                    mScanViewModels.Add(new ScanViewModel(inventoryScan)
                    {
                        ListItemTappedCommand = ListItemTappedCommand
                    });
                }
            }

            // Runs on the main thread because this method is also called from the background match
            // task.
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                RaisePropertyChanged(() => ScanViewModels);
                SaveCommand.RaiseCanExecuteChanged();
            });
        }

        private async Task _AttemptMatch(IInventoryScan inventoryScan)
        {
            // The barcode is searched at the scanning location, so each match carries that location first.
            var result = await InventoryManager.SearchInventory(new Inventory { SearchText = inventoryScan.Barcode, Locations = new List<InventoryLocation> { new InventoryLocation { Location = mLocation } } }).ConfigureAwait(false);

            // A failed or empty search defaults to NotFound; a connectivity error code overrides
            // that with NoConnectivity, and any other connectivity issue with Error.
            if (!result.Success || result.Value == null || result.Value.Count == 0)
            {
                inventoryScan.Type = (int)UnmatchedScanType.NotFound;

                if (result.ErrorCode == ErrorCode.NoConnectivity)
                {
                    inventoryScan.Type = (int)UnmatchedScanType.NoConnectivity;
                }
                else if (result.ErrorCode == ErrorCode.OtherConnectivityIssue)
                {
                    inventoryScan.Type = (int)UnmatchedScanType.Error;
                }

                _AddUpdateScanViewModel(inventoryScan);
            }
            else
            {
                // On success, the in-progress row for this scan is removed first; each found item
                // then adds its own row, so one barcode can produce several rows.
                lock (mScannedLinesLock)
                {
                    ScanViewModel viewModel = mScanViewModels.Find(viewModel2 => viewModel2.Id == inventoryScan.Id);
                    if (viewModel != null)
                    {
                        mScanViewModels.Remove(viewModel);
                    }
                }

                var items = result.Value;
                if (items.HasData())
                {
                    foreach (var item in items)
                    {
                        // Items already on the order are flagged instead of matched. When the
                        // quantity can be overridden, the check also requires the item's first
                        // location, so the item is flagged only if it is on the order at that
                        // location; otherwise any location on the order is enough.
                        if (IsScanningForOrder && mOrder.DoesContainItem(item.Supplier, item.Part))
                        {
                            if (StaticConfiguration.Order.CanOverrideQuantity)
                            {
                                if (mOrder.DoesContainItem(item.Supplier, item.Part, item.Locations[0].Location))
                                {
                                    _HandleItemExistsOnOrder(inventoryScan, item);
                                }
                            }
                            else
                            {
                                _HandleItemExistsOnOrder(inventoryScan, item);
                            }
                        }
                        else
                        {
                            // The match type is the flag the search matched on (both enums list the matches in the same order).
                            _AddUpdateScanViewModel(new MatchedScan(inventoryScan.Barcode, item, (InventoryMatchType)System.Numerics.BitOperations.Log2((uint)item.RetrieveMatchingInventoryType)));
                        }
                    }
                }
                else
                {
                    inventoryScan.Type = (int)UnmatchedScanType.NotFound;

                    if (result.ErrorCode == ErrorCode.NoConnectivity)
                    {
                        inventoryScan.Type = (int)UnmatchedScanType.NoConnectivity;
                    }

                    _AddUpdateScanViewModel(inventoryScan);
                }
            }
        }

        /// <summary>
        /// Save is enabled only when no match is in progress and at least one scan matched.
        /// </summary>
        private bool _CanSaveExecute()
        {
            return !mScanViewModels.Any(scan => scan.IsMatchInProgress) && mScanViewModels.Any(scan => scan.IsMatched);
        }

        private void _HandleBarcode(string barcode)
        {
            // The in-progress row is added at once on the calling thread, and the search runs on a
            // background task that updates the same scan object by id.
            UnMatchedScan newScan = new UnMatchedScan(barcode)
            {
                Type = (int)UnmatchedScanType.InProgress
            };

            UnMatchedScan scan = newScan;
            _AddUpdateScanViewModel(scan);

            // The task is not awaited, so _HandleBarcode returns before the search finishes.
            Task.Run(async () =>
            {
                await _AttemptMatch(scan);
            });
        }

        private void _HandleItemExistsOnOrder(IInventoryScan inventoryScan, Inventory matchingInventoryItem)
        {
            inventoryScan.Type = (int)UnmatchedScanType.ItemExistsOnOrder;
            // The row text is the trimmed supplier and part, followed on a new line by the status
            // description.
            inventoryScan.MatchType = matchingInventoryItem.Supplier.NullTrim() + " " + matchingInventoryItem.Part.NullTrim() + "\n" + UnmatchedScanType.ItemExistsOnOrder.ToDescription();
            _AddUpdateScanViewModel(inventoryScan);
        }

        private void _PerformLookup(string barcode)
        {
            _HandleBarcode(barcode);
        }

        private async Task<bool> _PriceScannedItems()
        {
            UserDialogs.ShowLoading("Pricing items...");

            var isSucces = false;
            // Needs CurrentCustomer.Instance for the customer id.
            var priceRequest = new PriceRequest()
            {
                Criterias = new List<PriceCriteria>(),
                CustomerId = CurrentCustomer.Instance.CustomerId
            };

            foreach (var matchedViewModel in mScanViewModels.Where((viewModel) => viewModel.IsMatched).ToList())
            {
                // Scans are merged into one criterion per supplier, part and first location, with
                // the quantity counting the scans. For example, three scans of the same part at
                // one location become a single criterion with quantity 3.
                var existingCriteria = priceRequest.Criterias.FirstOrDefault((criteria) => DataFormatter.FormatSupplierPartLocation(criteria.Supplier, criteria.Part, criteria.Location).Matches(DataFormatter.FormatSupplierPartLocation(matchedViewModel.InventoryItem.Supplier, matchedViewModel.InventoryItem.Part, matchedViewModel.InventoryItem.Locations[0].Location)));
                if (existingCriteria != null)
                {
                    existingCriteria.Quantity++;
                }
                else
                {
                    priceRequest.Criterias.Add(new PriceCriteria
                    {
                        Location = matchedViewModel.InventoryItem.Locations[0].Location,
                        Part = matchedViewModel.InventoryItem.Part,
                        Supplier = matchedViewModel.InventoryItem.Supplier,
                        Quantity = 1,
                        UnitOfMeasure = matchedViewModel.InventoryItem.UnitsOfMeasure[0].Name
                    });
                }
            }

            var result = await InventoryManager.PriceTimsInventory(priceRequest);

            // The loading indicator is hidden before the result is checked, so it is also hidden
            // on failure.
            UserDialogs.HideLoading();

            if (result.Success && result.Value != null && result.Value.Prices != null)
            {
                isSucces = true;

                // Each scanned item keeps its price at its location, for the line made from it.
                foreach (var item in mScanViewModels.Where(viewModel => viewModel.IsMatched).Select(viewModel => viewModel.InventoryItem))
                {
                    // Each matched item saves the first returned price whose entries include its
                    // supplier and part; Find gives null when none does.
                    item.Locations[0].SavePrice(result.Value.Prices.Find(price => price.Prices?.Any(held => held.Supplier.Matches(item.Supplier) && held.Part.Matches(item.Part)) == true));
                }
            }

            return isSucces;
        }

        private OrderLine _TranslateItemToLine(Inventory inventoryItem)
        {
            // Builds a new order line from the item and takes the order's quote, transfer and mode
            // settings from mOrder.
            var result = inventoryItem.TranslateInventoryItemToOrderLine();
            // A scan is one unit, at the price the scans were given at the item's location.
            inventoryItem.Locations[0].TranslateInventoryLocationToOrderLine(result, 1);
            result.CustomerPortion = result.QuantityShipped * result.ItemPrice;
            result.IsQuote = mOrder.IsQuote;
            result.IsWarehouseTransfer = mOrder.IsWarehouseTransfer;
            // Each new line takes the order's next line number.
            result.LineNumber = mOrder.GetNextLineNumber();
            result.MobileOrderMode = mOrder.MobileOrderMode;
            result.ItemId = inventoryItem.InventoryItemId;
            result.ExtendedPrice = result.CustomerPortion;
            result.ExtendedActualPrice = result.CustomerPortion;

            return result;
        }

        #endregion Methods
    }
}
