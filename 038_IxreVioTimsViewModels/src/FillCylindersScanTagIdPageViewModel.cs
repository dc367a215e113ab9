/*
 * Runs the scan-and-fill screen for one item's cylinders: each scanned tag ID or manufacturer
 * serial number becomes a list entry that is looked up through the cylinder manager, checked
 * against the item passed to the constructor, filled when every check passes, and otherwise left
 * in an error state that a tap can resolve. Entry points are SearchCommand for new scans,
 * ListItemTappedCommand for resolving errors, the volume popup commands, and Refresh on return
 * from the list or attach-tag pages. All of these paths meet in _HandleSearchCylindersResult,
 * which validates and then fills. The entry list, the scan and fill counters and a running
 * replenish request are shared state. The list is guarded by one lock, and the replenish request
 * is sent only once, from ConfirmBack.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.Interfaces.Sound;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Lookups run on background tasks, while counters and property notifications are pushed to the
    /// main thread through ThreadCoordinator.
    /// </summary>
    public class FillCylindersScanTagIdPageViewModel
        : BaseScanningViewModel,
        IPopupPageViewModel
    {
        /// <summary>
        /// The cylinder passed in is the item being filled. Its supplier, part, lot, location and
        /// workflow data are copied onto every cylinder that gets filled, and scanned cylinders are
        /// compared against it.
        /// </summary>
        public FillCylindersScanTagIdPageViewModel(Cylinder cylinder)
        {
            ShowMenuIcon = true;
            ConfirmOnBack = true;
            ShowAllScans = true;
            PageTitle = "Fill | Scan";
            mScanViewModels = new List<FillCylinderScanViewModel>();
            mCylinder = cylinder;
            mScanIndexCount = 0;
            // Delegates to the base type before any scan is taken.
            TrySetGeoCoordinates();
        }

        /// <summary>
        /// Closes the volume popup, asking first when the entered volume differs from the value
        /// recorded when the popup opened.
        /// </summary>
        public TimsRelayCommand CancelPopupCommand
        {
            get
            {
                return mCancelPopupCommand
                    ?? (mCancelPopupCommand = new TimsRelayCommand(
                                () =>
                                {
                                    // Every command in this type checks its own action lock first,
                                    // so a repeated tap while an action is running is ignored
                                    // until the lock is released.
                                    if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mCancelPopupCommand.Name)))
                                        return;

                                    // mPopupOriginalVolume is set in _TogglePopup(true), so an
                                    // untouched popup closes at once without the question.
                                    if (!string.Equals(mVolume, mPopupOriginalVolume))
                                    {
                                        DialogManager.Show(new DialogQuestion
                                        {
                                            Title = "Cancel",
                                            Message = "Cancel and lose any changes?",
                                            IsYesNoAlert = true,
                                            AcceptAction = _CancelPopup,
                                            DeclineAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mCancelPopupCommand.Name))
                                        });
                                    }
                                    else
                                    {
                                        _CancelPopup();
                                    }
                                }));
            }
        }

        /// <summary>
        /// Enables the save button only while the validation engine returns no violation for the
        /// current volume text.
        /// </summary>
        public bool CanSavePopupExecute =>
            MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ValidateVolume(mVolume) == null;

        public string FillCount =>
            $"Filled: {mFillCount}";

        /// <summary>
        /// Shares mTagId with TagId, so the search bar text and the value used by SearchCommand are
        /// the same string.
        /// </summary>
        public string FilterText
        {
            get { return mTagId; }
            set { Set(ref mTagId, value); }
        }

        /// <summary>
        /// Falls back to an empty string when the formatter returns null; the detail variant below
        /// concatenates directly instead.
        /// </summary>
        public string GenericInformation =>
            DataFormatter.FormatSupplierPart(mCylinder.Supplier, mCylinder.Part) ?? "";

        public string GenericInformationDetail =>
            DataFormatter.FormatSupplierPart(mCylinder.Supplier, mCylinder.Part) + "\n" + mCylinder.ItemDescription;

        /// <summary>
        /// Tapping an entry opens a resolution dialog only when the entry reports it can be
        /// resolved; other taps do nothing except release the lock.
        /// </summary>
        public TimsRelayCommand<object> ListItemTappedCommand
        {
            get
            {
                return mListItemTappedCommand
                    ?? (mListItemTappedCommand = new TimsRelayCommand<object>(
                                vm =>
                                {
                                    if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mListItemTappedCommand.Name)))
                                        return;

                                    // The command parameter is expected to be a scan entry; the
                                    // list binds each entry's own ListItemTappedCommand to this
                                    // same command.
                                    var viewModel = (FillCylinderScanViewModel)vm;

                                    if (viewModel.CanBeResolved)
                                    {
                                        _ResolveScan(viewModel);
                                    }

                                    // Released with a delay whether or not a dialog was shown.
                                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mListItemTappedCommand.Name));
                                }));
            }
        }

        /// <summary>
        /// Id of the entry sent to the attach-tag page; _LoadCylinder uses it on return to find and
        /// retry that entry.
        /// </summary>
        public Guid? SavedViewModelId { get; set; }

        /// <summary>
        /// Saves the volume typed into the popup onto the entry that raised VolumeRequired and runs
        /// validation and fill again for that entry.
        /// </summary>
        public TimsRelayCommand SavePopupCommand
        {
            get
            {
                return mSavePopupCommand ?? (mSavePopupCommand = new TimsRelayCommand(
                    async () =>
                    {
                        if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mSavePopupCommand.Name)))
                            return;

                        // The popup is closed before the fill runs, so the following awaits happen
                        // with the popup already dismissed.
                        _TogglePopup(false);

                        // Parses the text with the item's DecimalsInVolume as the decimal count.
                        // The non-zero volume then lets _ValidateCylinder pass its VolumeRequired
                        // check on this second pass.
                        mFillCylinderScanViewModel.Cylinder.CylinderVolume = mVolume.ToDecimal(Convert.ToInt32(mCylinder.DecimalsInVolume));
                        mFillCylinderScanViewModel.State = FillCylinderScanState.MatchInProgress;

                        // A synthetic successful result with the entry's own cylinder reuses the
                        // normal validate-then-fill path instead of looking the cylinder up again.
                        await _HandleSearchCylindersResult(
                                                    new Result<Cylinder>{Success = true, Value = mFillCylinderScanViewModel.Cylinder},
                                                    mFillCylinderScanViewModel, false);

                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSavePopupCommand.Name));
                    },
                    () => CanSavePopupExecute));
            }
        }

        public string ScanCount => $"Scanned: {mScanCount}";

        /// <summary>
        /// Returns a new list built under the lock, so callers can iterate it while background
        /// lookups keep changing the underlying list.
        /// </summary>
        public IList<FillCylinderScanViewModel> ScanViewModels
        {
            get
            {
                lock (mScannedLinesLock)
                {
                    // Because && binds tighter than ||, an entry is kept when all scans are shown,
                    // or when error scans are shown and the entry is in Error state. Sorting by
                    // Index in descending order puts the newest scan first, so the list order of
                    // mScanViewModels does not matter.
                    return mScanViewModels.Where(scan => ShowAllScans || ShowErrorScans && scan.State == FillCylinderScanState.Error)
                                          .OrderByDescending(scan => scan.Index) // most recent at top)
                                          .ToList();
                }
            }
        }

        /// <summary>
        /// The placeholder text is looked up by the current search mode, so every mode value must
        /// have an entry in that table.
        /// </summary>
        public string SearchBarPlaceholderText => CoreConstants.CylinderSearchBarPlaceholderTexts[mSearchMode];

        /// <summary>
        /// Handles one scan, from the scanner (a Barcode parameter) or typed into the search bar (a
        /// null parameter, using mTagId). It validates the format, then starts a tag ID or
        /// manufacturer lookup, or records a format-error entry.
        /// </summary>
        public override TimsRelayCommand<object> SearchCommand
        {
            get
            {
                return mSearchCommand ?? (mSearchCommand = new TimsRelayCommand<object>(
                    barcode =>
                    {
                        // Unlike the other commands, this check passes false as the second
                        // argument, and this command does not unlock its action.
                        if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name), false))
                            return;

                        if (barcode != null)
                        {
                            mTagId = ((Barcode)barcode).PrimaryBarcode;
                        }

                        // A local copy is taken because the main-thread block below may clear
                        // mTagId while validation and lookup still need the scanned value.
                        var localTagId = mTagId;

                        if (mSearchMode == CylinderSearchModeType.TagId)
                        {
                            // Tag IDs are reformatted to the configured tag format before
                            // validation and lookup; manufacturer serial numbers are used as
                            // scanned.
                            localTagId = localTagId.ApplyTagIdFormat(StaticConfiguration.Cylinder.TagFormatType);
                        }

                        // Counters and UI changes run on the main thread, queued after this point,
                        // while the lookup below continues on the current thread.
                        ThreadCoordinator.BeginInvokeOnMainThread(
                        () =>
                        {
                            mScanCount++;
                            // mScanIndexCount only grows and gives each entry its sort order.
                            // mScanCount is the visible count and goes down again when an entry is
                            // discarded.
                            mScanIndexCount++;

                            // With a Bluetooth scanner the search bar is cleared and refocused, so
                            // the next scan starts from an empty field.
                            if (ViewModelHelper.LocalSettings.UseBluetoothScanner)
                            {
                                mTagId = string.Empty;
                                RaisePropertyChanged(() => FilterText);
                                Messenger.Send(new FocusMessage(){FieldName = "SearchBar"});
                            }

                            RaisePropertyChanged(() => ScanCount);
                        });

                        // Tag IDs are checked with the tag-format rules. Manufacturer serial
                        // numbers are only checked for length. A null result means the value is
                        // acceptable.
                        var validationResult = mSearchMode == CylinderSearchModeType.TagId ?
                                                MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ValidateTagIdToSearch(localTagId, StaticConfiguration.Cylinder.TagFormatType) :
                                                CylinderStagingValidator.IsMfgSerialNumberValidLength(localTagId);

                        if (validationResult == null)
                        {
                            if (mSearchMode == CylinderSearchModeType.TagId)
                            {
                                _PerformLookupByTagId(localTagId);
                            }
                            else
                            {
                                _PerformLookupByMfg(localTagId);
                            }
                        }
                        else
                        {
                            // The violation message is cut right after the word "digits". For
                            // example, "Tag must be 10 digits (found 7)" becomes "Tag must be 10
                            // digits". An index of 0 or a missing word leaves the message
                            // unchanged.
                            var digitsIndex = validationResult.ViolationMessage.IndexOf("digits", StringComparison.Ordinal);

                            if (digitsIndex > 0)
                            {
                                validationResult.ViolationMessage = validationResult.ViolationMessage.Substring(0, digitsIndex + 6);
                            }

                            // A failed format check is not looked up. It is recorded straight away
                            // as an Error entry that holds only the scanned text as its barcode.
                            var cylinder = new Cylinder { Barcode = localTagId };

                            _UpsertScanViewModel(new FillCylinderScanViewModel(cylinder)
                            {
                                ListItemTappedCommand = ListItemTappedCommand,
                                State = FillCylinderScanState.Error,
                                ErrorType = FillCylinderScanErrorType.FormatError,
                                ErrorTypeToString = validationResult.ViolationMessage,
                                Index = mScanIndexCount
                            });

                            // Played without awaiting, so the command returns while the sound is
                            // still playing.
                            Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                        }
                    }));
            }
        }

        /// <summary>
        /// Changing the mode also raises notifications for the placeholder and mode label, because
        /// both are computed from it.
        /// </summary>
        public CylinderSearchModeType SearchMode
        {
            get { return mSearchMode; }
            set
            {
                Set(() => SearchMode, ref mSearchMode, value);
                RaisePropertyChanged(() => SearchBarPlaceholderText);
                RaisePropertyChanged(() => SearchModeText);
            }
        }

        public string SearchModeText => "Mode: " + SearchMode.ToDescription();

        /// <summary>
        /// Writes mTagId without raising a notification, unlike FilterText, so a bound search bar
        /// does not see changes made through this property.
        /// </summary>
        public string TagId
        {
            get { return mTagId; }
            set { mTagId = value; }
        }

        /// <summary>
        /// Set by the page; called on the main thread by _TogglePopup with the popup type and
        /// whether to show it.
        /// </summary>
        public Action<PopupType?, bool> TogglePopup { get; set; }

        /// <summary>
        /// The parameter is cast straight to CylinderSearchModeType, so the view must pass a value
        /// of that enum.
        /// </summary>
        public TimsRelayCommand<object> ToggleSearchModeCommand
        {
            get
            {
                return mToggleSearchModeCommand ?? (mToggleSearchModeCommand = new TimsRelayCommand<object>(
                    newMode =>
                    {
                        if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mToggleSearchModeCommand.Name)))
                            return;

                        SearchMode = (CylinderSearchModeType)newMode;
                        ActionLockCoordinator.UnlockAction(BuildActionUri(mToggleSearchModeCommand.Name));
                    }));
            }
        }

        /// <summary>
        /// Text that fails the length check for the item's DecimalsInVolume is not stored. The
        /// notification is still raised, so a bound field snaps back to the last accepted value.
        /// </summary>
        public string Volume
        {
            get { return mVolume; }
            set
            {
                if (MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ValidateVolumeLength(value, mCylinder.DecimalsInVolume) == null)
                {
                    Set(ref mVolume, value);
                }
                else
                {
                    RaisePropertyChanged(() => Volume);
                }

                // Raised in both branches because the save button's enabled state depends on the
                // stored volume.
                RaisePropertyChanged(() => CanSavePopupExecute);
            }
        }

        /// <summary>
        /// Raising ScanViewModels makes bindings call the getter again, which reapplies the
        /// ShowAllScans and ShowErrorScans filter.
        /// </summary>
        public override void BuildFilteredList()
        {
            ThreadCoordinator.BeginInvokeOnMainThread(() => RaisePropertyChanged(() => ScanViewModels));
        }

        /// <summary>
        /// Goes through the SearchMode property so the placeholder and mode label are refreshed
        /// too.
        /// </summary>
        public override void ChangeCylinderSearchMode(CylinderSearchModeType newSearchMode)
        {
            SearchMode = newSearchMode;
        }

        /// <summary>
        /// Only a Cylinder passed back from another page triggers _LoadCylinder; other data goes
        /// only to the base refresh.
        /// </summary>
        public override void Refresh(object data)
        {
            base.Refresh(data);

            if (data is Cylinder cylinder)
            {
                _LoadCylinder(cylinder);
            }
        }

        /// <summary>
        /// Asks for confirmation before leaving. If any fill succeeded, the accumulated replenish
        /// request is sent first, and leaving happens only when it succeeds.
        /// </summary>
        protected override void ConfirmBack()
        {
            DialogManager.Show(new DialogQuestion
            {
                IsYesNoAlert = true,
                Message = "Are you sure you are done filling cylinders for item " + DataFormatter.FormatSupplierPart(mCylinder.Supplier, mCylinder.Part) + "?",
                Title = "Confirm Done",
                AcceptAction = async () =>
                {
                    // Null means no fill succeeded in this session, so there is nothing to
                    // replenish and the page goes back at once.
                    if (mReplenishCylinderQuantitiesRequest != null)
                    {
                        UserDialogs.ShowLoading("Replenishing quantities...");

                        // All successful fills go out as one request. For example, three fills of
                        // 40, 40 and 20 send Quantity 3 and Volume 100.
                        var result = await CylinderManager.ReplenishQuantities(
                                                    new List<ReplenishQuantity> { mReplenishCylinderQuantitiesRequest },
                                                    InventoryAuditTransactionType.TePFill);

                        UserDialogs.HideLoading();

                        if (result.Success)
                        {
                            ActionLockCoordinator.UnlockAction(BackCommandActionUri);
                            Back();
                        }
                        else
                        {
                            DialogManager.Show(new DialogMessage
                            {
                                ButtonAcceptText = "OK",
                                Message = "Replenish quantities error: " + result.Message,
                                Title = "Error Replenishing Quantities"
                            });

                            // On failure the lock is released but Back is not called, so the user
                            // stays on the page with the request still pending and can try again.
                            ActionLockCoordinator.UnlockAction(BackCommandActionUri);
                        }
                    }
                    else
                    {
                        ActionLockCoordinator.UnlockAction(BackCommandActionUri);
                        Back();
                    }
                },
                DeclineAction = () => ActionLockCoordinator.UnlockAction(BackCommandActionUri)
            });
        }

        #region Private Methods

        /// <summary>
        /// Assigns the field directly, with no notification, and restores the volume recorded when
        /// the popup opened.
        /// </summary>
        private void _CancelPopup()
        {
            mVolume = mPopupOriginalVolume;
            _TogglePopup(false);
            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mCancelPopupCommand.Name));
        }

        /// <summary>
        /// Stamps the item's data onto the scanned cylinder, fills it as a quantity of one, and
        /// updates the entry, counters and replenish request from the result.
        /// </summary>
        private async Task<Result<Guid>> _Fill(FillCylinderScanViewModel viewModel)
        {
            viewModel.Cylinder.Supplier = mCylinder.Supplier;
            viewModel.Cylinder.Part = mCylinder.Part;
            viewModel.Cylinder.GasLotNumber = mCylinder.GasLotNumber.NullTrim();
            viewModel.Cylinder.LotExpirationDate = mCylinder.LotExpirationDate;
            viewModel.Cylinder.Location = mCylinder.Location;
            viewModel.Cylinder.ShelfLifeExpirationDate = mCylinder.ShelfLifeExpirationDate;
            // All of these fields come from the item passed to the constructor, so after a
            // DifferentItem resolution the cylinder is filled as this item.
            viewModel.Cylinder.WorkflowState = mCylinder.WorkflowState;

            var result = await CylinderManager.Fill(viewModel.Cylinder,1);

            if (result.Success)
            {
                // Only successful fills add to the replenish request and fill count, using the
                // cylinder's volume as it stands after the lookup or popup set it.
                _UpdateReplenishRequest(viewModel.Cylinder);

                viewModel.State = FillCylinderScanState.Success;
                mFillCount++;

                ThreadCoordinator.BeginInvokeOnMainThread(() => RaisePropertyChanged(() => FillCount));
            }
            else
            {
                viewModel.State = FillCylinderScanState.Error;

                DialogManager.Show(new DialogMessage
                                   {
                                       ButtonAcceptText = "OK",
                                       Message = "Fill cylinder error: " + result.Message,
                                       Title = "Error Filling Cylinder"
                                   });
            }

            // Upserted in both outcomes so the list shows the final Success or Error state.
            _UpsertScanViewModel(viewModel);

            return result;
        }

        /// <summary>
        /// Central step shared by fresh lookups, the volume popup, list-page returns and dialog
        /// resolutions. It loads the found cylinder into the entry, validates it, and fills it when
        /// no error was set.
        /// </summary>
        private async Task _HandleSearchCylindersResult(Result<Cylinder> searchResult, FillCylinderScanViewModel viewModel, bool isMfgSearch)
        {
            // An authorization failure is handed to the base handler and nothing else is done,
            // leaving the entry in its current state.
            if (TryHandleAuthorizationFailure(searchResult.ErrorCode,NavigateForward))
            {
                return;
            }

            if (searchResult.Success && searchResult.Value != null)
            {
                // ResetCylinder runs before validation, so the checks read the looked-up cylinder
                // and not the placeholder built from the scanned barcode.
                viewModel.ResetCylinder(searchResult.Value);

                _ValidateCylinder(viewModel);

                // _ValidateCylinder sets State to Error only on a failed check. Callers set
                // MatchInProgress beforehand, so an entry that failed earlier is cleared before it
                // is checked again.
                if (viewModel.State != FillCylinderScanState.Error)
                {
                    viewModel.MatchInProgressText = "Filling cylinder...";
                    viewModel.State = FillCylinderScanState.MatchInProgress;

                    _UpsertScanViewModel(viewModel);

                    await _Fill(viewModel);
                }
            }
            else
            {
                // A MultipleItemsFound failure marks the entry MultipleCylinders; any other
                // failure or empty value becomes a ServiceCallError that shows the service
                // message.
                if (searchResult.ValidationFailureType == ValidationFailureType.MultipleItemsFound)
                {
                    viewModel.ErrorType = isMfgSearch
                        ? FillCylinderScanErrorType.MultipleCylinders
                        : FillCylinderScanErrorType.MultipleCylinders;

                  viewModel.State = FillCylinderScanState.Error;
                  await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                }
                else
                {
                    viewModel.ErrorType = FillCylinderScanErrorType.ServiceCallError;
                    viewModel.ErrorTypeToString = searchResult.Message;
                    viewModel.State = FillCylinderScanState.Error;
                    await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                }
            }

            // Successful paths are upserted inside _Fill, so only error outcomes are stored here.
            if (viewModel.State == FillCylinderScanState.Error)
            {
                _UpsertScanViewModel(viewModel);
            }
        }

        /// <summary>
        /// Continues a scan after returning from another page. A pending multiple-match entry is
        /// filled with the chosen cylinder; otherwise an entry sent to attach tags is replaced by a
        /// fresh tag lookup.
        /// </summary>
        private void _LoadCylinder(Cylinder cylinder)
        {
            // Set by the MultipleCylinders dialog before navigating to the cylinder list, so the
            // cylinder received here is the one the user picked.
            if (mSavedViewModel != null)
            {
                mSavedViewModel.State = FillCylinderScanState.MatchInProgress;
                _HandleSearchCylindersResult(
                                    new Result<Cylinder>{Success = true, Value = cylinder},
                                    mSavedViewModel, false);

                // Cleared right away so a later Refresh does not apply another cylinder to the
                // same entry.
                mSavedViewModel = null;
                return;
            }

            if (SavedViewModelId.HasValue)
            {
                lock (mScannedLinesLock)
                {
                    // SavedViewModelId is left set after this lookup, so the same id is searched
                    // for on each later Refresh that brings a cylinder.
                    var viewModel = mScanViewModels.FirstOrDefault(scan => scan.Id == SavedViewModelId);

                    if (viewModel != null)
                    {
                        // The returned cylinder takes the entry's scanned barcode, which is the
                        // value looked up again below.
                        cylinder.Barcode = viewModel.Barcode;

                        // The old entry is removed before the lookup, so the duplicate check in
                        // _PerformLookupByTagId does not reject the same tag.
                        mScanViewModels.Remove(viewModel);

                        ThreadCoordinator.BeginInvokeOnMainThread(() => RaisePropertyChanged(() => ScanViewModels));

                        _PerformLookupByTagId(cylinder.Barcode);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an in-progress entry and then searches by manufacturer serial number on a
        /// background task.
        /// </summary>
        private void _PerformLookupByMfg(string mfgSerialNumber)
        {
            var viewModel = new FillCylinderScanViewModel(new Cylinder { Barcode = mfgSerialNumber })
                                {
                                    ListItemTappedCommand = ListItemTappedCommand, Index = mScanIndexCount,
                                    State = FillCylinderScanState.MatchInProgress
                                };

            _UpsertScanViewModel(viewModel);

            Task.Run(async () =>
            {
                var result = await _SearchCylindersByManufacturer(viewModel);

                // A false result means _SearchCylindersByManufacturer already recorded a duplicate
                // or multiple-match error on the entry, so only successful results move on to
                // validation and fill.
                if (result.Success)
                {
                    await _HandleSearchCylindersResult(result, viewModel, true);
                }
            });
        }

        /// <summary>
        /// Adds an in-progress entry for a tag ID and looks it up on a background task, after
        /// rejecting tags already in the list.
        /// </summary>
        private void _PerformLookupByTagId(string tagId)
        {
            // A tag already in the list, shown or not, is recorded as a Duplicate error and not
            // looked up again.
            bool isDuplicate;
            lock (mScannedLinesLock)
            {
                // The comparison ignores case under the current culture and looks at every stored
                // entry, including hidden and failed ones.
                isDuplicate = mScanViewModels.Any(viewModels => string.Equals(viewModels.Barcode, tagId, StringComparison.CurrentCultureIgnoreCase));
            }

            if (isDuplicate)
            {
                // The duplicate gets its own new entry instead of changing the existing one, so
                // both scans stay visible.
                var cylinder = new Cylinder { Barcode = tagId };

                _UpsertScanViewModel(new FillCylinderScanViewModel(cylinder)
                {
                    ListItemTappedCommand = ListItemTappedCommand,
                    State = FillCylinderScanState.Error,
                    ErrorType = FillCylinderScanErrorType.Duplicate,
                    Index = mScanIndexCount
                });

                Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");

                return;
            }

            var viewModel = new FillCylinderScanViewModel(new Cylinder { Barcode = tagId })
                                {
                                    ListItemTappedCommand = ListItemTappedCommand,
                                    Index = mScanIndexCount,
                                    State = FillCylinderScanState.MatchInProgress
                                };

            _UpsertScanViewModel(viewModel);

            // The task is not awaited; the entry's state and the list notifications report
            // progress.
            Task.Run(async () =>
                     {
                        var searchResult = await _SearchCylindersByTagId(viewModel);
                        await _HandleSearchCylindersResult(searchResult, viewModel, false);
                     });
        }

        /// <summary>
        /// Shows a dialog that fits the entry's error type. Each choice retries through
        /// _HandleSearchCylindersResult, navigates to pick or attach a cylinder, or discards the
        /// entry.
        /// </summary>
        private void _ResolveScan(FillCylinderScanViewModel fillCylinderScanViewModel)
        {
            // Retries validation and fill with the entry's current cylinder. Choices that change
            // status, supplier or part first call this so the next check sees the change.
            Func<Task> fillCylinderAction =
                async () =>
                {
                    fillCylinderScanViewModel.State = FillCylinderScanState.MatchInProgress;
                    await _HandleSearchCylindersResult(
                                    new Result<Cylinder>{Success = true, Value = fillCylinderScanViewModel.Cylinder},
                                    fillCylinderScanViewModel, false);
                };

            // Removes the entry by Id and lowers the visible scan count; the Index counter is left
            // unchanged. If the entry is already gone, nothing happens.
            Action discardAction = () =>
                                    {
                                        lock (mScannedLinesLock)
                                        {
                                            var viewModel = mScanViewModels.FirstOrDefault(vm => vm.Id == fillCylinderScanViewModel.Id);

                                            if (viewModel != null)
                                            {
                                                mScanViewModels.Remove(viewModel);
                                                mScanCount -= 1;

                                                ThreadCoordinator.BeginInvokeOnMainThread(
                                                    () =>
                                                    {
                                                        RaisePropertyChanged(() => ScanViewModels);
                                                        RaisePropertyChanged(() => ScanCount);
                                                    });
                                            }
                                        }
                                    };

            switch (fillCylinderScanViewModel.ErrorType)
            {
                case FillCylinderScanErrorType.MultipleCylinders:
                    DialogManager.Show(new DialogQuestion
                           {
                               ButtonAcceptText = "YES",
                               ButtonDeclineText = "NO",
                               ButtonNeutralText = "DISCARD",
                               Message = TextLibrary.MultipleCylindersTitleMessage.Item2,
                               Title = TextLibrary.MultipleCylindersTitleMessage.Item1,
                               NeutralAction = () => discardAction(),
                               AcceptAction = async () =>
                                              {
                                                  // Kept so _LoadCylinder can finish this entry when
                                                  // the list page returns the chosen cylinder through
                                                  // Refresh.
                                                  mSavedViewModel = fillCylinderScanViewModel;
                                                  // The candidates were stored on the entry by
                                                  // _SearchCylindersByManufacturer when more than one
                                                  // cylinder matched.
                                                  NavigateForward(DestinationMappings.CylinderListPage, fillCylinderScanViewModel.Cylinders.ToList());
                                              }

                           });

                    break;

                case FillCylinderScanErrorType.VolumeRequired:

                    DialogManager.Show(new DialogQuestion
                                    {
                                        ButtonAcceptText = "YES",
                                        ButtonDeclineText = "NO",
                                        ButtonNeutralText = "DISCARD",
                                        Message = "Volume is required for this cylinder, would you like to enter it now?",
                                        Title = "Enter Volume",
                                        NeutralAction = () => discardAction(),
                                        AcceptAction = () =>
                                                        {
                                                            // Fills the popup with the default volume worked out
                                                            // during the lookup, for example the item's
                                                            // SpecialFactor when the cylinder's volume was zero.
                                                            // The "G" format writes it in its shortest general
                                                            // form.
                                                            Volume = fillCylinderScanViewModel.Cylinder.FillCylinderDefaultVolume.ToString("G");
                                                            mFillCylinderScanViewModel = fillCylinderScanViewModel;
                                                            // Opening records Volume as the original value, so
                                                            // cancelling right away closes the popup without
                                                            // asking.
                                                            _TogglePopup(true);
                                                        }
                                    });

                    break;

                case FillCylinderScanErrorType.ServiceCallError:

                    // OK only closes the dialog and leaves the entry in its error state; the
                    // decline button discards it.
                    DialogManager.Show(new DialogQuestion
                                       {
                                           ButtonAcceptText = "OK",
                                           ButtonDeclineText = "DISCARD",
                                           Message = fillCylinderScanViewModel.ErrorTypeToString,
                                           Title = "Web Service Error",
                                           DeclineAction = () => discardAction()
                                       });

                    break;

                case FillCylinderScanErrorType.AtCustomerSite:

                    DialogManager.Show(new DialogQuestion
                                    {
                                        ButtonAcceptText = "YES",
                                        ButtonDeclineText = "NO",
                                        ButtonNeutralText = "DISCARD",
                                        Message = "Cylinder status is customer site.  Perform adjustment? ",
                                        Title = "Adjust Status",
                                        NeutralAction = () => discardAction(),
                                        AcceptAction = async () =>
                                                        {
                                                            // With its status set to EmptyInventory, the
                                                            // cylinder no longer matches the CustomerSite check
                                                            // on the retry.
                                                            fillCylinderScanViewModel.Cylinder.CylinderStatus = CylinderStatusType.EmptyInventory;
                                                            await fillCylinderAction();
                                                        }
                                    });
                    break;

                case FillCylinderScanErrorType.DifferentItem:

                    DialogManager.Show(new DialogQuestion
                                    {
                                        ButtonAcceptText = "YES",
                                        ButtonDeclineText = "NO",
                                        ButtonNeutralText = "DISCARD",
                                        Message = "Change item from " + DataFormatter.FormatSupplierPart(fillCylinderScanViewModel.Supplier, fillCylinderScanViewModel.Part) + "?",
                                        Title = "Change Item",
                                        NeutralAction = () => discardAction(),
                                        AcceptAction = async () =>
                                                        {
                                                            // Copying the item's supplier and part onto the
                                                            // cylinder lets it pass the DifferentItem check on
                                                            // the retry.
                                                            fillCylinderScanViewModel.Cylinder.Supplier = mCylinder.Supplier;
                                                            fillCylinderScanViewModel.Cylinder.Part = mCylinder.Part;
                                                            await fillCylinderAction();
                                                        }
                                    });
                    break;

                case FillCylinderScanErrorType.HasBeenFilled:

                    DialogManager.Show(new DialogQuestion
                                    {
                                        ButtonAcceptText = "YES",
                                        ButtonDeclineText = "NO",
                                        ButtonNeutralText = "DISCARD",
                                        Message = "Cylinder has already been filled for this item.  Continue?",
                                        Title = "Cylinder Filled",
                                        NeutralAction = () => discardAction(),
                                        AcceptAction = async () =>
                                                        {
                                                            // The HasBeenFilled check requires FilledInventory
                                                            // status, so setting EmptyInventory lets the retry
                                                            // go past it.
                                                            fillCylinderScanViewModel.Cylinder.CylinderStatus = CylinderStatusType.EmptyInventory;
                                                            await fillCylinderAction();
                                                        }
                                    });
                    break;

                case FillCylinderScanErrorType.TagIDNotOnFile:

                    // Users without attach-tag authorization can only discard an entry whose tag
                    // is not on file.
                    if (ViewModelHelper.IsAuthorizedForAttachTags)
                    {
                        var actionSheetItems = TextLibrary.GetAttachTagActionSheetItems(false);

                        DialogManager.Show(new DialogActionSheet
                                           {
                                               Title = "Cylinder Actions",
                                               Prompts = actionSheetItems.Values.ToList(),
                                               SelectedActionString = selectedAction =>
                                                                       {
                                                                           // The chosen prompt text is matched back to its key
                                                                           // after trimming and ignoring case. If nothing
                                                                           // matches, the default key is 0, which no case
                                                                           // handles, so nothing happens.
                                                                           var selectedOption = actionSheetItems.FirstOrDefault(item => item.Value.StringsNullTrimMatchIgnoreCase(selectedAction.NullTrim()));

                                                                           switch (selectedOption.Key)
                                                                           {
                                                                               case 1:
                                                                               case 2:

                                                                                   // Keys 1 and 2 both send the cylinder as a new one
                                                                                   // to the attach-tag page, differing only in the
                                                                                   // sub-mode set. The tag is formatted first so the
                                                                                   // page receives it in the configured format.
                                                                                   fillCylinderScanViewModel.Cylinder.Barcode = fillCylinderScanViewModel.Cylinder.Barcode.ApplyTagIdFormat(StaticConfiguration.Cylinder.TagFormatType);
                                                                                   fillCylinderScanViewModel.Cylinder.CylinderState = CylinderState.New;
                                                                                   ViewModelHelper.LocalSettings.ApplicationSubModeType = selectedOption.Key == 1 ? ApplicationSubModeType.NewCylinderAttachTag : ApplicationSubModeType.NewCylinderAssociateTag;
                                                                                   // Lets _LoadCylinder find this entry when the
                                                                                   // attach-tag page returns and look its tag up again.
                                                                                   SavedViewModelId = fillCylinderScanViewModel.Id;
                                                                                   NavigateForward(DestinationMappings.AttachTagsDetailPage, fillCylinderScanViewModel.Cylinder);

                                                                                   break;
                                                                               case 3:
                                                                                   discardAction();
                                                                                   break;

                                                                           }
                                                                       }
                                           });
                    }
                    else
                    {
                        DialogManager.Show(new DialogQuestion
                                           {
                                               IsYesNoAlert = true,
                                               Message = "Would you like to discard this scan?",
                                               Title = "Discard Scan",
                                               AcceptAction = () => discardAction()
                                           });
                    }

                    break;
                // Error types without their own handling, such as the status and retest errors,
                // can only be discarded.
                default:

                    DialogManager.Show(new DialogQuestion
                                       {
                                           IsYesNoAlert = true,
                                           Message = "Would you like to discard this scan?",
                                           Title = "Discard Scan",
                                           AcceptAction = () => discardAction()
                                       });

                    break;
            }
        }

        /// <summary>
        /// Searches by manufacturer serial number and returns a single usable match. Duplicate and
        /// multiple-match errors are recorded on the entry here and reported to the caller as a
        /// failed result.
        /// </summary>
        private async Task<Result<Cylinder>> _SearchCylindersByManufacturer(FillCylinderScanViewModel viewModel)
        {
            var result = new Result<Cylinder>();

            var searchResult = await CylinderManager.SearchCylindersByManufacturer(String.Empty, viewModel.Barcode, false, false);
            // The failure type is copied first so a later MultipleItemsFound can be recognised by
            // the caller.
            result.ValidationFailureType = searchResult.ValidationFailureType;

            if (searchResult.Success && searchResult.Value.HasData())
            {
                result.Success = true;

                foreach (var cylinder in searchResult.Value)
                {
                    // Each match gets a default volume: its own volume when non-zero, otherwise
                    // the item's SpecialFactor. For example, a volume of 0 with a SpecialFactor of
                    // 300 gives a default of 300.
                    cylinder.FillCylinderDefaultVolume = cylinder.CylinderVolume != Decimal.Zero ? cylinder.CylinderVolume : mCylinder.SpecialFactor;
                    // When the item needs a volume, the cylinder's volume is set to zero so
                    // _ValidateCylinder raises VolumeRequired and the user has to enter one.
                    cylinder.CylinderVolume = mCylinder.IsVolumeRequired ? Decimal.Zero : mCylinder.CylinderVolume;
                }

                if (searchResult.Value.Count == 1)
                {
                    FillCylinderScanViewModel scannedViewModel;
                    lock (mScannedLinesLock)
                    {
                        // A single match is a duplicate when another entry, not this one, already
                        // holds the cylinder's barcode. Comparing the found barcode catches a
                        // cylinder scanned earlier by tag ID.
                        scannedViewModel = mScanViewModels.FirstOrDefault(singleViewModel => singleViewModel.Barcode.Matches(searchResult.Value[0].Barcode) && singleViewModel.Id != viewModel.Id);
                    }

                    if (scannedViewModel != null)
                    {
                        viewModel.ResetCylinder(searchResult.Value[0]);

                        result.Success = false;
                        viewModel.ErrorType = FillCylinderScanErrorType.Duplicate;
                        // The message depends on whether the earlier entry was filled or is still
                        // pending or failed.
                        viewModel.ErrorTypeToString = scannedViewModel.State == FillCylinderScanState.Success
                                                        ? TextLibrary.BuildCylinderAlreadyText("filled")
                                                        : "MFG serial number already scanned";
                        viewModel.State = FillCylinderScanState.Error;

                        await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                        _UpsertScanViewModel(viewModel);
                    }
                    else
                    {
                        result.Value = searchResult.Value[0];
                    }
                }
                else
                {
                    result.Success = false;
                    viewModel.ErrorType = FillCylinderScanErrorType.MultipleCylinders;
                    viewModel.State = FillCylinderScanState.Error;
                    // The candidates are kept on the entry so the MultipleCylinders dialog can
                    // show them on the cylinder list page.
                    viewModel.Cylinders = searchResult.Value.ToArray();
                    await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                    _UpsertScanViewModel(viewModel);
                }
            }
            else
            {
              // With no match or a failed search, the scanned text is checked against the entries
              // returned by ScanViewModels. Because that list honours the current display filter,
              // entries that are not shown are not compared.
              if ( ScanViewModels
                   .FirstOrDefault(singleViewModel =>
                                   singleViewModel.Barcode.Matches(viewModel.Barcode)
                                   && singleViewModel.Id != viewModel.Id) != null )
              {
                result.Success = false;
                viewModel.ErrorType = FillCylinderScanErrorType.Duplicate;
                viewModel.ErrorTypeToString = "MFG serial number already scanned";
                viewModel.State = FillCylinderScanState.Error;

                await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                _UpsertScanViewModel(viewModel);
              }
              else
              {
                // Reported as successful with no Value, so _HandleSearchCylindersResult turns the
                // service message into a ServiceCallError, or a MultipleCylinders error when that
                // failure type was returned.
                result.Success = true;
                result.ErrorCode = searchResult.ErrorCode;
                result.Message = searchResult.Message;
                result.ValidationFailureType = searchResult.ValidationFailureType;
              }
            }

            return result;
        }

        /// <summary>
        /// Looks up one cylinder by tag ID and, when found, sets its default and working volumes
        /// from the item before returning the service result unchanged otherwise.
        /// </summary>
        private async Task<Result<Cylinder>> _SearchCylindersByTagId(FillCylinderScanViewModel viewModel)
        {
            var result = await CylinderManager.SearchCylindersByTagId(viewModel.Barcode, false,false);

            if (result.Success && result.Value != null)
            {
                // Default volume, in order of priority: the item's fill volume, then the
                // cylinder's non-zero volume, then the item's SpecialFactor. For example, no fill
                // volume, a cylinder volume of 0 and a SpecialFactor of 300 give 300.
                result.Value.FillCylinderDefaultVolume = mCylinder.CylinderFillVolume.HasValue
                                                    ? mCylinder.CylinderFillVolume.Value
                                                    : result.Value.CylinderVolume != Decimal.Zero ? result.Value.CylinderVolume : mCylinder.SpecialFactor;

                // The working volume is zero when the item needs a volume, forcing the popup;
                // otherwise it is the item's fill volume or, when that is absent, the item's
                // volume.
                result.Value.CylinderVolume = mCylinder.IsVolumeRequired
                                                ? Decimal.Zero
                                                : mCylinder.CylinderFillVolume.HasValue ? mCylinder.CylinderFillVolume.Value : mCylinder.CylinderVolume;
            }

            return result;
        }

        /// <summary>
        /// Opening records the current Volume as the baseline that CancelPopupCommand compares
        /// against and restores.
        /// </summary>
        private void _TogglePopup(bool showPopup)
        {
            if (showPopup)
            {
                mPopupOriginalVolume = Volume;
            }

            ThreadCoordinator.BeginInvokeOnMainThread(() => TogglePopup(PopupType.CylinderVolume, showPopup));
        }

        /// <summary>
        /// Creates the replenish request on the first successful fill and adds one cylinder and its
        /// volume on each later fill. A missing inventory location becomes Guid.Empty.
        /// </summary>
        private void _UpdateReplenishRequest(Cylinder cylinder)
        {
            mReplenishCylinderQuantitiesRequest = mReplenishCylinderQuantitiesRequest ?? new ReplenishQuantity
                {
                    InventoryLocationId = mCylinder.InventoryLocationId ?? Guid.Empty, Quantity = 0, Volume = 0
                };

            mReplenishCylinderQuantitiesRequest.Volume = mReplenishCylinderQuantitiesRequest.Volume + cylinder.CylinderVolume;
            mReplenishCylinderQuantitiesRequest.Quantity += 1;
        }

        /// <summary>
        /// Replaces an entry with the same Id, or adds it when it is new. Display order comes from
        /// Index, so moving the entry to the end of the list has no visible effect.
        /// </summary>
        private void _UpsertScanViewModel(FillCylinderScanViewModel viewModel)
        {
            lock (mScannedLinesLock)
            {
                var existingViewModel = mScanViewModels.FirstOrDefault(vm => vm.Id == viewModel.Id);

                if (existingViewModel != null)
                {
                    mScanViewModels.Remove(existingViewModel);
                }

                mScanViewModels.Add(viewModel);
            }

            // Notifications are queued to the main thread after the lock is released.
            ThreadCoordinator.BeginInvokeOnMainThread(
                   () =>
                   {
                       RaisePropertyChanged(() => ScanViewModels);
                       RaisePropertyChanged(() => ScanCount);
                   });
        }

        /// <summary>
        /// Runs the checks in a fixed order and records only the first failure as the entry's
        /// ErrorType and Error state. A cylinder that passes them all keeps its current state.
        /// </summary>
        private void _ValidateCylinder(FillCylinderScanViewModel viewModel)
        {
            // A cylinder with no supplier or no part cannot be compared with the item, so this is
            // checked before anything else.
            if (String.IsNullOrEmpty(viewModel.Cylinder.Supplier.NullTrim()) || String.IsNullOrEmpty(viewModel.Cylinder.Part.NullTrim()))
            {
                viewModel.ErrorType = FillCylinderScanErrorType.NoItemAssociated;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.WorkflowState.StatusType == CylinderStatusType.Frozen)
            {
                viewModel.ErrorType = FillCylinderScanErrorType.StatusFrozen;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.WorkflowState.StatusType == CylinderStatusType.Lost)
            {
                viewModel.ErrorType = FillCylinderScanErrorType.StatusLost;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.WorkflowState.StatusType == CylinderStatusType.Retired)
            {
                viewModel.ErrorType = FillCylinderScanErrorType.StatusRetired;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.WorkflowState.StatusType == CylinderStatusType.OutOfScope)
            {
                viewModel.ErrorType = FillCylinderScanErrorType.StatusOutOfScope;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (!_ValidTransition(viewModel.Cylinder.Workflow,viewModel.WorkflowState))
            {
                viewModel.ErrorType = FillCylinderScanErrorType.InvalidWorkflowStateTransition;
                viewModel.State = FillCylinderScanState.Error;
            } 
            else if (viewModel.Cylinder.CylinderStatus == CylinderStatusType.CustomerSite)
            {
                viewModel.ErrorType = FillCylinderScanErrorType.AtCustomerSite;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (!mCylinder.Supplier.StringsNullTrimMatchIgnoreCase(viewModel.Supplier) || !mCylinder.Part.StringsNullTrimMatchIgnoreCase(viewModel.Part))
            {
                viewModel.ErrorType = FillCylinderScanErrorType.DifferentItem;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if ((!viewModel.Cylinder.RetestDate.HasValue ||
                (viewModel.Cylinder.RetestDate.HasValue && viewModel.Cylinder.RetestDate.Value.Date <= DateTime.Today.Date)) &&
                 (StaticConfiguration.Cylinder.DoValidateRetestDatesInRfFill && viewModel.Cylinder.OwnershipType != CylinderOwnershipTypes.CustomerOwned))
            {
                viewModel.ErrorType = FillCylinderScanErrorType.NeedsToBeRetested;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.Cylinder.CylinderStatus == CylinderStatusType.FilledInventory &&
                     viewModel.Cylinder.FillDate.HasValue &&
                     viewModel.Cylinder.FillDate.Value.Date == DateTime.Today.Date)
            {
                viewModel.ErrorType = FillCylinderScanErrorType.HasBeenFilled;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (mCylinder.IsVolumeRequired && viewModel.Cylinder.CylinderVolume == Decimal.Zero)
            {
                viewModel.ErrorType = FillCylinderScanErrorType.VolumeRequired;
                viewModel.State = FillCylinderScanState.Error;
            }

            if (viewModel.State == FillCylinderScanState.Error)
            {
                Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
            }
        }

        /// <summary>
        /// Asks the configuration manager which workflow states the cylinder's workflow allows from
        /// its current state. The transition is valid only when one of them matches the item's
        /// workflow state, trimmed and ignoring case. A null answer or null list gives false.
        /// </summary>
        private bool _ValidTransition(string workflow, CylinderWorkflowState workflowState)
        {
            var cylinderStates = ConfigurationManager.ResolveCylinderWorkflowStates(workflow, workflowState);
            var states = cylinderStates != null ? cylinderStates.Item2 : new List<CylinderWorkflowState>();
            return states != null && states.Any(state => state.State.StringsNullTrimMatchIgnoreCase(mCylinder.WorkflowState.State));
        }

        /// <summary>
        /// Static, so one lock object serves every instance of this view model. It guards every
        /// read and write of mScanViewModels.
        /// </summary>
        private static readonly object mScannedLinesLock = new object();

        #endregion

        #region Private Properties

        /// <summary>
        /// Each dependency is resolved through its LazyDependency field, on first use.
        /// </summary>
        protected IConfigurationManager ConfigurationManager => mConfigurationManager.Value;
        protected ICylinderManager CylinderManager => mCylinderManager.Value;
        protected ISound Sound => mSound.Value;

        private readonly LazyDependency<IConfigurationManager> mConfigurationManager = new LazyDependency<IConfigurationManager>();
        private readonly LazyDependency<ICylinderManager> mCylinderManager = new LazyDependency<ICylinderManager>();
        private readonly LazyDependency<ISound> mSound = new LazyDependency<ISound>();

        #endregion

        #region Private Members

        private TimsRelayCommand mCancelPopupCommand;
        private readonly Cylinder mCylinder;
        /// <summary>
        /// The entry whose volume the popup is editing; set when the VolumeRequired dialog is
        /// accepted and read by SavePopupCommand.
        /// </summary>
        private FillCylinderScanViewModel mFillCylinderScanViewModel;
        private int mFillCount;
        private TimsRelayCommand<object> mListItemTappedCommand;
        /// <summary>
        /// Volume text when the popup opened, used to detect edits and to restore on cancel.
        /// </summary>
        private string mPopupOriginalVolume;
        /// <summary>
        /// Entry waiting for a cylinder to be picked on the list page after a MultipleCylinders
        /// error.
        /// </summary>
        private FillCylinderScanViewModel mSavedViewModel;
        private TimsRelayCommand mSavePopupCommand;
        private readonly List<FillCylinderScanViewModel> mScanViewModels;
        private int mScanCount;
        private int mScanIndexCount;
        private TimsRelayCommand<object> mSearchCommand;
        private CylinderSearchModeType mSearchMode;
        /// <summary>
        /// Null until the first successful fill; afterwards holds the running totals that
        /// ConfirmBack sends.
        /// </summary>
        private ReplenishQuantity mReplenishCylinderQuantitiesRequest;
        private string mTagId;
        private TimsRelayCommand<object> mToggleSearchModeCommand;
        private string mVolume;

        #endregion
    }
}
