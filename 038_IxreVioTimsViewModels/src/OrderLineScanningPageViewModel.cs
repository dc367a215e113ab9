/*
 * Runs a page where serial or lot numbers are scanned or typed against one order line for one
 * direction, ship or return. Initialize must run first: it loads the line's valid tracking entries
 * for that direction as successful rows, records their keys and sets the required count. Each
 * search goes through PerformLookup, which turns repeats and over-picks into error rows at once.
 * Other scans get an in-progress row that a background task resolves, by a service search or
 * locally, before _HandleSearchResult marks it and adds or bumps a tracking entry on the order
 * line. Tapping a row discards it or resolves a multiple-lot match, Save persists the line, and
 * Cancel deletes only the entries added here.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Background lookups and the UI thread both change the row list, so changes take a lock and
    /// property notifications are posted to the main thread.
    /// </summary>
    public class OrderLineScanningPageViewModel : BaseScanningViewModel
    {
        #region Fields
        private TimsRelayCommand mCancelCommand;
        private TimsRelayCommand<object> mListItemTappedCommand;
        /// <summary>
        /// Display only: over-pick is decided by the order line's missing-tracking check, not by
        /// this number.
        /// </summary>
        private int mRequiredCount;
        private TimsRelayCommand mSaveCommand;
        /// <summary>
        /// Sum of quantities on successful rows, including rows loaded by Initialize; a bumped lot
        /// row adds its full quantity, so the total can exceed the number of rows.
        /// </summary>
        private int mScannedCount;
        /// <summary>
        /// Kept in insertion order; readers go through ScanViewModels, which returns a sorted copy.
        /// </summary>
        private List<OrderLineScanViewModel> mScanViewModels;
        private TimsRelayCommand<object> mSearchCommand;
        #endregion
        /// <summary>
        /// Counts searches from zero and gives each new row its Index, so the first scan gets 1 and
        /// later scans sort above earlier ones.
        /// </summary>
        private int mScanCount;
        private IOrderLineViewModel mOrderLineViewModel;
        /// <summary>
        /// Keys of the entries that were on the line before this page opened, so Cancel can tell
        /// them apart from entries added here.
        /// </summary>
        private List<Guid> mExistingTrackingInfoIds;
        /// <summary>
        /// Direction stamped on every new tracking entry and used by every filter over existing
        /// entries.
        /// </summary>
        private ShipOrReturn mShipOrReturn;
        #region Properties
        public TimsRelayCommand CancelCommand
        {
            get
            {
                // Cancel asks for confirmation first; declining releases the action lock so the
                // command can run again.
                return mCancelCommand ??
                       (mCancelCommand = new TimsRelayCommand(
                           () =>
                           {
                               if (ActionLockCoordinator.CanActionExecute(
                                   BuildActionUri(mCancelCommand.Name)))
                               {
                                   DialogManager.Show(new DialogQuestion
                                   {
                                       Title = "Cancel Scanning",
                                       Message = "Are you sure you want to cancel scanning?",
                                       IsYesNoAlert = true,
                                       DeclineAction =
                                           () =>
                                           {
                                               ActionLockCoordinator.UnlockAction(
                                                   BuildActionUri(mCancelCommand.Name));
                                           },
                                       AcceptAction =
                                           () =>
                                           {
                                               // Deletes only valid entries of this direction whose
                                               // key was not recorded at Initialize. ToList takes a
                                               // snapshot first, so the deletions do not alter the
                                               // sequence being iterated.
                                               foreach (var scannedInfoViewModel in mOrderLineViewModel
                                                                                        .TrackingInformationViewModels
                                                                                        .Where(
                                                                                            info =>
                                                                                               info.ValidityState == TrackingInfoValidityState.IsValid &&
                                                                                               info.ShipOrReturn == mShipOrReturn)
                                                                                        .Where(
                                                                                            trackingInformationViewModel =>
                                                                                               mExistingTrackingInfoIds
                                                                                                  .All(
                                                                                                      id =>
                                                                                                         id !=
                                                                                                         trackingInformationViewModel
                                                                                                            .UniqueKey)).ToList())
                                               {
                                                   mOrderLineViewModel
                                                       .DeleteTrackingInformation(
                                                           scannedInfoViewModel);
                                               }

                                               // Leaves without passing the order line back, unlike
                                               // Save.
                                               Back();
                                           }
                                   });
                               }
                           }));
            }
        }

        /// <summary>
        /// Holds both the typed search text and the primary barcode of a hardware scan;
        /// SearchCommand reads it when no barcode object is passed.
        /// </summary>
        private string mBarcode;

        public string FilterText
        {
            get { return mBarcode; }
            set { Set(ref mBarcode, value, false); }
        }

        public string GenericInformation
        {
            get
            {
                // For a return the direction comes first in upper case, giving "RETURN | "
                // followed by the supplier part; for a shipment the part is shown alone.
                if (mShipOrReturn == ShipOrReturn.Return
                    || mShipOrReturn == ShipOrReturn.Return)
                {
                    return mShipOrReturn.ToString().ToUpper() + " | " + mOrderLineViewModel.SupplierPart;
                }
                return mOrderLineViewModel.SupplierPart;
            }
        }

        /// <summary>
        /// Set by Initialize from the order line; switches the duplicate, repeat and multiple-match
        /// rules from serials to lots.
        /// </summary>
        public bool IsLotTrackedLine { get; set; }

        public TimsRelayCommand<object> ListItemTappedCommand
        {
            get
            {
                // Tapping a row offers a lot choice for a multiple-match row and a yes/no discard
                // prompt for any other row; each path releases the action lock when its dialog
                // closes.
                return
                   mListItemTappedCommand ??
                   (
                      mListItemTappedCommand =
                         new TimsRelayCommand<object>(tappedViewModel =>
                         {
                             if (ActionLockCoordinator.CanActionExecute(
                                     BuildActionUri(mListItemTappedCommand.Name)))
                             {
                                 var localViewModel = (OrderLineScanViewModel) tappedViewModel;

                                 // Shared discard path: for a successful row the tracking entry is
                                 // also deleted from the order line, and its quantity is taken off
                                 // the scanned total.
                                 Action discardErrorScanViewModel = () =>
                                 {
                                     localViewModel.IsSelected = false;
                                     ActionLockCoordinator.UnlockAction(
                                         BuildActionUri(mListItemTappedCommand.Name));
                                     var scanViewModel = localViewModel;
                                     if (scanViewModel.State == OrderLineScanState.Success)
                                     {
                                         mOrderLineViewModel.DeleteTrackingInformation(
                                             scanViewModel.TrackingInfoViewModel);
                                     }

                                     // The row is found again by Id under the lock, because a
                                     // background lookup may have replaced or removed it since the
                                     // tap.
                                     lock (mScannedLinesLock)
                                     {
                                         var viewModelToRemove =
                                             mScanViewModels.FirstOrDefault(vm => vm.Id == scanViewModel.Id);
                                         if (viewModelToRemove != null)
                                         {
                                             if (viewModelToRemove.State == OrderLineScanState.Success)
                                             {
                                                 // A row without a tracking entry counts as 1; a lot
                                                 // row bumped to quantity "3" takes 3 off the total.
                                                 var quantity = viewModelToRemove
                                                                        .TrackingInfoViewModel?.Quantity
                                                                ?? 1.ToString();

                                                 var quantityInt = Convert.ToInt32(quantity.ToDecimal());
                                                 mScannedCount -= quantityInt;
                                             }

                                             mScanViewModels.Remove(viewModelToRemove);

                                             // As with every other update here, the change
                                             // notifications are posted to the main thread.
                                             ThreadCoordinator.BeginInvokeOnMainThread(() =>
                                             {
                                                 RaisePropertyChanged(() => ScanViewModels);
                                                 RaisePropertyChanged(() => ScannedCount);
                                             });
                                         }
                                     }
                                 };

                                 if (localViewModel.ErrorType == OrderLineScanErrorType.MultipleMatches)
                                 {
                                     var index = 0;
                                     // The choices are the lots the found items hold at their locations.
                                     var lotList = ModelTranslator.TranslateInventoryItemsToLots(localViewModel.MatchedItems);
                                     // Each lot is keyed by its list position, which matches the
                                     // index of its button; the discard button takes the next
                                     // index and maps to null. With two lots, choices 0 and 1 pick
                                     // a lot and 2 discards.
                                     var lotDictionary = new Dictionary<int, LotTrackingInformationResponse>();
                                     foreach (var item in lotList)
                                     {
                                         lotDictionary.Add(index, item);
                                         index++;
                                     }

                                     var buttonList = lotList.Select(lot => lot.LotNumber).ToList();
                                     buttonList.Add("Discard Scan");
                                     lotDictionary.Add(index, null);

                                     DialogManager.Show(new DialogActionSheet
                                     {
                                         Title = "Choose TIMS Lot Number",
                                         Prompts = buttonList,
                                         SelectedAction = selectedAction =>
                                         {
                                             // selectedAction is used as the prompt index, so a
                                             // null entry means the discard button.
                                             if (lotDictionary[selectedAction] == null)
                                             {
                                                 discardErrorScanViewModel();
                                             }
                                             else
                                             {
                                                 // The row takes the chosen lot's number and its
                                                 // manufacturer's lot number, which the first found
                                                 // item may not hold.
                                                 localViewModel.MatchedItems[0].SearchText = lotDictionary[selectedAction].LotNumber;
                                                 // The first found item, now carrying the chosen lot
                                                 // number, becomes the new tracking entry; a null
                                                 // result leaves the row in its error state.
                                                 var scannedInfoViewModel =
                                                     mOrderLineViewModel.AddTrackingInfoViewModel(
                                                         localViewModel.MatchedItems[0]);
                                                 if (scannedInfoViewModel != null)
                                                 {
                                                     scannedInfoViewModel.SecondaryIdentifier = lotDictionary[selectedAction].ManufacturerLotNumber;
                                                     scannedInfoViewModel.ShipOrReturn = mShipOrReturn;
                                                     localViewModel.Barcode = scannedInfoViewModel.ExtendedDisplayString;
                                                     localViewModel.TrackingInfoViewModel =
                                                         scannedInfoViewModel;
                                                     localViewModel.ErrorType = OrderLineScanErrorType.None;
                                                     localViewModel.State = OrderLineScanState.Success;
                                                     // A chosen lot counts as one scan, the same as a
                                                     // direct success in _HandleSearchResult.
                                                     mScannedCount++;
                                                     ThreadCoordinator.BeginInvokeOnMainThread(() =>
                                                     {
                                                         RaisePropertyChanged(() => ScannedCount);
                                                         RaisePropertyChanged(() => RequiredCount);
                                                     });
                                                     // The row keeps its Id, so the upsert replaces it in
                                                     // place of appending a second copy.
                                                     _UpsertScanViewModel(localViewModel);
                                                 }
                                             }

                                             // Runs after either outcome, including a discard,
                                             // which has already released the lock itself.
                                             ActionLockCoordinator.UnlockAction(
                                                     BuildActionUri(mListItemTappedCommand.Name));
                                         },
                                         CancelledAction = () =>
                                         {
                                             ActionLockCoordinator.UnlockAction(
                                                     BuildActionUri(mListItemTappedCommand.Name));
                                         }
                                     });
                                 }
                                 else
                                 {
                                     // Every row other than a multiple-match one, whether it
                                     // succeeded or failed, gets this prompt.
                                     DialogManager.Show(new DialogQuestion
                                     {
                                         Title = "Discard Scan",
                                         Message = "Do you want to discard this scan?",
                                         IsYesNoAlert = true,
                                         DeclineAction =
                                             () =>
                                             {
                                                 // Declining also clears the tapped row's selection.
                                                 ActionLockCoordinator.UnlockAction(
                                                     BuildActionUri(mListItemTappedCommand.Name));
                                                 ((OrderLineScanViewModel) tappedViewModel).IsSelected = false;
                                             },
                                         AcceptAction = discardErrorScanViewModel
                                     });
                                 }
                             }
                         })
                  );
            }
        }

        public string RequiredCount
        {
            // A line needing four entries shows "Required: 4".
            get { return string.Format("Required: {0}", mRequiredCount); }
        }

        public TimsRelayCommand SaveCommand
        {
            get
            {
                // Enabled only while _CanSave finds a matched row; it saves the order line and
                // returns it to the previous page.
                return mSaveCommand ??
                       (mSaveCommand =
                           new TimsRelayCommand(() =>
                           {
                               if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name)))
                               {
                                   mOrderLineViewModel.Save();
                                   Back(mOrderLineViewModel.OrderLine);
                               }
                           }, _CanSave));
            }
        }

        public string ScannedCount
        {
            get { return string.Format("Scanned: {0}", mScannedCount); }
        }

        /// <summary>
        /// Sorted copy made under the lock, newest scan first. Rows from Initialize have Index
        /// values counting up from int.MinValue, so they stay below every new scan. Changes must go
        /// to mScanViewModels, not to this copy.
        /// </summary>
        public IList<OrderLineScanViewModel> ScanViewModels
        {
            get
            {
                lock (mScannedLinesLock)
                    return mScanViewModels.OrderByDescending(scan => scan.Index).ToList();
            }
        }

        public string SearchBarPlaceholderText
        {
            get { return "Type or scan a barcode"; }
        }

        public override TimsRelayCommand<object> SearchCommand
        {
            get
            {
                return mSearchCommand ??
                       (mSearchCommand = new TimsRelayCommand<object>(barcode =>
                       {
                           if (ActionLockCoordinator.CanActionExecute(
                                   BuildActionUri(mSearchCommand.Name),
                                   false))
                           {
                               // A hardware scan passes a Barcode; a typed search passes null and
                               // uses the text already entered through FilterText.
                               if (barcode != null)
                               {
                                   mBarcode = ((Barcode) barcode).PrimaryBarcode;
                               }


                               mScanCount++;
                               // Copied before the Bluetooth branch clears FilterText, which
                               // writes the same field.
                               var tempBarcode = mBarcode;

                               // With a Bluetooth scanner the field is emptied and focus goes back
                               // to the search bar, ready for the next scan.
                               if (ViewModelHelper.LocalSettings.UseBluetoothScanner)
                               {
                                   FilterText = string.Empty;
                                   SendMessageOnUiThread(new FocusMessage
                                   {
                                       FieldName = "SearchBar"
                                   });
                               }

                               PerformLookup(tempBarcode);
                           }
                       }));
            }
        }

        public bool ShowRequiredScannedCount { get; set; }

        #endregion

        #region Public Members

        /// <summary>
        /// Counts a row only when its IsMatch is set; _UpsertScanViewModel re-evaluates this after
        /// each row change.
        /// </summary>
        public bool _CanSave()
        {
            return mScanViewModels.Any(scanViewModel => scanViewModel.IsMatch);
        }

        public void Initialize(Tuple<IOrderLineViewModel,ShipOrReturn> data)
        {
            // The row list is reset on every call before existing entries are loaded.
            mScanViewModels = new List<OrderLineScanViewModel>();
            mOrderLineViewModel = data.Item1;
            mShipOrReturn = data.Item2;

            // Preloaded rows count up from int.MinValue, so they sort below all new scans, whose
            // Index starts at 1.
            var index = int.MinValue;
            mExistingTrackingInfoIds = new List<Guid>();
            foreach (var viewModel in mOrderLineViewModel.TrackingInformationViewModels.Where(
                vm => vm.ValidityState == TrackingInfoValidityState.IsValid &&
                      vm.ShipOrReturn == mShipOrReturn))
            {
                // Scans already on the line count toward the scanned total from the start.
                // Quantity is a string, so a null, cleared or non-numeric value adds 0.
                mScannedCount += Convert.ToInt32(viewModel.Quantity.ToDecimal());
                mExistingTrackingInfoIds.Add(viewModel.UniqueKey);
                // Preloaded rows share the tap command, so they can be discarded too, which
                // deletes their tracking entry from the line.
                _UpsertScanViewModel(
                    new OrderLineScanViewModel(viewModel.ExtendedDisplayString)
                    {
                        ListItemTappedCommand = ListItemTappedCommand,
                        State = OrderLineScanState.Success,
                        ErrorType = OrderLineScanErrorType.None,
                        Index = index,
                        TrackingInfoViewModel = viewModel,
                        ScannedBarcode = viewModel.PrimaryIdentifier
                    });
                index++;
            }

            // On lot lines that print ships and returns, the required count is the cylinder count
            // for this direction; a return on such a line uses CylindersReturned in place of the
            // ordered quantity.
            if (mOrderLineViewModel.OrderLine.IsLotTracked)
            {
                PageTitle = "Scan Lot Number";
                IsLotTrackedLine = true;
                ShowRequiredScannedCount = true;
                mRequiredCount = Convert.ToInt32(mOrderLineViewModel.OrderLine.QuantityOrdered);
                if (mOrderLineViewModel.OrderLine.PrintShipsReturns)
                {
                    mRequiredCount = mShipOrReturn == ShipOrReturn.Return
                                         ? Convert.ToInt32(mOrderLineViewModel.OrderLine.CylindersReturned)
                                         : Convert.ToInt32(mOrderLineViewModel.OrderLine.CylindersShipped);
                }
            }
            else
            {
                // Serial lines always require the ordered quantity.
                PageTitle = "Scan Serial Number";
                ShowRequiredScannedCount = true;
                mRequiredCount = Convert.ToInt32(mOrderLineViewModel.OrderLine.QuantityOrdered);
            }

            ShowBackIcon = false;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// The serial check spans every valid entry on the order line in both directions, not only
        /// the rows on this page; lot lines always get false.
        /// </summary>
        private bool _Duplicate(List<Inventory> value, string barcode)
        {
            var isDuplicate = false;
            var recordCheck = value.First();
            // A serial already on the line is a duplicate; a repeated lot adds to its row instead.
            if (!IsLotTrackedLine)
            {
                isDuplicate = mOrderLineViewModel.TrackingInformationViewModels.Any(info => info.ValidityState == TrackingInfoValidityState.IsValid &&
                                                                                           info.PrimaryIdentifier.StringsNullTrimMatchIgnoreCase(barcode));
            }
            return isDuplicate;
        }

        /// <summary>
        /// Static, so a single lock serves every instance of this class.
        /// </summary>
        private static readonly object mOverPickLock = new object();

        /// <summary>
        /// Checks run in a fixed order: authorization failure, then call failure or empty result,
        /// then over-pick, multiple lots, duplicate serial, and finally success. Every outcome ends
        /// with an upsert of the row.
        /// </summary>
        private async Task _HandleSearchResult(Result<List<Inventory>> retrieveResult, OrderLineScanViewModel viewModel)
        {
            if (retrieveResult.ErrorCode == ErrorCode.AuthorizationFailure)
            {
                viewModel.ErrorType = OrderLineScanErrorType.AuthorizationFailure;
                viewModel.State = OrderLineScanState.Error;
            }
            else if (retrieveResult.Success)
            {
                if (retrieveResult.Value != null && retrieveResult.Value.Any())
                {
                    // Checked again because other lookups may have added entries since
                    // PerformLookup made its own check.
                    if (_IsOverPick())
                    {
                        viewModel.ErrorType = OrderLineScanErrorType.OverPick;
                        viewModel.State = OrderLineScanState.Error;
                    }
                    else if (IsLotTrackedLine && retrieveResult.Value.Count > 1)
                    {
                        // The found items are kept on the row so the user can pick a lot by
                        // tapping it.
                        viewModel.MatchedItems = retrieveResult.Value;
                        viewModel.ErrorType = OrderLineScanErrorType.MultipleMatches;
                        viewModel.State = OrderLineScanState.Error;
                    }
                    else if (_Duplicate(retrieveResult.Value, viewModel.Barcode))
                    {
                        viewModel.ErrorType = OrderLineScanErrorType.DuplicateSerialNumber;
                        viewModel.State = OrderLineScanState.Error;

                    }
                    else
                    {
                        var shouldCreateNewItem = true;
                        if (IsLotTrackedLine)
                        {
                            // A repeated lot whose earlier row succeeded bumps that row in place
                            // of adding a new one: a quantity of "2" becomes "3" and the display
                            // string is refreshed. The new row leaves the list, and viewModel
                            // refers to the earlier row from here on. The search uses the sorted
                            // snapshot, so it runs outside the lock.
                            var alreadyScannedSuccessfullyModel = ScanViewModels.FirstOrDefault(
                                viewModels =>
                                   (viewModels.Barcode.Matches(viewModel.Barcode) ||
                                    viewModels.ScannedBarcode.Matches(viewModel.ScannedBarcode)) &&
                                   viewModels.State == OrderLineScanState.Success);
                            if (alreadyScannedSuccessfullyModel != null)
                            {
                                lock (mScannedLinesLock)
                                {
                                    mScanViewModels.Remove(viewModel);
                                }

                                shouldCreateNewItem = false;
                                viewModel = alreadyScannedSuccessfullyModel;

                                var quantity = Convert.ToInt32(viewModel.TrackingInfoViewModel.Quantity.ToDecimal());
                                quantity++;
                                viewModel.TrackingInfoViewModel.Quantity = quantity.ToString();
                                viewModel.Barcode = viewModel.TrackingInfoViewModel.ExtendedDisplayString;
                            }
                        }

                        viewModel.ErrorType = OrderLineScanErrorType.None;
                        viewModel.State = OrderLineScanState.Success;

                        // A new entry is built from the first found item; if the order line
                        // returns null, the row is still marked successful but has no tracking
                        // entry.
                        if (shouldCreateNewItem)
                        {
                            var scannedInfoViewModel =
                                mOrderLineViewModel.AddTrackingInfoViewModel(retrieveResult.Value.First());
                            if (scannedInfoViewModel != null)
                            {
                                scannedInfoViewModel.ShipOrReturn = mShipOrReturn;
                                viewModel.Barcode = scannedInfoViewModel.ExtendedDisplayString;
                                viewModel.TrackingInfoViewModel = scannedInfoViewModel;

                            }
                        }

                        // A new entry and a bumped lot each add one to the total.
                        mScannedCount++;
                        ThreadCoordinator.BeginInvokeOnMainThread(() =>
                        {
                            RaisePropertyChanged(() => ScannedCount);
                            RaisePropertyChanged(() => RequiredCount);
                        });
                    }
                }
                else
                {
                    // A successful call that returns null or no items means the barcode was not
                    // found.
                    viewModel.ErrorType = OrderLineScanErrorType.NotFound;
                    viewModel.State = OrderLineScanState.Error;
                }
            }
            else
            {
                // The service message is kept on the row for display.
                viewModel.ErrorType = OrderLineScanErrorType.ServiceCallError;
                viewModel.ErrorTypeToString = retrieveResult.Message;
                viewModel.State = OrderLineScanState.Error;
            }

            // A row that is not yet in the list, such as the one built for a repeated lot, is
            // appended here.
            _UpsertScanViewModel(viewModel);
        }

        /// <summary>
        /// Over-pick means the order line no longer reports missing tracking information for this
        /// direction, so the required entries are already there.
        /// </summary>
        private bool _IsOverPick()
        {
            bool retVal;
            lock (mOverPickLock)
            {
                retVal = !mOrderLineViewModel.IsMissingTrackingInformation(mShipOrReturn);
            }
            return retVal;
        }

        private static readonly object mScannedLinesLock = new object();

        /// <summary>
        /// Runs on the caller's thread; only the service lookup moves to a background task.
        /// </summary>
        private void PerformLookup(string scannedBarcode)
        {
	        // Both the display barcode and the raw scan are compared, because a successful row's
	        // Barcode is replaced by its entry's display string.
	        var matchingScansFound = ScanViewModels
		        .Where(viewModels =>
			        viewModels.Barcode.StringsNullTrimMatchIgnoreCase(scannedBarcode) ||
			        viewModels.ScannedBarcode.StringsNullTrimMatchIgnoreCase(scannedBarcode))
		        .ToList();
            if (matchingScansFound.Any())
            {
                // A serial scanned before, and a lot whose earlier rows all failed, become a
                // Duplicate error row without any lookup.
                if (!IsLotTrackedLine || (IsLotTrackedLine && matchingScansFound.All(vm => vm.State == OrderLineScanState.Error)))
                {
                    _UpsertScanViewModel(new OrderLineScanViewModel(scannedBarcode)
                    {
                        ListItemTappedCommand = ListItemTappedCommand,
                        State = OrderLineScanState.Error,
                        ErrorType = OrderLineScanErrorType.Duplicate,
                        Index = mScanCount
                    });
                    return;
                }
            }

            if (IsLotTrackedLine)
            {
                // A lot that already has a successful row skips the lookup; a one-item result
                // built from that row is handled directly, which bumps the row's quantity.
                if (matchingScansFound.Any(viewModel => viewModel.State == OrderLineScanState.Success))
                {
                    if (_TryHandleOverPick(scannedBarcode))
                        return;
                    var scanViewModel = new OrderLineScanViewModel(scannedBarcode)
                    {
                        ListItemTappedCommand = ListItemTappedCommand,
                        Index = mScanCount,
                        State = OrderLineScanState.MatchInProgress
                    };

                    // Not awaited, but _HandleSearchResult contains no await, so it finishes
                    // before this method returns.
                    _HandleSearchResult(new Result<List<Inventory>>
                    {
                        Success = true,
                        Value = _ScanToLotItem(
                            matchingScansFound.First(vm => vm.State == OrderLineScanState.Success))
                    }, scanViewModel);
                    return;
                }
            }

            // A new scan first gets an in-progress row, so the list shows it while the lookup
            // runs.
            if (!_TryHandleOverPick(scannedBarcode))
            {
                var viewModel = new OrderLineScanViewModel(scannedBarcode)
                {
                    ListItemTappedCommand = ListItemTappedCommand,
                    Index = mScanCount,
                    State = OrderLineScanState.MatchInProgress
                };

                _UpsertScanViewModel(viewModel);
                Task.Run(async () =>
                {

                    // When the line's validation level needs no verification, the scan is accepted
                    // as an item built from the order line without a service call; otherwise the
                    // service search runs for this direction.
                    var retrieveResult =
                        !mOrderLineViewModel.TrackingInfoValidationLevel.VerificationRequired()
                            ? new Result<List<Inventory>>
                            {
                                Success = true,
                                Value = _ScanToItem(scannedBarcode)
                            }
                            : await mOrderLineViewModel.ExecuteTrackingInfoSearch(scannedBarcode, mShipOrReturn);

                    await _HandleSearchResult(retrieveResult, viewModel);
                });
            }
        }

        /// <summary>
        /// The line's item carrying the scanned serial or lot number in its search text.
        /// </summary>
        private List<Inventory> _ScanToItem(string scannedBarcode)
        {
            var orderLine = mOrderLineViewModel.OrderLine;
            return new List<Inventory>
            {
                new Inventory { Supplier = orderLine.Supplier, Part = orderLine.Part, ItemType = orderLine.ItemType, SearchText = scannedBarcode }
            };
        }

        /// <summary>
        /// Uses the earlier row's entry identifier, or the raw scan when that row has no entry.
        /// </summary>
        private List<Inventory> _ScanToLotItem(OrderLineScanViewModel existingViewModel)
        {
            return _ScanToItem(existingViewModel.TrackingInfoViewModel?.PrimaryIdentifier ?? existingViewModel.ScannedBarcode);
        }

        /// <summary>
        /// Returns true after adding an OverPick error row, so callers stop handling the scan.
        /// </summary>
        private bool _TryHandleOverPick(string scannedBarcode)
        {
            var retVal = false;
            if (_IsOverPick())
            {
                retVal = true;
                _UpsertScanViewModel(new OrderLineScanViewModel(scannedBarcode)
                {
                    ListItemTappedCommand = ListItemTappedCommand,
                    State = OrderLineScanState.Error,
                    ErrorType = OrderLineScanErrorType.OverPick,
                    Index = mScanCount
                });
            }
            return retVal;
        }

        /// <summary>
        /// A match by Id is removed and the new object is appended at the end; list position does
        /// not matter because ScanViewModels sorts by Index. Afterwards the Save command's enabled
        /// state and the list are refreshed on the main thread.
        /// </summary>
        private void _UpsertScanViewModel(OrderLineScanViewModel viewModel)
        {
            lock (mScannedLinesLock)
            {
                var existingModel = mScanViewModels.FirstOrDefault(vm => vm.Id == viewModel.Id);
                if (existingModel != null)
                {
                    mScanViewModels.Remove(existingModel);
                    mScanViewModels.Add(viewModel);
                }
                else
                    mScanViewModels.Add(viewModel);
            }
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                SaveCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => ScanViewModels);
            });
        }

        #endregion
    }
}
