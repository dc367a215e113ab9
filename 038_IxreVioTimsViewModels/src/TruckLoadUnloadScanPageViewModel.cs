/*
 * Runs the scan page for loading or unloading a truck. Each typed or scanned barcode becomes a row
 * view model that is looked up against inventory on a background task, classified as a success or
 * as a specific error, and kept in one shared list. The constructor either preloads a list of
 * inventory items as successful rows, or ties the page to one inventory item whose supplier-part
 * then filters lookup results. The visible list, the tab counts and the error flags are all
 * computed from that one list, filtered by the current tab and by an all-or-errors filter. Every
 * add, replace or remove goes through _UpsertScanViewModel on the main thread, which also merges
 * successful rows that share a supplier-part. Tapping a row offers a way to resolve or discard it,
 * and saving requires every row to be successful.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Connectivity;
using IxreVio.MobileCore.Interfaces.Sound;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Holds the scan rows for one truck load or unload session and the commands that change them;
    /// all row changes are marshalled to the main thread and guarded by mScanListLock.
    /// </summary>
    public class TruckLoadUnloadScanPageViewModel : BaseScanningViewModel
    {
        #region Constructors

        /// <summary>
        /// A List&lt;Inventory&gt; preloads rows; any other data, null included, turns on
        /// item-scanning mode. PageMode is changed only when the data is an Inventory, so other
        /// data leaves the page on the Cylinders tab.
        /// </summary>
        public TruckLoadUnloadScanPageViewModel(object data)
        {
            ShowBackIcon = false;
            ShowMenuIcon = true;
            ShowAllScans = true;

            mBarcodesWithMultipleResults = new List<string>();
            mScanViewModels = new List<TruckLoadUnloadBarcodeScanViewModel>();
            // Read once here: the truck direction picks the title, the texts and which quantity
            // field (QuantityLoaded or QuantityUnloaded) preloaded rows take.
            mScanningForTruckLoad = CurrentTruck.Instance.IsBeingLoaded;
            PageTitle = $"Truck {(mScanningForTruckLoad ? "Load" : "Unload")} - Scan";
            // Each new row pre-increments this counter, so the first row gets Index 0;
            // ScanViewModels shows the highest Index first, which puts the newest scan at the top.
            mScanCounter = -1;

            var dataAsList = data as List<Inventory>;
            if (dataAsList == null)
            {
                mIsItemScanning = true;
                mInventoryItem = data as Inventory;
                if (mInventoryItem != null)
                {
                    PageMode = _TruckLoadItemTypeOf(mInventoryItem.ItemType);
                }
            }
            else
            {
                // Items are taken in descending supplier-part order and get rising indexes, so the
                // newest-first display shows them ascending: parts C, B, A get indexes 0, 1, 2 and
                // appear as A, B, C. Each row reaches the list later, through
                // _UpsertScanViewModel's main-thread dispatch.
                foreach (var item in dataAsList.OrderByDescending(item => DataFormatter.FormatSupplierPart(item.Supplier, item.Part)))
                {
                    _LoadItem(item);
                }
            }

            mLoadedUnloadedText = mScanningForTruckLoad ? "loaded" : "unloaded";
        }

        #endregion

        #region Commands

        /// <summary>
        /// True for every non-list constructor argument; it narrows lookup results to
        /// mInventoryItem's supplier-part in _HandleResults and decides what _Save passes to Back.
        /// </summary>
        private readonly bool mIsItemScanning;
        private readonly bool mScanningForTruckLoad;
        private int mScanCounter;
        private readonly Inventory mInventoryItem;
        /// <summary>
        /// Backing field for FilterText, the search bar text that SearchCommand looks up when no
        /// Barcode parameter is given.
        /// </summary>
        private string mBarcode;

        private TimsRelayCommand mChooseScanFilterCommand;
        public TimsRelayCommand ChooseScanFilterCommand
        {
            get
            {
                return mChooseScanFilterCommand ?? (mChooseScanFilterCommand = new TimsRelayCommand(() =>
                {
                    // The action lock taken here is released in both the selected and the
                    // cancelled callbacks, so each way out of the dialog unlocks it.
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mChooseScanFilterCommand.Name), true))
                    {
                        DialogManager.Show(new DialogActionSheet()
                        {
                            Title = "Filter",
                            Prompts = new List<string>()
                            {
                                "All Scans",
                                "Only Error Scans",
                            },
                            SelectedAction = index =>
                            {
                                ThreadCoordinator.BeginInvokeOnMainThread(() =>
                                {
                                    // Prompt 0 is "All Scans"; any other index selects "Only Error
                                    // Scans", and the two flags are always set as opposites before
                                    // the list is re-raised.
                                    var showAll = index == 0;

                                    ShowAllScans = showAll;
                                    ShowErrorScans = !showAll;
                                    BuildFilteredList();

                                    ActionLockCoordinator.UnlockAction(BuildActionUri(mChooseScanFilterCommand.Name));
                                });
                            },
                            CancelledAction = () =>
                            {
                                ActionLockCoordinator.UnlockAction(BuildActionUri(mChooseScanFilterCommand.Name));
                            }
                        });
                    }
                }));
            }
        }

        /// <summary>
        /// Recomputed on each read from the full list; only rows that mCountHelper accepts for the
        /// Cylinders tab are counted, e.g. matched rows with quantities 3 and 2 give 5.
        /// </summary>
        public int CylinderCount
        {
            get
            {
                var count = 0;
                // Matched cylinder scans count their loaded or unloaded quantity.
                foreach (var result in mScanViewModels.Where(vm => mCountHelper(vm, TruckLoadItemType.Cylinders)))
                {
                    count += Convert.ToInt32(result.InventoryItemViewModel.GetQuantityLoadedUnloaded());
                }

                return count;
            }
        }

        public bool CylinderErrorsExist =>
            mErrorsExistHelper(mScanViewModels, TruckLoadItemType.Cylinders);

        public string FilterText
        {
            get { return mBarcode; }
            set { Set(ref mBarcode, value); }
        }

        /// <summary>
        /// Supplier-part of the item that item-scanning mode is tied to; empty when the page was
        /// opened with a list.
        /// </summary>
        public string GenericInformation => mIsItemScanning
            ? DataFormatter.FormatSupplierPart(mInventoryItem.Supplier, mInventoryItem.Part)
            : string.Empty;

        /// <summary>
        /// Serial-required items count one per tracking entry, other items their loaded or unloaded
        /// quantity: a serialized row with 3 tracking entries plus a plain row with quantity 4
        /// gives 7.
        /// </summary>
        public int HardgoodCount
        {
            get
            {
                var count = 0;
                foreach (var result in mScanViewModels.Where(vm => mCountHelper(vm, TruckLoadItemType.Hardgoods)))
                {
                    if (result.InventoryItemViewModel.InventoryItem.IsSerialNumberRequired)
                    {
                        count += result.InventoryItemViewModel.TrackingInformationViewModels.Count;
                    }
                    else
                    {
                        count += Convert.ToInt32(result.InventoryItemViewModel.GetQuantityLoadedUnloaded());
                    }
                }

                return count;
            }
        }

        public bool HardgoodErrorsExist =>
            mErrorsExistHelper(mScanViewModels, TruckLoadItemType.Hardgoods);

        private TimsRelayCommand<object> mListItemTappedCommand;
        public TimsRelayCommand<object> ListItemTappedCommand
        {
            get
            {
                return mListItemTappedCommand ?? (mListItemTappedCommand = new TimsRelayCommand<object>(vm =>
                {
                    // A tap always runs _ResolveScan, which chooses its dialog from the row's
                    // ErrorType; the action lock is then released with a delay once that method
                    // returns.
                    _ResolveScan(vm as TruckLoadUnloadBarcodeScanViewModel);

                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mListItemTappedCommand.Name));
                }));
            }
        }

        // The page opens on the first tab, Cylinders, unless the item scanned for picks another.
        private TruckLoadItemType mPageMode = TruckLoadItemType.Cylinders;
        public TruckLoadItemType PageMode
        {
            get { return mPageMode; }
            set { Set(ref mPageMode, value); }
        }

        /// <summary>
        /// Rentals count one per tracking entry of each matched rental row, whatever quantity the
        /// row holds.
        /// </summary>
        public int RentalCount
        {
            get
            {
                var count = 0;
                foreach (var result in mScanViewModels.Where(vm => mCountHelper(vm, TruckLoadItemType.Rentals)))
                {
                    count += result.InventoryItemViewModel.TrackingInformationViewModels.Count;
                }

                return count;
            }
        }

        public bool RentalErrorsExist =>
            mErrorsExistHelper(mScanViewModels, TruckLoadItemType.Rentals);

        private TimsRelayCommand mSaveCommand;
        /// <summary>
        /// The command can execute only while the list holds at least one row (_CanSave), error
        /// rows included; the stricter all-success check happens when it runs.
        /// </summary>
        public TimsRelayCommand SaveCommand
        {
            get
            {
                return mSaveCommand ?? (mSaveCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name), true))
                    {
                        // The check covers the whole list, not only the visible tab, so an error
                        // row on another tab, or a row still InProgress or Pending, also blocks
                        // saving. Accepting the question runs _Save; declining releases the lock.
                        if (mScanViewModels.All(vm => vm.State == BarcodeScanStateType.Success))
                        {
                            DialogManager.Show(new DialogQuestion()
                            {
                                IsYesNoAlert = true,
                                Message = "Save all scans?",
                                Title = "Save",
                                AcceptAction = _Save,
                                DeclineAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mSaveCommand.Name))
                            });
                        }
                        else
                        {
                            SendOkAlertMessage("Save", "Scans with errors must be resolved before you can save");
                            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSaveCommand.Name));
                        }
                    }
                }, _CanSave));
            }
        }

        private readonly string mLoadedUnloadedText;

        /// <summary>
        /// Reads the backing field; the ShowAllScans setter raises this property, so the filter
        /// label follows each change.
        /// </summary>
        public string ScanFilterText => mShowAllScans
            ? "Filter: All Scans"
            : "Filter: Only Error Scans";

        /// <summary>
        /// Builds a new list on each read, under the lock: rows on the current tab, either all of
        /// them or only the non-success ones, newest first. Bindings see changes only when
        /// ScanViewModels is raised, as BuildFilteredList and _UpsertScanViewModel do.
        /// </summary>
        public IList<TruckLoadUnloadBarcodeScanViewModel> ScanViewModels
        {
            get
            {
                lock (mScanListLock)
                {
                    // The error filter keeps every row whose State is not Success, so InProgress
                    // and Pending rows show under "Only Error Scans"; with both flags false the
                    // list is empty.
                    return mScanViewModels.Where(scan => scan.TruckLoadItemType == PageMode
                                                            && (ShowAllScans ||
                                                                (ShowErrorScans && scan.State != BarcodeScanStateType.Success)))
                                          .OrderByDescending(scan => scan.Index)
                                          .ToList();
                }
            }
        }

        public string SearchBarPlaceholderText => "Type or scan a barcode";

        /// <summary>
        /// Being static, this lock is shared by every instance of the view model, and it guards
        /// both the reads in ScanViewModels and the changes in _UpsertScanViewModel.
        /// </summary>
        private static readonly object mScanListLock = new object();
        /// <summary>
        /// Barcodes whose lookup returned more than one result; _TryHandleDuplicate checks it so
        /// that such a barcode can be looked up again without being flagged as a duplicate.
        /// </summary>
        public readonly List<string> mBarcodesWithMultipleResults;
        private readonly IList<TruckLoadUnloadBarcodeScanViewModel> mScanViewModels;
        /// <summary>
        /// The row waiting on a user choice from _ResolveScan; when Refresh later receives an
        /// Inventory, _LoadData feeds it to _HandleResults as that row's single result.
        /// </summary>
        private TruckLoadUnloadBarcodeScanViewModel mSavedViewModel;

        /// <summary>
        /// When passed as the location to _SearchBarcode, this value clears all location filters
        /// and switches the request to the common inventory source.
        /// </summary>
        private const string LOCATION_OVERRIDE = "LOCATION_OVERRIDE";

        private TimsRelayCommand<object> mSearchCommand;
        /// <summary>
        /// The parameter is a Barcode from a scanner, or null to use the typed FilterText. A
        /// non-null parameter of any other type makes the cast throw InvalidCastException.
        /// </summary>
        public override TimsRelayCommand<object> SearchCommand =>
            mSearchCommand ?? (mSearchCommand = new TimsRelayCommand<object>(barcode =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name), false))
                {
                    var scan = barcode != null
                        ? (Barcode)barcode
                        : new Barcode(FilterText);

                    // With a Bluetooth scanner the search text is cleared and focus returned to
                    // the search bar, so the next scan lands in an empty field.
                    if (ViewModelHelper.LocalSettings.UseBluetoothScanner)
                    {
                        FilterText = string.Empty;

                        SendMessageOnUiThread(new FocusMessage
                        {
                            FieldName = "SearchBar"
                        });
                    }

                    // Without a connection no row is created at all; the user only gets the alert.
                    if (Connectivity.IsConnected)
                    {
                        // A null location and no matching item make _SearchBarcode send its
                        // default request, searching every match kind for the barcode text.
                        _PerformLookup(scan, null, null);
                    }
                    else
                    {
                        SendOkAlertMessage("Barcode Search", "Unable to connect to the network. Please connect to a wireless network and try again.");
                    }
                }
            }));

        private bool mShowAllScans;
        /// <summary>
        /// The setter raises ScanFilterText each time it runs, even when Set finds the value
        /// unchanged.
        /// </summary>
        public bool ShowAllScans
        {
            get { return mShowAllScans; }
            set
            {
                Set(ref mShowAllScans, value);

                RaisePropertyChanged(() => ScanFilterText);
            }
        }

        private bool mShowErrorScans;
        public bool ShowErrorScans
        {
            get { return mShowErrorScans; }
            set { Set(ref mShowErrorScans, value); }
        }

        private TimsRelayCommand<object> mTabCommand;
        public TimsRelayCommand<object> TabCommand
        {
            get
            {
                // The parameter must be a boxed TruckLoadItemType, or the cast throws. Switching
                // tabs also changes where later scans land, because _PerformLookup gives each new
                // row the current PageMode as its tab.
                return mTabCommand ?? (mTabCommand = new TimsRelayCommand<object>(newMode =>
                {
                    var pageMode = (TruckLoadItemType) newMode;
                    if (pageMode != PageMode)
                    {
                        PageMode = pageMode;
                        BuildFilteredList();
                    }
                }));
            }
        }

        /// <summary>
        /// Only raises ScanViewModels on the main thread; the getter redoes the filtering from the
        /// current tab and filter flags.
        /// </summary>
        public void BuildFilteredList()
        {
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                RaisePropertyChanged(() => ScanViewModels);
            });
        }

        /// <summary>
        /// After the base refresh, an Inventory passed back to the page completes the row held in
        /// mSavedViewModel; save availability is then re-evaluated.
        /// </summary>
        public override void Refresh(object data)
        {
            base.Refresh(data);

            var inventory = data as Inventory;
            if (inventory != null)
            {
                _LoadData(inventory);
            }
            else
            {
                var cylinder = data as Cylinder;
                if (cylinder != null)
                {
                    _LoadData(cylinder);
                }
            }

            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// These properties are computed on read, so raising them on the main thread is enough for
        /// the tab labels to recount from the current list.
        /// </summary>
        public void UpdateTabsText()
        {
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                RaisePropertyChanged(() => CylinderCount);
                RaisePropertyChanged(() => RentalCount);
                RaisePropertyChanged(() => HardgoodCount);

                RaisePropertyChanged(() => CylinderErrorsExist);
                RaisePropertyChanged(() => RentalErrorsExist);
                RaisePropertyChanged(() => HardgoodErrorsExist);
            });
        }
        #endregion Commands

        #region Helpers

        // This func tests to see if there are any errors for the given item type
        private readonly Func<IEnumerable<TruckLoadUnloadBarcodeScanViewModel>, TruckLoadItemType, bool> mErrorsExistHelper =
            (vmList, type) => vmList.Any(scan => scan.TruckLoadItemType == type
                                                     && !scan.IsMatch
                                                     && !scan.IsMatchInProgress);

        /// <summary>
        /// A row counts only when it has an item view model, is matched and sits on the given tab;
        /// unmatched or still matching rows add nothing to the counts.
        /// </summary>
        private readonly Func<TruckLoadUnloadBarcodeScanViewModel, TruckLoadItemType, bool> mCountHelper =
            (vm, type) => vm.InventoryItemViewModel != null
                          && vm.IsMatch
                          && vm.TruckLoadItemType == type;

        /// <summary>
        /// True as soon as any row exists, error rows included; it gates SaveCommand and also
        /// decides whether leaving the page asks for confirmation.
        /// </summary>
        private bool _CanSave()
        {
            return mScanViewModels.Any();
        }

        /// <summary>
        /// Classifies a lookup result into the row's final state: null means a service error, no
        /// data means not found, several results mean one of the multiple-match errors, and one
        /// result becomes a success only if its item type fits the row's tab. The row is then
        /// upserted, replacing its in-progress copy by Id. A failed lookup from _SearchBarcode
        /// arrives as a one-item list whose description carries the failure message, so it takes
        /// the single-result path.
        /// </summary>
        private void _HandleResults(List<Inventory> results, TruckLoadUnloadBarcodeScanViewModel viewModel)
        {
            var duplicateBarcode = false;
            var hasInvResults = results.HasData();
            // hasInvResults is captured before the item-scanning filter, so when that filter
            // empties the list none of the branches below fires and the item-specific not-found
            // error set inside it stands.
            var hasNoInvResults = results == null;

            if (hasInvResults && mIsItemScanning)
            {
                // In item-scanning mode only results with the tied item's supplier-part survive,
                // e.g. a barcode matching three parts keeps just the one being scanned for.
                results = results.Where(result =>
                {
                    var sp = DataFormatter.FormatSupplierPart(result.Supplier, result.Part);
                    return sp.Matches(DataFormatter.FormatSupplierPart(mInventoryItem.Supplier, mInventoryItem.Part));
                }).ToList();

                if (!results.HasData())
                {
                    // Means we could not find an item returned by lastTruckItems or readyForLoadItems from the data lookup
                    viewModel.State = BarcodeScanStateType.Error;
                    viewModel.ErrorType = mScanningForTruckLoad
                        ? BarcodeScanErrorType.BarcodeNotFoundForTruckLoadItem
                        : BarcodeScanErrorType.BarcodeNotFoundForTruckUnloadItem;
                }
            }

            if (results.HasData())
            {
                _TrimResultsByMatchPriority(results);
            }

            if (!hasInvResults || hasNoInvResults)
            {
                viewModel.State = BarcodeScanStateType.Error;
                
                if (hasNoInvResults)
                {
                    viewModel.ErrorType = BarcodeScanErrorType.ServiceCallError;
                    viewModel.ErrorTypeToString =
                        "Unable to connect to the network. Please connect to a wireless network and try again.";
                }
                else
                {
                    viewModel.ErrorType = BarcodeScanErrorType.BarcodeNotFound;
                }
            }
            else if (results.Count > 1)
            {
                // The barcode is remembered whatever branch follows, so a later lookup of it is
                // not rejected by _TryHandleDuplicate.
                mBarcodesWithMultipleResults.Add(viewModel.Barcode);

                // When all results share one item type, the tab check runs first: three gas
                // results on the Cylinders tab become MultipleCylinderMatches, while the same
                // three on the Rentals tab become InvalidTypeForCurrentTab and are not stored on
                // the row.
                if (results.All(matchResult => matchResult.ItemType == results[0].ItemType))
                {
                    _TrySetErrorTypeMessage(viewModel, results[0].ItemType);
                    if (viewModel.State != BarcodeScanStateType.Error)
                    {
                        viewModel.UpdateSearchResults(results);
                        viewModel.State = BarcodeScanStateType.Error;

                        if (results[0].ItemType == ItemType.Gas)
                        {
                            viewModel.ErrorType = BarcodeScanErrorType.MultipleCylinderMatches;
                        }
                        else if (results[0].ItemType == ItemType.Rental)
                        {
                            viewModel.ErrorType = BarcodeScanErrorType.MultipleRentalMatches;
                        }
                        else
                        {
                            viewModel.ErrorType = BarcodeScanErrorType.MultipleMatches;
                        }
                    }
                }
                else
                {
                    // Results of mixed item types are stored so that _ResolveScan can offer one
                    // prompt per distinct type.
                    viewModel.UpdateSearchResults(results);
                    viewModel.State = BarcodeScanStateType.Error;
                    viewModel.ErrorType = BarcodeScanErrorType.MultipleItemTypeMatches;
                }
            }
            else if (results.Count == 1)
            {
                var matchingResult = results.Single();

                // A single result starts as Pending and becomes a successful match only if the tab
                // check below finds its item type valid for the tab.
                viewModel.State = BarcodeScanStateType.Pending;
                viewModel.UpdateSearchResults(results);

                // Any fee is re-typed as Fee, which _TrySetErrorTypeMessage's default branch
                // always rejects, so a fee result ends as an error row.
                if (matchingResult.FeeType != FeeType.None)
                {
                    matchingResult.ItemType = ItemType.Fee;
                }
                else if (matchingResult.ItemType == ItemType.EmptyCylinder)
                {
                    matchingResult.ItemType = ItemType.EmptyCylinder;
                }

                // Pending here becomes Success only if the tab check leaves the state alone; a
                // type that does not fit the tab turns the row into an error.
                _TrySetErrorTypeMessage(viewModel, matchingResult.ItemType);
                if (viewModel.State != BarcodeScanStateType.Error)
                {
                    viewModel.State = BarcodeScanStateType.Success;
                }
            }

            #region Sound

            // Any row left in the Error state by the branches above plays the alert sound once.
            if (viewModel.State == BarcodeScanStateType.Error)
            {
                Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
            }

            #endregion Sound

            if (!duplicateBarcode)
            {
                // Replaces the row's earlier copy by Id; when the row succeeded it may instead
                // merge into an existing successful row with the same supplier-part.
                _UpsertScanViewModel(viewModel);
            }
        }

        private void _LoadData(Cylinder cylinder)
        {
        }

        /// <summary>
        /// The item returned to the page is treated as the single lookup result for the saved row,
        /// so it goes through the same tab check and merge as a fresh scan.
        /// </summary>
        private void _LoadData(Inventory item)
        {
            if (mSavedViewModel != null)
            {
                _HandleResults(new List<Inventory> { item }, mSavedViewModel);
            }
        }

        /// <summary>
        /// Preloaded items go straight in as successful scans with an empty barcode, on the tab of
        /// their item type and with the quantity they came with, so they merge by supplier-part
        /// with any later matching scan.
        /// </summary>
        private void _LoadItem(Inventory item)
        {
            mScanCounter++;

            var scanViewModel = new TruckLoadUnloadBarcodeScanViewModel(string.Empty)
            {
                ListItemTappedCommand = ListItemTappedCommand,
                Index = mScanCounter,
                TruckLoadItemType = _TruckLoadItemTypeOf(item.ItemType)
            };

            // The quantity comes from the item itself, loaded or unloaded by the truck direction
            // fixed in the constructor.
            var quantityLoadedUnloaded = mScanningForTruckLoad ? item.QuantityLoaded : item.QuantityUnloaded;
            scanViewModel.UpdateSearchResults(new List<Inventory> { item });
            scanViewModel.InventoryItemViewModel.SetQuantityLoadedUnloaded(quantityLoadedUnloaded);
            // Success is set before the upsert so the supplier-part merge in _UpsertScanViewModel
            // applies to preloaded rows too.
            scanViewModel.State = BarcodeScanStateType.Success;
            _UpsertScanViewModel(scanViewModel);
        }

        /// <summary>
        /// The tab an item type is listed on: gas on Cylinders, rentals on Rentals, anything else
        /// on Hardgoods.
        /// </summary>
        private static TruckLoadItemType _TruckLoadItemTypeOf(ItemType itemType)
        {
            return itemType == ItemType.Gas
                ? TruckLoadItemType.Cylinders
                : itemType == ItemType.Rental
                    ? TruckLoadItemType.Rentals
                    : TruckLoadItemType.Hardgoods;
        }

        /// <summary>
        /// Adds an InProgress row on the current tab at once, so the user sees the scan, then
        /// searches on a background task; _HandleResults runs on that task and its upsert marshals
        /// back to the main thread, replacing the placeholder by Id.
        /// </summary>
        private void _PerformLookup(Barcode barcode, string location, Inventory matchingInventoryItem)
        {
            mScanCounter++;

            var newScanViewModel = new TruckLoadUnloadBarcodeScanViewModel(barcode.PrimaryBarcode)
            {
                ListItemTappedCommand = ListItemTappedCommand,
                Index = mScanCounter,
                State = BarcodeScanStateType.InProgress,
                TruckLoadItemType = PageMode
            };

            if (matchingInventoryItem != null)
            {
                newScanViewModel.UpdateSearchResults(new List<Inventory> { matchingInventoryItem });
            }

            // Passing true lets a barcode already in mBarcodesWithMultipleResults be looked up
            // again; a duplicate found here has already been added as an error row, so no lookup
            // runs.
            if (!_TryHandleDuplicate(newScanViewModel, barcode.PrimaryBarcode, true))
            {
                _UpsertScanViewModel(newScanViewModel);

                Task.Run(async () =>
                {
                    var results = await _SearchBarcode(barcode, location, matchingInventoryItem);

                    _HandleResults(results, newScanViewModel);
                });
            }
        }

        /// <summary>
        /// Every multiple-match branch stores the row in mSavedViewModel so that an Inventory
        /// passed to Refresh can complete it; every dialog path clears IsSelected.
        /// </summary>
        private void _ResolveScan(TruckLoadUnloadBarcodeScanViewModel scanViewModel)
        {
            switch (scanViewModel.ErrorType)
            {
                case BarcodeScanErrorType.MultipleRentalMatches:
                {
                    mSavedViewModel = scanViewModel;

                    // The only prompt is "Discard scan", mapped to null; TryGetValue also leaves
                    // asset null for an unknown key, so any choice from this sheet discards the
                    // row.
                    var assetDictionary = new Dictionary<string, Inventory>();
                    assetDictionary.Add("Discard scan", null);

                    DialogManager.Show(new DialogActionSheet()
                    {
                        Title = $"Barcode: {scanViewModel.Barcode}",
                        Prompts = assetDictionary.Keys.ToList(),
                        SelectedActionString = selectedAction =>
                        {
                            scanViewModel.IsSelected = false;

                            Inventory asset;
                            assetDictionary.TryGetValue(selectedAction, out asset);
                            if (asset == null)
                            {
                                Discard(scanViewModel);
                            }
                        },
                        CancelledAction = () =>
                        {
                            scanViewModel.IsSelected = false;
                        }
                    });
                    break;
                }
                case BarcodeScanErrorType.MultipleCylinderMatches:
                {
                    mSavedViewModel = scanViewModel;

                    DialogManager.Show(new DialogActionSheet()
                    {
                        Title = $"Barcode: {scanViewModel.Barcode}",
                        Prompts = new List<string>()
                        {
                            "Choose cylinder",
                            "Discard scan"
                        },
                        SelectedAction = selectedAction =>
                        {
                            scanViewModel.IsSelected = false;

                            // Choosing the cylinder only re-stores the row in mSavedViewModel; the
                            // row itself changes when Refresh later passes an Inventory to
                            // _LoadData.
                            if (selectedAction == 0)
                            {
                                mSavedViewModel = scanViewModel;
                            }
                            else if (selectedAction == 1)
                            {
                                Discard(scanViewModel);
                            }
                        },
                        CancelledAction = () =>
                        {
                            scanViewModel.IsSelected = false;
                        }
                    });
                    break;
                }
                case BarcodeScanErrorType.MultipleMatches:
                {
                    mSavedViewModel = scanViewModel;

                    DialogManager.Show(new DialogActionSheet()
                    {
                        Title = $"Barcode: {scanViewModel.Barcode}",
                        Prompts = new List<string>()
                        {
                            "Pick correct match from list",
                            "Discard scan"
                        },
                        SelectedAction = selectedAction =>
                        {
                            scanViewModel.IsSelected = false;

                            // As with cylinders, choosing a match only keeps the row saved;
                            // "Discard scan" removes it from the list.
                            if (selectedAction == 0)
                            {
                                mSavedViewModel = scanViewModel;
                            }
                            else if (selectedAction == 1)
                            {
                                Discard(scanViewModel);
                            }
                        },
                        CancelledAction = () =>
                        {
                            scanViewModel.IsSelected = false;
                        }
                    });
                    break;
                }
                case BarcodeScanErrorType.MultipleItemTypeMatches:
                {
                    mSavedViewModel = scanViewModel;

                    // One prompt per distinct item type, keyed by its description, plus "Discard
                    // scan" mapped to Undefined; Dictionary.Add throws if two keys come out equal.
                    var itemTypes = scanViewModel.SearchResults.Select(item => item.ItemType).Distinct();

                    var promptDictionary = new Dictionary<string, ItemType>();
                    foreach (var itemType in itemTypes)
                    {
                        promptDictionary.Add(itemType.ToDescription(), itemType);
                    }
                    promptDictionary.Add("Discard scan", ItemType.Undefined);

                    DialogManager.Show(new DialogActionSheet()
                    {
                        Title = $"Barcode: {scanViewModel.Barcode}",
                        Prompts = promptDictionary.Keys.ToList(),
                        SelectedActionString = selectedActionString =>
                        {
                            scanViewModel.IsSelected = false;

                            var type = promptDictionary[selectedActionString];
                            if (type == ItemType.Undefined)
                            {
                                Discard(scanViewModel);
                                return;
                            }

                            // The row is set InProgress so that an Error set by
                            // _TrySetErrorTypeMessage can be detected. For results gas, gas,
                            // rental: picking Rental leaves one match, which must pass the tab and
                            // duplicate checks before _HandleResults; picking Gas leaves two,
                            // which _HandleResults classifies as multiple matches.
                            scanViewModel.State = BarcodeScanStateType.InProgress;

                            var matchingResults = scanViewModel.SearchResults.Where(result => result.ItemType == type).ToList();
                            if (matchingResults.Count == 1)
                            {
                                _TrySetErrorTypeMessage(scanViewModel, type);
                                // The duplicate check passes false here, so being in the
                                // multiple-results list does not exempt the barcode; a duplicate
                                // becomes a DuplicateBarcode error row instead.
                                if (scanViewModel.State == BarcodeScanStateType.InProgress
                                    && !_TryHandleDuplicate(scanViewModel, scanViewModel.Barcode, false))
                                {
                                    _HandleResults(matchingResults, scanViewModel);
                                }
                            }
                            else
                            {
                                _HandleResults(matchingResults, scanViewModel);
                            }
                        },
                        CancelledAction = () =>
                        {
                            scanViewModel.IsSelected = false;
                        }
                    });
                    break;
                }
                default:
                {
                    var inventoryItemViewModel = scanViewModel.InventoryItemViewModel;
                    var hasTrackingInformation = inventoryItemViewModel != null
                                                 && inventoryItemViewModel.TrackingInformationViewModels.HasData();

                    // A row with more than one tracking entry lets the user drop the whole item or
                    // one tracked identifier; otherwise a yes/no question discards the whole row.
                    if (hasTrackingInformation && scanViewModel.InventoryItemViewModel.TrackingInformationViewModels.Count > 1)
                    {
                        var prompts = new List<string> { "Item" };
                        prompts.AddRange(scanViewModel.InventoryItemViewModel.TrackingInformationViewModels
                            .Select(vm => vm.PrimaryIdentifierToDisplayString));

                        DialogManager.Show(new DialogActionSheet()
                        {
                            Title = "Discard",
                            Prompts = prompts,
                            SelectedActionString = selectedActionString =>
                            {
                                if (selectedActionString == "Item")
                                {
                                    Discard(scanViewModel);
                                    return;
                                }

                                // Only the first tracking entry whose display string matches the
                                // chosen prompt is discarded; the list and tab counts are then
                                // re-raised on the main thread.
                                scanViewModel.DiscardBarcode(scanViewModel.InventoryItemViewModel.TrackingInformationViewModels
                                    .FirstOrDefault(vm => vm.PrimaryIdentifierToDisplayString.Matches(selectedActionString)));

                                ThreadCoordinator.BeginInvokeOnMainThread(() =>
                                {
                                    RaisePropertyChanged(() => ScanViewModels);
                                    UpdateTabsText();
                                });

                                scanViewModel.IsSelected = false;
                            },
                            CancelledAction = () =>
                            {
                                scanViewModel.IsSelected = false;
                            }
                        });
                    }
                    else
                    {
                        DialogManager.Show(new DialogQuestion()
                        {
                            IsYesNoAlert = true,
                            Message = "Would you like to discard this scan?",
                            Title = "Discard Scan",
                            AcceptAction = () => Discard(scanViewModel),
                            DeclineAction = () =>
                            {
                                scanViewModel.IsSelected = false;
                            }
                        });
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Builds one inventory request for the barcode across cylinder barcodes, rental serial and
        /// rental numbers, supplier-parts and associated items; the Cylinders tab searches the
        /// location source, other tabs the common source.
        /// </summary>
        private async Task<List<Inventory>> _SearchBarcode(Barcode barcode, string location, Inventory matchingInventoryItem)
        {
            var inventoryItems = new List<Inventory>();

            var matchIventoryRequest = new MatchingInventoryRequest
            {
                SearchText = barcode.PrimaryBarcode,
                GasLocation = location,
                HardgoodLocation = location,
                IncludeMedicalData = false,
                RentalLocation = location,
                RetrieveMatchingInventoryType = RetrieveMatchingInventoryType.CylinderBarcode
                                                | RetrieveMatchingInventoryType.RentalSerialNumber
                                                | RetrieveMatchingInventoryType.SupplierPart
                                                | RetrieveMatchingInventoryType.AssociatedItems
                                                | RetrieveMatchingInventoryType.RentalNumber,
                InventorySource = PageMode == TruckLoadItemType.Cylinders
                                  ? InventorySource.Location
                                  : InventorySource.Common
            };

            // Barcodes longer than two characters also try a formatted serial match: "AB" does
            // not, "ABC" does.
            if (barcode.PrimaryBarcode.Length > 2)
            {
                matchIventoryRequest.RetrieveMatchingInventoryType |=
                    RetrieveMatchingInventoryType.SerialBarcodeFormattedMatch;
            }

            // The override clears every location filter; otherwise a non-blank location together
            // with a matching item narrows the search to a formatted serial match on that item's
            // supplier-part. The only call in this class passes a null location, so neither branch
            // applies there.
            if (string.Equals(location, LOCATION_OVERRIDE))
            {
                // History - do not limit to a specific location
                matchIventoryRequest.GasLocation = string.Empty;
                matchIventoryRequest.RentalLocation = string.Empty;
                matchIventoryRequest.HardgoodLocation = string.Empty;

                matchIventoryRequest.InventorySource = InventorySource.Common;
            }
            else if (!string.IsNullOrWhiteSpace(location)
                     &&
                     matchingInventoryItem != null)
            {
                matchIventoryRequest.RetrieveMatchingInventoryType = RetrieveMatchingInventoryType.SerialBarcodeFormattedMatch;
                matchIventoryRequest.InventorySource = InventorySource.Common;
                matchIventoryRequest.SearchText =
                    DataFormatter.FormatSupplierPart(matchingInventoryItem.Supplier, matchingInventoryItem.Part);
            }

            // ConfigureAwait(false) lets the rest of this method, and the _HandleResults call
            // after it, run off the main thread; row changes reach the UI through
            // _UpsertScanViewModel's dispatch.
            var result = await InventoryManager.RetrieveMatchingInventory(matchIventoryRequest).ConfigureAwait(false);

            // A successful call with no value leaves the empty list, which _HandleResults reports
            // as BarcodeNotFound; a failed call becomes one placeholder item carrying the failure
            // message.
            if (result.Success
                &&
                result.Value != null)
            {
                inventoryItems = result.Value;
            }
            else if (!result.Success)
            {
                inventoryItems = new List<Inventory>
                {
                    new Inventory
                    {
                        Description = result.Message,
                        Supplier = string.Empty,
                        Part = string.Empty
                    }
                };
            }

            return inventoryItems;
        }

        private void _TrimResultsByMatchPriority(List<Inventory> results)
        {
            var trimByMatchingSupplierPart = new List<Inventory>();
            if (trimByMatchingSupplierPart.Any())
            {
                results.RemoveRange(trimByMatchingSupplierPart);
            }
        }

        /// <summary>
        /// A duplicate is an existing row on the same tab whose tracking entries include the
        /// barcode. It is flagged unless the barcode is in mBarcodesWithMultipleResults and the
        /// caller passed true. A flagged row is upserted as a DuplicateBarcode error with the alert
        /// sound, and true tells the caller to stop.
        /// </summary>
        private bool _TryHandleDuplicate(TruckLoadUnloadBarcodeScanViewModel newScanViewModel, string primaryBarcode,
            bool ignoreIfInMultipleList = false)
        {
            var hasDuplicate = false;

            var duplicate = mScanViewModels.FirstOrDefault(existingScanViewModel =>
                existingScanViewModel.TruckLoadItemType == newScanViewModel.TruckLoadItemType
                && existingScanViewModel.InventoryItemViewModel != null
                && existingScanViewModel.InventoryItemViewModel.TrackingInformationViewModels.HasData()
                && existingScanViewModel.InventoryItemViewModel.TrackingInformationViewModels.Any(trackingInfo =>
                    primaryBarcode.Matches(trackingInfo.PrimaryIdentifier)));

            var associationPending = mBarcodesWithMultipleResults.Any(barcode => barcode.Matches(primaryBarcode));
            if (duplicate != null)
            {
                if (!associationPending || !ignoreIfInMultipleList)
                {
                    newScanViewModel.State = BarcodeScanStateType.Error;
                    newScanViewModel.ErrorType = BarcodeScanErrorType.DuplicateBarcode;
                    _UpsertScanViewModel(newScanViewModel);
                    Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                    hasDuplicate = true;
                }
            }

            return hasDuplicate;
        }

        private void _TrySetErrorTypeMessage(TruckLoadUnloadBarcodeScanViewModel viewModel, ItemType itemType)
        {
            // The message is built up front but applied only when the type does not fit the tab; a
            // fitting type leaves the row untouched, which is why callers compare State after the
            // call.
            var errorTypeMessage = $"{itemType.ToDescription()} item not valid on {viewModel.TruckLoadItemType.ToDescription()} tab";

            switch (itemType)
            {
                case ItemType.Gas:
                    if (viewModel.TruckLoadItemType != TruckLoadItemType.Cylinders)
                    {
                        viewModel.State = BarcodeScanStateType.Error;
                        viewModel.ErrorType = BarcodeScanErrorType.InvalidTypeForCurrentTab;
                        viewModel.ErrorTypeToString = errorTypeMessage;
                    }
                    break;
                case ItemType.Hardgood:
                case ItemType.EmptyCylinder:
                    if (viewModel.TruckLoadItemType != TruckLoadItemType.Hardgoods)
                    {
                        viewModel.State = BarcodeScanStateType.Error;
                        viewModel.ErrorType = BarcodeScanErrorType.InvalidTypeForCurrentTab;
                        viewModel.ErrorTypeToString = errorTypeMessage;
                    }
                    break;
                case ItemType.Rental:
                    if (viewModel.TruckLoadItemType != TruckLoadItemType.Rentals)
                    {
                        viewModel.State = BarcodeScanStateType.Error;
                        viewModel.ErrorType = BarcodeScanErrorType.InvalidTypeForCurrentTab;
                        viewModel.ErrorTypeToString = errorTypeMessage;
                    }
                    break;
                // Any other item type, Fee included, is always an error on every tab; ErrorType is
                // left as it was and only the text is set.
                default:
                    viewModel.State = BarcodeScanStateType.Error;
                    viewModel.ErrorTypeToString = $"{itemType.ToDescription()} item not allowed";
                    break;
            }
        }

        /// <summary>
        /// Runs on the main thread under the lock: the row's old copy is removed by Id, and unless
        /// onlyRemove is set a successful row merges into the first other successful row with a
        /// matching supplier-part, otherwise it is appended. Removing first stops a row from
        /// merging with itself. Then the list, tab counts and save state are refreshed.
        /// </summary>
        private void _UpsertScanViewModel(TruckLoadUnloadBarcodeScanViewModel viewModel, bool onlyRemove = false)
        {
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                lock (mScanListLock)
                {
                    var existing = mScanViewModels.FirstOrDefault(vm => viewModel.Id == vm.Id);
                    if (existing != null)
                    {
                        mScanViewModels.Remove(existing);
                    }

                    if (!onlyRemove)
                    {
                        TruckLoadUnloadBarcodeScanViewModel match = null;
                        if (viewModel.State == BarcodeScanStateType.Success)
                        {
                            // E.g. a preloaded row for part X and a later successful scan of X:
                            // the scan merges into the preloaded row instead of adding a second
                            // row for X.
                            match = mScanViewModels.FirstOrDefault(vm => vm.State == BarcodeScanStateType.Success
                                                                         &&
                                                                         vm.SupplierPart.Matches(
                                                                             viewModel.SupplierPart.FormatSupplierPart()));
                        }
                        if (match != null)
                        {
                            match.MergeExistingViewModel(viewModel);
                        }
                        else
                        {
                            mScanViewModels.Add(viewModel);
                        }
                    }
                }

                RaisePropertyChanged(() => ScanViewModels);
                UpdateTabsText();

                SaveCommand.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// Saves each matched row's item view model, then goes back with the list; SaveCommand runs
        /// this only after confirming that every row is successful.
        /// </summary>
        private void _Save()
        {
            foreach (var vm in mScanViewModels.Where(vm => vm.IsMatch))
            {
                vm.InventoryItemViewModel.Save();
            }

            // In item-scanning mode the caller gets the plain Inventory items; in list mode it
            // gets the item view models.
            if (mIsItemScanning)
            {
                Back(mScanViewModels.Where(vm => vm.IsMatch)
                                    .Select(vm => vm.InventoryItemViewModel.InventoryItem)
                                    .ToList());
            }
            else
            {
                Back(mScanViewModels.Where(vm => vm.IsMatch)
                    .Select(vm => vm.InventoryItemViewModel)
                    .ToList());
            }
        }

        #endregion Helpers

        #region Properties

        protected override string ConfirmBackMessage => $"Cancel truck {(mScanningForTruckLoad ? "load" : "unload")} scanning?";

        /// <summary>
        /// Leaving asks for confirmation only while at least one row exists, errors included.
        /// </summary>
        protected override bool ConfirmOnBack => _CanSave();

        protected IConnectivity Connectivity => mConnectivity.Value;
        /// <summary>
        /// Each dependency is resolved lazily on first use, through the property above it.
        /// </summary>
        private readonly LazyDependency<IConnectivity> mConnectivity = new LazyDependency<IConnectivity>();

        protected IInventoryManager InventoryManager => mInventoryManager.Value;
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();

        protected ISound Sound => mSound.Value;
        private readonly LazyDependency<ISound> mSound = new LazyDependency<ISound>();

        #endregion Properties

        #region Overrides

        /// <summary>
        /// A remove-only upsert: the row leaves the list by Id, and the tab counts and save
        /// availability update on the main thread.
        /// </summary>
        protected void Discard(TruckLoadUnloadBarcodeScanViewModel scanViewModel)
        {
            _UpsertScanViewModel(scanViewModel, true);
        }

        #endregion Overrides
    }
}
