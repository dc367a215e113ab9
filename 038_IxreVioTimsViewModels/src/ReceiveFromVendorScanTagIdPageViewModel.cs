using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Sound;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using Validation = IxreVio.MobileCore.Core.Validation;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// The popup for missing volume, lot and shelf life data is shown and hidden through the
    /// TogglePopup delegate. _TogglePopup calls Invoke on it directly, so the delegate must be
    /// assigned before any row opens the popup.
    /// </summary>
    public class ReceiveFromVendorScanTagIdPageViewModel :
        BaseScanningViewModel,
        IPopupPageViewModel
    {
        #region Public Properties

        /// <summary>
        /// The picker gets a delegate rather than a value, so its initial date is computed when it
        /// opens, from whichever field DateType selects at that moment.
        /// </summary>
        public Func<DateTime> CalculatePickerDate => _CalculateThePickerDate;

        /// <summary>
        /// The command is created on first access and cached in mCancelPopupCommand. Only the
        /// volume text is compared with the value captured when the popup opened, so edits to the
        /// lot or shelf life fields alone close the popup without asking.
        /// </summary>
        public TimsRelayCommand CancelPopupCommand =>
            mCancelPopupCommand ??
            (mCancelPopupCommand = new TimsRelayCommand(() =>
            {
                // The action lock taken here is released in _CancelPopup on the direct and accept
                // paths and in DeclineAction when the user keeps editing. Without one of these the
                // command would stay blocked.
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mCancelPopupCommand.Name)))
                {
                    // string.Equals treats two nulls as equal, so a popup that opened with no
                    // volume and was left untouched closes without a prompt.
                    if (string.Equals(mVolume, mPopupOriginalVolume))
                    {
                        _CancelPopup();
                    }
                    else
                    {
                        DialogManager.Show(new DialogQuestion
                        {
                            Title = "Cancel",
                            Message = "Cancel and lose any changes?",
                            IsYesNoAlert = true,
                            AcceptAction = _CancelPopup,
                            DeclineAction = () =>
                            {
                                ActionLockCoordinator.UnlockAction(BuildActionUri(mCancelPopupCommand.Name));
                            }
                        });
                    }
                }
            }));

        /// <summary>
        /// A field that is not required never blocks saving. Lot and date fields must have no entry
        /// in Errors. Volume is checked again here with ValidateVolume because the Volume setter
        /// records only length violations. The validators raise this property after they change
        /// Errors, so the Save button's state follows.
        /// </summary>
        public bool CanSavePopupExecute
        {
            get
            {
                // For example, with IsVolumeRequired false, the volume part is true whatever
                // mVolume holds.
                bool isVolumeValid = !IsVolumeRequired ||
                                     Validation.Cylinder.CylinderValidationEngine.ValidateVolume(mVolume) == null;
                bool isShelfLifeDateValid = !IsShelfLifeDateRequired ||
                                            !Errors.ContainsKey(CylinderFieldType.ShelfLifeDate);
                bool isLotNumberValid = !IsLotNumberRequired || !Errors.ContainsKey(CylinderFieldType.LotNumber);
                bool isLotExpirationDateValid = !IsLotExpirationDateRequired ||
                                                !Errors.ContainsKey(CylinderFieldType.LotNumberExpirationDate);

                return isVolumeValid && isShelfLifeDateValid && isLotNumberValid && isLotExpirationDateValid;
            }
        }

        /// <summary>
        /// Records which date field the next picked date fills. The boxed parameter is unboxed
        /// through int, which accepts both a boxed int and a boxed CylinderFieldType, as passed
        /// from _HandleRetrieveGasLotNumberResult.
        /// </summary>
        public TimsRelayCommand<object> DatePickerCommand =>
            mDatePickerCommand ??
            (mDatePickerCommand = new TimsRelayCommand<object>(dateType =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mDatePickerCommand.Name)))
                {
                    // SetDatesFromDateTime and _CalculateThePickerDate read DateType to decide
                    // between LotExpirationDate and ShelfLifeDate.
                    DateType = (CylinderFieldType)(int)dateType;
                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mDatePickerCommand.Name));
                }
            }));

        /// <summary>
        /// Bound to the date picker. Inside this class the name DateTime refers to this property
        /// when used as a value, so DateTime.ToString in SetDatesFromDateTime formats the picked
        /// date, while DateTime.MinValue and DateTime.Today still reach the static members of the
        /// type.
        /// </summary>
        public DateTime DateTime
        {
            get => mDateTime;
            set
            {
                // Set runs first so that mDateTime already holds the new date when
                // SetDatesFromDateTime reads it.
                Set(ref mDateTime, value);
                SetDatesFromDateTime();
            }
        }

        /// <summary>
        /// Shows the stored title and description for the tapped field's error. A field with no
        /// entry shows nothing, but the lock is still released.
        /// </summary>
        public TimsRelayCommand<object> DisplayErrorCommand =>
            mDisplayErrorCommand ??
            (mDisplayErrorCommand = new TimsRelayCommand<object>(errorType =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mDisplayErrorCommand.Name)))
                {
                    // The parameter is cast straight to CylinderFieldType, so it has to be a boxed
                    // value of that enum.
                    if (Errors.TryGetValue((CylinderFieldType)errorType, out var errorInfo))
                    {
                        DialogManager.Show(new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Message = errorInfo.Description,
                            Title = errorInfo.Title
                        });
                    }

                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mDisplayErrorCommand.Name));
                }
            }));

        /// <summary>
        /// Holds at most one error per field. The validators remove a field's key before they may
        /// add it again, because Dictionary.Add throws on a key that already exists. The popup
        /// fields and CanSavePopupExecute share this dictionary.
        /// </summary>
        public Dictionary<CylinderFieldType, ErrorInfo> Errors { get; set; }

        /// <summary>
        /// Search bar text. It shares the mTagId field with TagId, but this setter raises change
        /// notification, so assigning an empty string clears the bar on screen.
        /// </summary>
        public string FilterText
        {
            get => mTagId;
            set => Set(ref mTagId, value);
        }

        /// <summary>
        /// In item mode this shows the reference item's supplier and part; in location mode it
        /// shows the Location record loaded in Initialize.
        /// </summary>
        public string GenericInformation => IsItemRequired
            ? $"Item: {DataFormatter.FormatSupplierPart(mCylinder.Supplier, mCylinder.Part)}"
            : $"Location: {mLocation}";

        /// <summary>
        /// Read from static configuration on each access. It switches this class between item mode,
        /// where one item is fixed for the page, and location mode, where the item is looked up for
        /// each cylinder.
        /// </summary>
        public bool IsItemRequired => StaticConfiguration.Cylinder.IsItemRequiredInFromVendorMode;

        public bool IsLotExpirationDateRequired
        {
            get => mIsLotExpirationDateRequired;
            set => Set(ref mIsLotExpirationDateRequired, value);
        }

        public bool IsLotNumberRequired
        {
            get => mIsLotNumberRequired;
            set => Set(ref mIsLotNumberRequired, value);
        }

        public bool IsShelfLifeDateRequired
        {
            get => mIsShelfLifeDateRequired;
            set => Set(ref mIsShelfLifeDateRequired, value);
        } 

        public bool IsVolumeRequired
        {
            get => mIsVolumeRequired;
            set => Set(ref mIsVolumeRequired, value);
        }

        /// <summary>
        /// This command is attached to each row created in this class. The parameter is cast
        /// directly to the row view model. A row whose CanBeResolved is false only has the lock
        /// released.
        /// </summary>
        public TimsRelayCommand<object> ListItemTappedCommand =>
            mListItemTappedCommand ??
            (mListItemTappedCommand = new TimsRelayCommand<object>(vm =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mListItemTappedCommand.Name)))
                {
                    // A parameter of any other type throws InvalidCastException.
                    var viewModel = (ReceiveFromVendorScanViewModel)vm;

                    if (viewModel.CanBeResolved)
                    {
                        _ResolveScan(viewModel);
                    }

                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mListItemTappedCommand.Name));
                }
            }));

        public string LotExpirationDate
        {
            get => mLotExpirationDate;
            set => Set(ref mLotExpirationDate, value);
        }

        public string LotNumber
        {
            get => mLotNumber;
            set => Set(ref mLotNumber, value);
        }

        /// <summary>
        /// Text for the number of successful receipts. mReceivedCount rises in _ReceiveFromVendor,
        /// and discarding a row does not lower it.
        /// </summary>
        public string ReceivedCount => $"Received: {mReceivedCount}";

        /// <summary>
        /// Set just before navigating to the attach-tags page, so that _LoadCylinder can find and
        /// replace that row when a cylinder comes back through Refresh.
        /// </summary>
        public Guid? SavedViewModelId { get; set; }

        /// <summary>
        /// Copies the popup's values into the row held in mReceiveFromVendorScanViewModel, then
        /// sends the row's own cylinder back through the search-result pipeline as a successful
        /// lookup, so the row is validated again and received. The second lambda enables the
        /// command only while CanSavePopupExecute holds.
        /// </summary>
        public TimsRelayCommand SavePopupCommand =>
            mSavePopupCommand ??
            (mSavePopupCommand = new TimsRelayCommand(async () =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSavePopupCommand.Name)))
                {
                    // The popup is hidden first; the values copied below are read from fields that
                    // hiding does not change.
                    _TogglePopup(false);

                    if (IsVolumeRequired)
                    {
                        // The text is converted using the decimals count that _ResolveScan copied
                        // from the row into mCylinder.DecimalsInVolume when the popup opened.
                        mReceiveFromVendorScanViewModel.Cylinder.CylinderVolume =
                            mVolume.ToDecimal(Convert.ToInt32(mCylinder.DecimalsInVolume));
                    }

                    if (IsShelfLifeDateRequired)
                    {
                        // mSavedShelfLifeDate is the parsed date from the last
                        // _ValidateAndFormatShelfLifeDate, not the displayed text.
                        mReceiveFromVendorScanViewModel.SetShelfLifeDate(mSavedShelfLifeDate);
                    }

                    if (IsLotNumberRequired)
                    {
                        // The lot number here, and the expiration text below, are remembered so
                        // that the next row needing a lot number opens with them prefilled in
                        // _ResolveScan.
                        mSavedLotNumber = LotNumber;

                        mReceiveFromVendorScanViewModel.GasLotNumber = LotNumber;

                        if (IsLotExpirationDateRequired)
                        {
                            mSavedLotExpirationDate = LotExpirationDate;

                            // The parsed expiration date comes from mGasLot, where
                            // _ValidateAndFormatLotExpirationDate stored it.
                            mReceiveFromVendorScanViewModel.SetLotExpirationDate(mGasLot.ExpirationDate);
                        }
                    }

                    // In location mode the item lookup is skipped on this pass because
                    // HasItemBeenRetrieved was set the first time. _ValidateCylinder still runs
                    // again on the row.
                    mReceiveFromVendorScanViewModel.State = FillCylinderScanState.MatchInProgress;

                    // isMfgSearch is read only in the not-on-file branch, which a successful
                    // result with a value does not reach.
                    await _HandleSearchCylindersResult(new Result<Cylinder>
                        { Success = true, Value = mReceiveFromVendorScanViewModel.Cylinder },
                        mReceiveFromVendorScanViewModel, false);

                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSavePopupCommand.Name));
                }
            }, () => CanSavePopupExecute));

        public TimsRelayCommand<object> ScanBarcodeCommand =>
            mScanBarcodeCommand ??
            (mScanBarcodeCommand = new TimsRelayCommand<object>(fieldType =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mScanBarcodeCommand.Name)))
                {
                    // The scanning page is asked for a gas lot number barcode for the current
                    // row's item. Its result comes back as a ScanResult through Refresh or
                    // LoadScanResult, which loads the lot.
                    var model = new ScanningPageModel
                    {
                        BarcodeScanType = BarcodeScanType.GasLotNumber,
                        Location = mLocation.LocationCode,
                        Supplier = mReceiveFromVendorScanViewModel.Supplier,
                        Part = mReceiveFromVendorScanViewModel.Part
                    };

                    NavigateForward(DestinationMappings.ScanningPage, model);
                }
            }));

        public string ScanCount => $"Scanned: {mScanCount}";

        /// <summary>
        /// Each read builds a new list under mScannedLinesLock, so the UI can enumerate it while
        /// background lookups change mScanViewModels.
        /// </summary>
        public IList<ReceiveFromVendorScanViewModel> ScanViewModels
        {
            get
            {
                lock (mScannedLinesLock)
                {
                    // With ShowAllScans set, every row shows. Otherwise Error rows show only when
                    // ShowErrorScans is set, and no rows show when both are false. Rows sort by
                    // Index, newest first: indices 1, 2, 3 are shown as 3, 2, 1.
                    return mScanViewModels.Where(scan =>
                        ShowAllScans ||
                        (ShowErrorScans && scan.State == FillCylinderScanState.Error))
                        .OrderByDescending(scan => scan.Index)
                        .ToList();
                }
            }
        }

        /// <summary>
        /// The placeholder texts need an entry for every mode that SearchMode can hold.
        /// </summary>
        public string SearchBarPlaceholderText => CoreConstants.CylinderSearchBarPlaceholderTexts[mSearchMode];

        /// <summary>
        /// Entry point for each scan, typed or from a scanner. Every scan gets a row: a format
        /// error row right away, or an in-progress row whose lookup runs on a background task, so
        /// the command returns before the lookup finishes.
        /// </summary>
        public override TimsRelayCommand<object> SearchCommand =>
            mSearchCommand ??
            (mSearchCommand = new TimsRelayCommand<object>(barcode =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name), false))
                {
                    // A Barcode parameter comes from a hardware scan. With null, the text already
                    // in mTagId, bound through FilterText, is searched.
                    if (barcode != null)
                    {
                        mTagId = ((Barcode)barcode).PrimaryBarcode;
                    }

                    if (mSearchMode == CylinderSearchModeType.TagId)
                    {
                        // Tag IDs are put into the configured format before validation and before
                        // the duplicate check, so both see the formatted value.
                        mTagId = mTagId.ApplyTagIdFormat(StaticConfiguration.Cylinder.TagFormatType);
                    }

                    // mScanCount is the visible count and drops when a row is discarded.
                    // mScanIndexCount only grows and gives each row its Index for ordering. After
                    // three scans and one discard, ScanCount shows 2 and the next row gets Index
                    // 4.
                    mScanCount++;
                    mScanIndexCount++;

                    // The count text changes on the main thread because this command may run from
                    // a scanner callback.
                    ThreadCoordinator.BeginInvokeOnMainThread(() =>
                    {
                        RaisePropertyChanged(() => ScanCount);
                    });

                    // Copied before the Bluetooth branch clears FilterText, which shares mTagId.
                    // Without the copy the search would run on an empty string.
                    var searchText = mTagId;

                    // With a Bluetooth scanner the bar is cleared and refocused, so the next
                    // scan's input starts in an empty field.
                    if (ViewModelHelper.LocalSettings.UseBluetoothScanner)
                    {
                        FilterText = string.Empty;
                        SendMessageOnUiThread(new FocusMessage { FieldName = "SearchBar" });
                    }

                    // Tag mode runs the full tag ID validation; manufacturer mode checks only the
                    // serial number's length. A null result means the text is accepted.
                    var tagIdViolation = mSearchMode == CylinderSearchModeType.TagId ? Validation.Cylinder.CylinderValidationEngine.ValidateTagIdToSearch(searchText, StaticConfiguration.Cylinder.TagFormatType) :
                        CylinderStagingValidator.IsMfgSerialNumberValidLength(searchText);

                    if (tagIdViolation == null)
                    {
                        if (mSearchMode == CylinderSearchModeType.TagId)
                        {
                            // The current index is passed by value, so the row and its background
                            // lookup keep this scan's number even if more scans arrive before the
                            // lookup ends.
                            _PerformLookupByTagId(searchText, mScanIndexCount);
                        }
                        else
                        {
                            // Manufacturer scans have no duplicate check at this point;
                            // _SearchCylindersByManufacturer checks for duplicates after the
                            // search.
                            _PerformLookupByMfg(searchText, mScanIndexCount);
                        }
                    }
                    else
                    {
                        // Trim length at first occurrence of "digits"
                        var digitIndex = tagIdViolation.ViolationMessage.IndexOf("digits", StringComparison.Ordinal);
                        // A value greater than 0 skips both a missing word (-1) and a message that
                        // begins with it. For example, "Tag ID must be 8 digits long" is cut to
                        // "Tag ID must be 8 digits".
                        if (digitIndex > 0)
                        {
                            tagIdViolation.ViolationMessage = tagIdViolation.ViolationMessage.Substring(0, digitIndex + 6); // Use the index of "digits" + the number of characters in "digits" (6)
                        }

                        // A format error row keeps the rejected text as its barcode and is stored
                        // without any lookup.
                        _UpsertScanViewModel(new ReceiveFromVendorScanViewModel(new Cylinder { Barcode = searchText })
                        {
                            ListItemTappedCommand = ListItemTappedCommand,
                            State = FillCylinderScanState.Error,
                            ErrorType = FillCylinderScanErrorType.FormatError,
                            ErrorTypeToString = tagIdViolation.ViolationMessage,
                            Index = mScanIndexCount
                        });
                        // The alert sound is started without being awaited, so the command does
                        // not wait for playback.
                        Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                    }
                }
            }));

        public CylinderSearchModeType SearchMode
        {
            get => mSearchMode;
            set
            {
                // The placeholder and mode label are computed from the mode, so their changes are
                // raised too, keeping the search bar consistent.
                Set(() => SearchMode, ref mSearchMode, value);
                RaisePropertyChanged(() => SearchBarPlaceholderText);
                RaisePropertyChanged(() => SearchModeText);
            }
        }

        public string SearchModeText => "Mode: " + SearchMode.ToDescription();

        public string ShelfLifeDate
        {
            get => mShelfLifeDate;
            set => Set(ref mShelfLifeDate, value);
        }

        public string StartStopScanText => !IsScannerActivated ? "START SCAN" : "STOP SCAN";

        /// <summary>
        /// Writes the shared mTagId without change notification, unlike FilterText.
        /// </summary>
        public string TagId
        {
            get => mTagId;
            set => mTagId = value;
        }

        /// <summary>
        /// Assigned by the page; it receives the popup type and whether to show the popup.
        /// </summary>
        public Action<PopupType?, bool> TogglePopup { get; set; }

        /// <summary>
        /// The boxed parameter is cast to the search mode enum. Unlike most commands here, the lock
        /// is released at once and not after a delay.
        /// </summary>
        public TimsRelayCommand<object> ToggleSearchModeCommand =>
            mToggleSearchModeCommand ??
            (mToggleSearchModeCommand = new TimsRelayCommand<object>(newMode =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mToggleSearchModeCommand.Name)))
                {
                    SearchMode = (CylinderSearchModeType)newMode;
                    ActionLockCoordinator.UnlockAction(BuildActionUri(mToggleSearchModeCommand.Name));
                }
            }));

        /// <summary>
        /// Verifies a popup field. The unlock follows the await, so the lock stays held for the
        /// whole lot lookup.
        /// </summary>
        public TimsRelayCommand<object> VerifyCommand =>
            mVerifyCommand ??
            (mVerifyCommand = new TimsRelayCommand<object>(async fieldType =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mVerifyCommand.Name)))
                {
                    await Verify((CylinderFieldType)fieldType);

                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mVerifyCommand.Name));
                }
            }));

        /// <summary>
        /// The length is validated against the decimals count in mCylinder.DecimalsInVolume. A
        /// valid value is stored. For an invalid one mVolume keeps its old value, the error goes
        /// into Errors, and raising Volume pushes the old value back to the entry field.
        /// </summary>
        public string Volume
        {
            get => mVolume;
            set
            {
                // Removed first so that a valid entry clears an earlier error and the Add below
                // cannot meet an existing key.
                Errors.Remove(CylinderFieldType.Volume);

                var violation = Validation.Cylinder.CylinderValidationEngine.ValidateVolumeLength(value, mCylinder.DecimalsInVolume);

                if (violation == null)
                {
                    Set(ref mVolume, value);
                }
                else
                {
                    Errors.Add(CylinderFieldType.Volume,
                        new ErrorInfo("Volume Validation", string.IsNullOrWhiteSpace(Volume) ? "Non-blank value required" : violation.ViolationMessage));
                    RaisePropertyChanged(() => Volume);
                }

                // Raised on both paths because the Save button depends on the volume error.
                RaisePropertyChanged(() => CanSavePopupExecute);
                RaisePropertyChanged(() => Errors);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Filtering happens in the ScanViewModels getter, so rebuilding the list only means
        /// raising its change on the main thread.
        /// </summary>
        public override void BuildFilteredList()
        {
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                RaisePropertyChanged(() => ScanViewModels);
            });
        }

        /// <summary>
        /// Routed through the SearchMode setter so the placeholder and mode label change too.
        /// </summary>
        public override void ChangeCylinderSearchMode(CylinderSearchModeType newSearchMode)
        {
            SearchMode = newSearchMode;
        }

        /// <summary>
        /// Must run before the page is used: it creates Errors and the row list, which other
        /// members use without a null check, and it stores the reference cylinder. The vendor,
        /// location, workflow state and, in item mode, item fields of that cylinder are later
        /// written onto each cylinder that is received.
        /// </summary>
        public void Initialize(Cylinder cylinder)
        {
            ShowMenuIcon = true;
            // ConfirmOnBack routes the back action through ConfirmBack, which may replenish
            // quantities before leaving.
            ConfirmOnBack = true;
            ShowAllScans = true;

            PageTitle = "From Vendor | Scan";            

            Errors = new Dictionary<CylinderFieldType, ErrorInfo>();

            mScanViewModels = new List<ReceiveFromVendorScanViewModel>();

            mCylinder = cylinder;
            if (!IsItemRequired)
            {
                // The Location record is loaded only in location mode, where GenericInformation,
                // the item lookup and the receipt warning use it.
                mLocation = LocationDataAccess.Select(mCylinder.Location);
            }

            // The first scan increments the index before use, so the first row gets Index 1.
            mScanIndexCount = 0;

            TrySetGeoCoordinates();
        }

        /// <summary>
        /// Fills the popup's lot fields from a lot that was scanned, looked up or typed. The
        /// expiration date is shown as a short date. With expanded lot tracking and a required
        /// shelf life, it also becomes the shelf life date. _UpdateLotDependentFields then
        /// recomputes the lot errors.
        /// </summary>
        public void LoadLot(Lot lot)
        {
            mGasLot = lot;

            LotNumber = lot.LotNumber;

            // A lot without an expiration date clears the expiration text.
            if (lot.ExpirationDate.HasValue)
            {
                LotExpirationDate = lot.ExpirationDate.Value.ToString("d");

                if (IsShelfLifeDateRequired &&
                    StaticConfiguration.Order.IsExpandedLotTrackingEnabled)
                {
                    ShelfLifeDate = LotExpirationDate;
                    // Reformats and validates the copied date, storing its parsed value for the
                    // save.
                    _ValidateAndFormatShelfLifeDate();
                }
            }
            else
            {
                LotExpirationDate = string.Empty;
            }

            // Runs on both paths, so the lot error and the expiration requirement always match the
            // newly loaded number.
            _UpdateLotDependentFields();
        }

        /// <summary>
        /// Same handling as the ScanResult case in Refresh: a failed scan leaves the fields as they
        /// were. A successful result is cast to Lot without a check.
        /// </summary>
        public virtual void LoadScanResult(ScanResult scanResult)
        {
            if (scanResult.IsSuccess)
            {
                LoadLot((Lot)scanResult.Result);
            }
        }

        /// <summary>
        /// The type of the returned data chooses the path. A Cylinder comes back from the cylinder
        /// list or attach-tags flow; a ScanResult comes from the lot scanning page. Other data only
        /// reaches the base.
        /// </summary>
        public override void Refresh(object data)
        {
            base.Refresh(data);

            switch (data)
            {
                case Cylinder cylinder:
                    _LoadCylinder(cylinder);
                    break;

                case ScanResult scanResult:
                    {
                        // A successful scan result must hold a Lot, since it is cast directly.
                        if (scanResult.IsSuccess)
                        {
                            LoadLot((Lot)scanResult.Result);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Puts the picked date into the field chosen by DateType and validates it.
        /// </summary>
        public void SetDatesFromDateTime()
        {
            // MinValue is treated as no date picked and leaves both fields untouched. A DateType
            // other than the two date fields also does nothing.
            if (mDateTime == DateTime.MinValue)
            {
                return;
            }

            switch (DateType)
            {
                case CylinderFieldType.LotNumberExpirationDate:
                    LotExpirationDate = DateTime.ToString("d");
                    _ValidateAndFormatLotExpirationDate();
                    break;
                case CylinderFieldType.ShelfLifeDate:
                    ShelfLifeDate = DateTime.ToString("d");
                    _ValidateAndFormatShelfLifeDate();
                    break;
            }
        }

        /// <summary>
        /// For a non-blank lot number, expanded lot tracking looks the number up for the row's item
        /// at the page location; without it, the typed number is accepted into mGasLot and LoadLot
        /// recomputes its errors. A blank number is skipped and keeps its earlier error. Date
        /// fields are reformatted and validated. The Result returned is a new default instance on
        /// each path, so callers learn the outcome from Errors.
        /// </summary>
        public async Task<Result> Verify(CylinderFieldType fieldType)
        {
            switch (fieldType)
            {
                case CylinderFieldType.LotNumber:
                    if (!string.IsNullOrWhiteSpace(LotNumber))
                    {
                        if (StaticConfiguration.Order.IsExpandedLotTrackingEnabled)
                        {
                            _HandleRetrieveGasLotNumberResult(await _TryRetrieveGasLotNumber(mReceiveFromVendorScanViewModel.Supplier, mReceiveFromVendorScanViewModel.Part,
                                                                                mLocation.LocationCode));
                        }
                        else
                        {
                            // Writing the number into mGasLot before LoadLot keeps
                            // mGasLot.LotNumber equal to LotNumber, which
                            // _UpdateLotDependentFields compares to decide whether the number is
                            // invalid.
                            mGasLot.LotNumber = LotNumber;
                            LoadLot(mGasLot);
                        }
                    }

                    break;

                case CylinderFieldType.LotNumberExpirationDate:
                    _ValidateAndFormatLotExpirationDate();
                    break;

                case CylinderFieldType.ShelfLifeDate:
                    _ValidateAndFormatShelfLifeDate();
                    break;
            }

            return new Result();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Asks before leaving. On Yes, if receipts were recorded and configuration enables
        /// inventory updates from receiving, the totals are sent as a replenish request; the page
        /// is left only when that request succeeds or is not needed. Each branch below releases the
        /// back command's lock, so the user can try again after an error or a No.
        /// </summary>
        protected override void ConfirmBack()
        {
            DialogManager.Show(new DialogQuestion
            {
                IsYesNoAlert = true,
                Message = IsItemRequired
                    ? $"Are you sure you are done receiving from vendor for item {DataFormatter.FormatSupplierPart(mCylinder.Supplier, mCylinder.Part)}?"
                    : "Are you sure you are done receiving from vendor?",
                Title = "Confirm Done",
                AcceptAction = async () =>
                {
                    // mReplenishQuantities stays null until the first successful receipt, so a
                    // page with no receipts skips the request.
                    if (mReplenishQuantities != null && StaticConfiguration.Cylinder.DoUpdateInventoryFromRFRecv)
                    {
                        UserDialogs.ShowLoading("Replenishing quantities...");
                        // On failure the list is kept, so a later Yes sends the same totals again.
                        var replenishResult = await CylinderManager.ReplenishQuantities(mReplenishQuantities, InventoryAuditTransactionType.TePReceive);

                        UserDialogs.HideLoading();

                        if (replenishResult.Success)
                        {
                            ActionLockCoordinator.UnlockAction(BackCommandActionUri);
                            Back();
                        }
                        else
                        {
                            DialogManager.Show(new DialogMessage
                            {
                                ButtonAcceptText = "OK",
                                Message =
                                    $"Replenish quantities error: {replenishResult.Message}",
                                Title = "Error Replenishing Quantities"
                            });

                            ActionLockCoordinator.UnlockAction(BackCommandActionUri);
                        }
                    }
                    else
                    {
                        ActionLockCoordinator.UnlockAction(BackCommandActionUri);
                        Back();
                    }
                },
                DeclineAction = () =>
                {
                    ActionLockCoordinator.UnlockAction(BackCommandActionUri);
                }
            });
        }

        /// <summary>
        /// The services are resolved on first use through LazyDependency rather than at
        /// construction; the protected properties below return their Value.
        /// </summary>
        private readonly LazyDependency<IConfigurationManager> mConfigurationManager =
            new LazyDependency<IConfigurationManager>();

        private readonly LazyDependency<ICylinderManager> mCylinderManager =
            new LazyDependency<ICylinderManager>();

        /// <summary>
        /// The date field that the picker currently fills. DatePickerCommand sets it;
        /// SetDatesFromDateTime and _CalculateThePickerDate read it.
        /// </summary>
        protected CylinderFieldType DateType;

        private readonly LazyDependency<IInventoryManager> mInventoryManager =
            new LazyDependency<IInventoryManager>();

        private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess =
            new LazyDependency<ILocationDataAccess>();

        private readonly LazyDependency<ISound> mSound =
            new LazyDependency<ISound>();

        protected IConfigurationManager ConfigurationManager => mConfigurationManager.Value;

        protected ICylinderManager CylinderManager => mCylinderManager.Value;

        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;

        protected ISound Sound => mSound.Value;

        #endregion

        #region Private Fields

        /// <summary>
        /// Static, so this lock is shared by every instance of this view model and not only by this
        /// page.
        /// </summary>
        private static readonly object mReplenishQuantitiesLock = new object();
        /// <summary>
        /// Guards mScanViewModels, which the UI reads through ScanViewModels while background
        /// lookup tasks change it. It is also static and shared across instances.
        /// </summary>
        private static readonly object mScannedLinesLock = new object();

        /// <summary>
        /// The lot shown in the popup. It starts as an empty Lot so that Verify and the expiration
        /// validator can write to it before any lot is loaded.
        /// </summary>
        private Lot mGasLot = new Lot();
        private TimsRelayCommand mCancelPopupCommand;

        private TimsRelayCommand<object> mDatePickerCommand;

        /// <summary>
        /// mDateTime backs the picker. mSavedShelfLifeDate is the parsed shelf life date from
        /// _ValidateAndFormatShelfLifeDate, which the save copies into the row.
        /// </summary>
        private DateTime mDateTime,
            mSavedShelfLifeDate;

        private TimsRelayCommand<object> mDisplayErrorCommand;

        private bool mIsLotExpirationDateRequired,
                     mIsLotNumberRequired,
                     mIsShelfLifeDateRequired,        
                     mIsVolumeRequired;

        private TimsRelayCommand<object> mListItemTappedCommand;
        private string mLotExpirationDate,
            mLotNumber;

        private int mReceivedCount;
        private TimsRelayCommand mSavePopupCommand;
        private TimsRelayCommand<object> mScanBarcodeCommand;
        /// <summary>
        /// The visible scan count and the only-growing source of row indices; see SearchCommand.
        /// </summary>
        private int mScanCount,
            mScanIndexCount;
        private List<ReceiveFromVendorScanViewModel> mScanViewModels;
        private TimsRelayCommand<object> mSearchCommand;
        private CylinderSearchModeType mSearchMode;
        private string mShelfLifeDate;
        private string mTagId;
        private TimsRelayCommand<object> mToggleSearchModeCommand;

        private TimsRelayCommand<object> mVerifyCommand;
        private string mVolume;
        /// <summary>
        /// Null until the first successful receipt. ConfirmBack treats null as nothing to
        /// replenish.
        /// </summary>
        private List<ReplenishQuantity> mReplenishQuantities;
        /// <summary>
        /// The reference cylinder from Initialize. Its vendor, location, workflow state, item and
        /// volume settings drive validation and are written onto received cylinders.
        /// </summary>
        private Cylinder mCylinder;
        private Location mLocation;
        /// <summary>
        /// mReceiveFromVendorScanViewModel is the row the popup edits. mSavedViewModel is the row
        /// waiting for a choice on the cylinder list page.
        /// </summary>
        private ReceiveFromVendorScanViewModel
            mReceiveFromVendorScanViewModel,
            mSavedViewModel;

        /// <summary>
        /// mPopupOriginalVolume is the baseline for CancelPopupCommand. The saved lot values
        /// prefill the next popup that needs a lot number.
        /// </summary>
        private string mPopupOriginalVolume,
            mSavedLotExpirationDate,
            mSavedLotNumber;

        #endregion

        /// <summary>
        /// Main pipeline for a lookup result. An authorization failure is handed off and ends
        /// processing. A found cylinder is put on the row and validated; in location mode its item
        /// is looked up once, and if the row is still clean it is received. Not-on-file and other
        /// failures become error rows. Progress text is shown between steps, and any final Error
        /// state is stored once at the end.
        /// </summary>
        private async Task _HandleSearchCylindersResult(Result<Cylinder> searchResult,
            ReceiveFromVendorScanViewModel viewModel, bool isMfgSearch)
        {
            if (TryHandleAuthorizationFailure(searchResult.ErrorCode, NavigateForward))
            {
                return;
            }

            // A successful result with a null Value is not a match and falls through to the
            // failure branches below.
            if (searchResult.Success && searchResult.Value != null)
            {
                // On the resolve and save paths the result's Value is the row's own cylinder, so
                // changes the user accepted (status, item, receipt date) are kept on the cylinder
                // passed here.
                viewModel.ResetCylinder(searchResult.Value);

                if (!IsItemRequired)
                {
                    viewModel.FormattedSupplierPart =
                        DataFormatter.FormatSupplierPart(searchResult.Value.Supplier, searchResult.Value.Part);
                }

                _ValidateCylinder(viewModel);

                if (viewModel.State != FillCylinderScanState.Error)
                {
                    // HasItemBeenRetrieved is set before the lookup, so a row processed again
                    // after a popup save or dialog change skips this lookup and keeps the item
                    // data from the first pass.
                    if (!IsItemRequired && !viewModel.HasItemBeenRetrieved)
                    {
                        // The row is stored with its progress text before awaiting the lookup, so
                        // the user sees it while the lookup runs.
                        viewModel.MatchInProgressText = "Retrieving and validating item...";
                        viewModel.State = FillCylinderScanState.MatchInProgress;
                        viewModel.HasItemBeenRetrieved = true;

                        _UpsertScanViewModel(viewModel);

                        var itemRetrieveResult = await _TryRetrieveItem(viewModel.Cylinder.Supplier, viewModel.Cylinder.Part);
                        _ValidateItem(itemRetrieveResult, viewModel);
                    }

                    // _ValidateItem may have set Error, and the receipt runs only if both
                    // validations left the row clean.
                    if (viewModel.State != FillCylinderScanState.Error)
                    {
                        viewModel.MatchInProgressText = "Receiving from vendor...";
                        viewModel.State = FillCylinderScanState.MatchInProgress;

                        _UpsertScanViewModel(viewModel);
                        await _ReceiveFromVendor(viewModel);
                    }
                }
            }
            else if (searchResult.ValidationFailureType == ValidationFailureType.NotOnFile)
            {
                // For manufacturer scans this branch is reached through the no-match path of
                // _SearchCylindersByManufacturer, which reports success with no value and copies
                // the search's ValidationFailureType.
                viewModel.ErrorType = isMfgSearch
                    ? FillCylinderScanErrorType.MfgNotOnFile
                    : FillCylinderScanErrorType.TagIDNotOnFile;
                viewModel.State = FillCylinderScanState.Error;

                await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
            }
            else
            {
                // Any other failure keeps the service message, which the ServiceCallError dialog
                // in _ResolveScan shows.
                viewModel.ErrorType = FillCylinderScanErrorType.ServiceCallError;
                viewModel.WebServiceErrorMessage = searchResult.Message;
                viewModel.State = FillCylinderScanState.Error;

                await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
            }

            // Rows in progress or received were already stored above or in _ReceiveFromVendor.
            // Rows that failed in _ValidateCylinder or in the failure branches are stored only
            // here.
            if (viewModel.State == FillCylinderScanState.Error)
            {
                _UpsertScanViewModel(viewModel);
            }
        }

        /// <summary>
        /// Volume must be entered when the item carries volume in its quantity or is a variable
        /// volume gas; each condition counts only when its configuration switch is on.
        /// </summary>
        private bool _IsVolumeRequired(Inventory item)
        {
            return (StaticConfiguration.Cylinder.DoRespectVolumeInQuantity && item.IsVolumeInQuantity) ||
                   (StaticConfiguration.Cylinder.DoEnterVolumeForVariableVolumeGases && item.IsVariableVolumeGas);
        }

        /// <summary>
        /// Handles a cylinder returned from another page. A row waiting on the cylinder list gets
        /// the chosen cylinder sent straight into the pipeline, and the wait is cleared. Otherwise
        /// the row marked by SavedViewModelId after the attach-tags flow is removed and its tag ID
        /// looked up again with the same Index, so it reappears in its old place.
        /// </summary>
        private void _LoadCylinder(Cylinder cylinder)
        {
            if (mSavedViewModel != null)
            {
                mSavedViewModel.State = FillCylinderScanState.MatchInProgress;

                // The pipeline is not awaited; it keeps running while this method clears
                // mSavedViewModel and returns.
                _HandleSearchCylindersResult(new Result<Cylinder>
                {
                    Success = true,
                    Value = cylinder
                }, mSavedViewModel, false);

                mSavedViewModel = null;

                return;
            }

            // Without a saved row id, nothing is waiting for the returned cylinder and it is
            // ignored.
            if (!SavedViewModelId.HasValue) return;
            lock (mScannedLinesLock)
            {
                var viewModel = mScanViewModels.FirstOrDefault(scan => scan.Id == SavedViewModelId);

                if (viewModel == null) return;
                // The row's barcode is written onto the returned cylinder, so the new lookup uses
                // the tag ID first scanned on that row.
                cylinder.Barcode = viewModel.Barcode;
                // The row is removed before the lookup so the duplicate check in
                // _PerformLookupByTagId does not match it.
                mScanViewModels.Remove(viewModel);

                ThreadCoordinator.BeginInvokeOnMainThread(() =>
                {
                    RaisePropertyChanged(() => ScanViewModels);
                });

                // This call runs while mScannedLinesLock is held, and _PerformLookupByTagId takes
                // the same lock again; a C# lock can be re-entered on the same thread.
                _PerformLookupByTagId(cylinder.Barcode, viewModel.Index);
            }
        }

        /// <summary>
        /// Creates the row for a tag ID scan and starts its lookup on a thread pool task. The
        /// method returns once the in-progress row is stored.
        /// </summary>
        private void _PerformLookupByTagId(string tagId, int scanIndex)
        {
            // The duplicate check looks at all rows, shown or not, and ignores case. A duplicate
            // becomes its own error row and no lookup is made.
            bool isDuplicate;
            lock (mScannedLinesLock)
            {
                isDuplicate = mScanViewModels.Any(viewModels =>
                    string.Equals(viewModels.Barcode, tagId, StringComparison.CurrentCultureIgnoreCase));
            }

            // A duplicate row has its own Id and Index, so discarding it leaves the earlier row
            // untouched.
            if (isDuplicate)
            {
                _UpsertScanViewModel(new ReceiveFromVendorScanViewModel(new Cylinder { Barcode = tagId })
                {
                    ListItemTappedCommand = ListItemTappedCommand,
                    State = FillCylinderScanState.Error,
                    ErrorType = FillCylinderScanErrorType.Duplicate,
                    Index = scanIndex
                });
                Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
            }
            else
            {
                var viewModel = new ReceiveFromVendorScanViewModel(new Cylinder { Barcode = tagId })
                {
                    ListItemTappedCommand = ListItemTappedCommand,
                    Index = scanIndex,
                    State = FillCylinderScanState.MatchInProgress
                };

                _UpsertScanViewModel(viewModel);

                // The task is neither awaited nor observed; the row's state is the only record of
                // how the lookup ended.
                Task.Run(async () =>
                {
                    var searchResult = await _SearchCylindersByTagId(viewModel);

                    await _HandleSearchCylindersResult(searchResult, viewModel, false);
                });
            }
        }

        /// <summary>
        /// Stores an in-progress row and searches by serial number in the background. When the
        /// search reports Success false, it has already stored an error row, so the pipeline is not
        /// run.
        /// </summary>
        private void _PerformLookupByMfg(string mfgSerialNumber, int scanIndex)
        {
            var viewModel = new ReceiveFromVendorScanViewModel(new Cylinder { Barcode = mfgSerialNumber })
            {
                ListItemTappedCommand = ListItemTappedCommand,
                Index = scanIndex,
                State = FillCylinderScanState.MatchInProgress
            };

            _UpsertScanViewModel(viewModel);

            Task.Run(async () =>
            {
                var searchResult = await _SearchCylindersByManufacturer(viewModel);

                if (searchResult.Success)
                {
                    await _HandleSearchCylindersResult(searchResult, viewModel, true);
                }
            });
        }

        /// <summary>
        /// Writes the reference cylinder's workflow state, vendor and location onto the scanned
        /// cylinder, and in item mode also its item, lot and date fields, then posts it. On success
        /// the replenish totals grow, the received count rises, and in location mode a warning
        /// notes a cylinder found elsewhere. On failure the row becomes an error and a dialog shows
        /// the message. The row is stored on both paths and the manager's result returned.
        /// </summary>
        private async Task<Result<Guid>> _ReceiveFromVendor(ReceiveFromVendorScanViewModel viewModel)
        {
            viewModel.Cylinder.WorkflowState = mCylinder.WorkflowState;

            viewModel.Cylinder.Vendor = mCylinder.Vendor;
            // mCylinder.Vendor must be set, since its fields are read directly.
            viewModel.Cylinder.VendorId = mCylinder.Vendor.VendorId;
            viewModel.Cylinder.VendorNumber = mCylinder.Vendor.VendorNumber;

            // The cylinder's own location is formatted before the next statement replaces it with
            // the page location; the warning below compares against this saved text.
            var cylinderLocation = DataFormatter.FormatLocation(viewModel.Cylinder.Location);
            viewModel.Cylinder.Location = mCylinder.Location;

            if (IsItemRequired)
            {
                viewModel.Cylinder.InventoryLocationId = mCylinder.InventoryLocationId;
                viewModel.Cylinder.Supplier = mCylinder.Supplier;
                viewModel.Cylinder.Part = mCylinder.Part;
                viewModel.Cylinder.GasLotNumber = mCylinder.GasLotNumber.NullTrim();
                viewModel.Cylinder.LotExpirationDate = mCylinder.LotExpirationDate;
                viewModel.Cylinder.ShelfLifeExpirationDate = mCylinder.ShelfLifeExpirationDate;
            }

            // Posts the cylinder as changed above; the result's Message feeds the error dialog.
            var cylinderResult = await CylinderManager.ReceiveFromVendor(viewModel.Cylinder);

            if (cylinderResult.Success)
            {
                // Totals grow only after a successful post, so failed receipts are not
                // replenished.
                _UpdateReplenishRequest(viewModel.Cylinder);

                viewModel.State = FillCylinderScanState.Success;

                // For example, if the cylinder was found at B2 while the page location is A1, the
                // row shows "Warning: Cylinder currently at location B2". Item mode never warns.
                if (!IsItemRequired &&
                    !DataFormatter.FormatLocation(mCylinder.Location).Matches(cylinderLocation))
                {
                    viewModel.WarningMessage = "Warning: Cylinder currently at location " + cylinderLocation;
                }

                mReceivedCount++;

                ThreadCoordinator.BeginInvokeOnMainThread(() =>
                {
                    RaisePropertyChanged(() => ReceivedCount);
                });
            }
            else
            {
                viewModel.State = FillCylinderScanState.Error;

                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Message = $"Receive from vendor error: {cylinderResult.Message}",
                    Title = "Error Receiving From Vendor"
                });
            }

            _UpsertScanViewModel(viewModel);

            return cylinderResult;
        }

        /// <summary>
        /// Picks a follow-up dialog by the row's error type. Most choices either discard the row,
        /// or change one field of its cylinder and rerun _HandleSearchCylindersResult through
        /// fillCylinderAction. Missing data opens the popup, multiple matches open the cylinder
        /// list, and an unknown tag can start the attach-tags flow. Error types without a case get
        /// a plain discard prompt.
        /// </summary>
        private void _ResolveScan(ReceiveFromVendorScanViewModel receiveFromVendorScanViewModel)
        {
            // The row is found by Id again under the lock, since the list may have changed while
            // the dialog was open. A row that is already gone is ignored, so the count is not
            // lowered twice.
            var discardAction = new Action(() =>
            {
                lock (mScannedLinesLock)
                {
                    var vm = mScanViewModels.FirstOrDefault(viewModel => viewModel.Id == receiveFromVendorScanViewModel.Id);

                    if (vm != null)
                    {
                        mScanViewModels.Remove(vm);
                        mScanCount--;

                        ThreadCoordinator.BeginInvokeOnMainThread(() =>
                        {
                            RaisePropertyChanged(() => ScanViewModels);
                            RaisePropertyChanged(() => ScanCount);
                        });
                    }
                }
            });

            Func<Task> fillCylinderAction = async () =>
            {
                // Marked in progress so the row shows activity while the pipeline runs again.
                receiveFromVendorScanViewModel.State = FillCylinderScanState.MatchInProgress;

                await _HandleSearchCylindersResult(new Result<Cylinder>
                    { Success = true, Value = receiveFromVendorScanViewModel.Cylinder },
                    receiveFromVendorScanViewModel, false);
            };

            switch (receiveFromVendorScanViewModel.ErrorType)
            {
                // The popup shows fields for the data listed on the row.
                // IsLotExpirationDateRequired is not set here; it follows from the lot number in
                // _UpdateLotDependentFields.
                case FillCylinderScanErrorType.AggregateErrors:
                    DialogManager.Show(new DialogQuestion
                    {
                        ButtonAcceptText = "YES",
                        ButtonDeclineText = "NO",
                        ButtonNeutralText = "DISCARD",
                        Message = $"{receiveFromVendorScanViewModel.ErrorTypeToString}, would you like to enter this information now?",
                        Title = "Enter Cylinder Information",
                        NeutralAction = () =>
                        {
                            discardAction.Invoke();
                        },
                        AcceptAction = () =>
                        {
                            // The required flags come from the row's aggregated list, so a row
                            // missing only volume enables only the volume field.
                            IsShelfLifeDateRequired =
                                receiveFromVendorScanViewModel.AggregatedErrorTypes.Contains(
                                    FillCylinderScanErrorType.ShelfLifeDateRequired);
                            IsVolumeRequired =
                                receiveFromVendorScanViewModel.AggregatedErrorTypes.Contains(
                                    FillCylinderScanErrorType.VolumeRequired);
                            IsLotNumberRequired =
                                receiveFromVendorScanViewModel.AggregatedErrorTypes.Contains(
                                    FillCylinderScanErrorType.LotNumberRequired);
                            mReceiveFromVendorScanViewModel = receiveFromVendorScanViewModel;

                            // Cleared so that errors left from the previous popup's row do not
                            // block this one; each required field below adds its own.
                            Errors.Clear();

                            if (IsVolumeRequired)
                            {
                                // The row's decimals count is copied into the shared reference
                                // cylinder because the Volume setter and the save read
                                // DecimalsInVolume from mCylinder.
                                mCylinder.DecimalsInVolume = receiveFromVendorScanViewModel.Cylinder.DecimalsInVolume;
                                // The default is assigned through the Volume setter, so it is
                                // validated. A zero default leaves the field blank for the user.
                                Volume = receiveFromVendorScanViewModel.Cylinder.FillCylinderDefaultVolume != decimal.Zero ?
                                        receiveFromVendorScanViewModel.Cylinder.FillCylinderDefaultVolume.ToStringUsingDecimalPlaces(Convert.ToInt32(mCylinder.DecimalsInVolume)) :
                                        string.Empty;
                            }

                            if (IsLotNumberRequired)
                            {
                                // A lot saved from an earlier popup prefills the fields, and
                                // _UpdateLotDependentFields checks it against mGasLot.
                                if (!string.IsNullOrWhiteSpace(mSavedLotNumber))
                                {
                                    LotNumber = mSavedLotNumber;

                                    if (!string.IsNullOrWhiteSpace(mSavedLotExpirationDate))
                                    {
                                        LotExpirationDate = mSavedLotExpirationDate;
                                    }
                                    else
                                    {
                                        LotExpirationDate = string.Empty;
                                    }

                                    _UpdateLotDependentFields();
                                }
                                else
                                {
                                    // Without a remembered lot, the fields start blank and the lot
                                    // error is added directly.
                                    LotNumber = string.Empty;
                                    LotExpirationDate = string.Empty;
                                    Errors.Add(CylinderFieldType.LotNumber,
                                        new ErrorInfo("Lot Number Validation", "Non-blank value required"));
                                }
                            }

                            if (IsShelfLifeDateRequired)
                            {
                                // Shelf life starts blank, and validating it as required adds an
                                // error until a date is entered.
                                ShelfLifeDate = string.Empty;

                                var violation = Validation.Cylinder.CylinderValidationEngine.ValidateShelfLifeDate(ShelfLifeDate, true);

                                if (violation != null)
                                {
                                    Errors.Add(CylinderFieldType.ShelfLifeDate, new ErrorInfo("Shelf Life Date Validation", violation.ViolationMessage));
                                }
                            }
                            
                            RaisePropertyChanged(() => Errors);
                            RaisePropertyChanged(() => CanSavePopupExecute);

                            // _TogglePopup(true) also records the prefilled volume as the cancel
                            // baseline, so leaving it as it is counts as no change.
                            _TogglePopup(true);
                        }
                    });
                    break;
                // A row that already overrode the location check and still ended here can only be
                // discarded. Otherwise, accepting sets IgnoreLocationValidation so
                // _ValidateCylinder skips the location comparison on the rerun; the receipt then
                // writes the page location onto the cylinder.
                case FillCylinderScanErrorType.InvalidLocationForTagIdRequiredItem:
                    if (receiveFromVendorScanViewModel.IgnoreLocationValidation)
                    {
                        DialogManager.Show(new DialogQuestion
                        {
                            IsYesNoAlert = true,
                            Message = "Would you like to discard this scan?",
                            Title = "Discard Scan",
                            AcceptAction = () =>
                            {
                                discardAction.Invoke();
                            }
                        });
                    }
                    else
                    DialogManager.Show(new DialogQuestion
                    {
                        ButtonAcceptText = "YES",
                        ButtonDeclineText = "NO",
                        ButtonNeutralText = "DISCARD",
                        Message =
                            $"Change item location from {receiveFromVendorScanViewModel.Cylinder.Location} to {mCylinder.Location}?",
                        Title = "Change Item Location",
                        NeutralAction = () => { discardAction.Invoke(); },
                        AcceptAction = async () =>
                        {
                            // The flag is set on the row before the rerun because
                            // _ValidateCylinder reads it from the row.
                            receiveFromVendorScanViewModel.IgnoreLocationValidation = true;

                            await fillCylinderAction.Invoke();
                        }
                    });
                    break;
                // OK keeps the row in error; only DISCARD removes it.
                case FillCylinderScanErrorType.ServiceCallError:
                    DialogManager.Show(new DialogQuestion
                    {
                        ButtonAcceptText = "OK",
                        ButtonDeclineText = "DISCARD",
                        Message = receiveFromVendorScanViewModel.WebServiceErrorMessage,
                        Title = "Web Service Error",
                        DeclineAction = () => { discardAction.Invoke(); }
                    });
                    break;
                // Accepting sets the status to empty inventory, so the customer site check in
                // _ValidateCylinder passes on the rerun.
                case FillCylinderScanErrorType.AtCustomerSite:
                    DialogManager.Show(new DialogQuestion
                    {
                        ButtonAcceptText = "YES",
                        ButtonDeclineText = "NO",
                        ButtonNeutralText = "DISCARD",
                        Message = "Cylinder status is customer site.  Perform adjustment? ",
                        Title = "Adjust Status",
                        NeutralAction = () => { discardAction.Invoke(); },
                        AcceptAction = async () =>
                        {
                            receiveFromVendorScanViewModel.Cylinder.CylinderStatus =
                                CylinderStatusType.EmptyInventory;

                            await fillCylinderAction.Invoke();
                        }
                    });
                    break;
                // The message shows the row's current item. Accepting copies the page's item onto
                // the cylinder so the item comparison passes.
                case FillCylinderScanErrorType.DifferentItem:
                    DialogManager.Show(new DialogQuestion
                    {
                        ButtonAcceptText = "YES",
                        ButtonDeclineText = "NO",
                        ButtonNeutralText = "DISCARD",
                        Message =
                            $"Change item from {DataFormatter.FormatSupplierPart(receiveFromVendorScanViewModel.Supplier, receiveFromVendorScanViewModel.Part)}?",
                        Title = "Change Item",
                        NeutralAction = () => { discardAction.Invoke(); },
                        AcceptAction = async () =>
                        {
                            receiveFromVendorScanViewModel.Cylinder.Supplier = mCylinder.Supplier;
                            receiveFromVendorScanViewModel.Cylinder.Part = mCylinder.Part;

                            await fillCylinderAction.Invoke();
                        }
                    });
                    break;
                // _ValidateCylinder compares the last receipt date with today's date, so setting
                // it to yesterday lets the rerun pass. The changed date stays on the row's
                // cylinder and is sent with the receipt.
                case FillCylinderScanErrorType.HasBeenReceived:
                    DialogManager.Show(new DialogQuestion
                    {
                        ButtonAcceptText = "YES",
                        ButtonDeclineText = "NO",
                        ButtonNeutralText = "DISCARD",
                        Message = "Cylinder has already been received for this item.  Continue?",
                        Title = "Cylinder Received",
                        NeutralAction = () => { discardAction.Invoke(); },
                        AcceptAction = async () =>
                        {
                            receiveFromVendorScanViewModel.Cylinder.LastReceivedFromVendorDate = DateTime.Today.AddDays(-1);
                            
                            await fillCylinderAction.Invoke();
                        }
                    });
                    break;
                // The row is kept in mSavedViewModel and the candidates are listed; the chosen
                // cylinder comes back through Refresh to _LoadCylinder.
                case FillCylinderScanErrorType.MultipleCylinders:
                    DialogManager.Show(new DialogQuestion
                    {
                        ButtonAcceptText = "YES",
                        ButtonDeclineText = "NO",
                        ButtonNeutralText = "DISCARD",
                        Message = TextLibrary.MultipleCylindersTitleMessage.Item2,
                        Title = TextLibrary.MultipleCylindersTitleMessage.Item1,
                        NeutralAction = () => { discardAction.Invoke(); },
                        AcceptAction = async () =>
                        {
                            // Must be set before navigating, since _LoadCylinder checks it first
                            // when the cylinder returns.
                            mSavedViewModel = receiveFromVendorScanViewModel;

                            NavigateForward(DestinationMappings.CylinderListPage,
                                receiveFromVendorScanViewModel.Cylinders.ToList());
                        }
                    });
                    break;
                // Users allowed to attach tags get an action sheet; the others can only discard.
                case FillCylinderScanErrorType.TagIDNotOnFile:
                    if (ViewModelHelper.IsAuthorizedForAttachTags)
                    {
                        var actionSheetItems = TextLibrary.GetAttachTagActionSheetItems(true);

                        DialogManager.Show(new DialogActionSheet
                        {
                            Title = "Cylinder Actions",
                            Prompts = actionSheetItems.Values.ToList(),
                            SelectedActionString = selectedAction =>
                            {
                                // The chosen prompt text is mapped back to its key.
                                var selectedItem = actionSheetItems.FirstOrDefault(item =>
                                    item.Value.StringsNullTrimMatchIgnoreCase(selectedAction.NullTrim()));

                                switch (selectedItem.Key)
                                {
                                    case TextLibrary.AttachTagActionSheetKeys.AssignNewTag:
                                    case TextLibrary.AttachTagActionSheetKeys.AssignSwapTag:
                                    case TextLibrary.AttachTagActionSheetKeys.EnterHistoricalFill:
                                        {
                                            // The three attach choices share this setup: the
                                            // barcode is formatted, the cylinder is marked
                                            // provisioned, the sub-mode is set in local settings,
                                            // and the row's Id is saved for _LoadCylinder.
                                            receiveFromVendorScanViewModel.Cylinder.Barcode =
                                                receiveFromVendorScanViewModel.Cylinder.Barcode
                                                    .ApplyTagIdFormat(StaticConfiguration.Cylinder.TagFormatType);

                                            receiveFromVendorScanViewModel.Cylinder.CylinderState =
                                                CylinderState.Provisioned;

                                            switch (selectedItem.Key)
                                            {
                                                case TextLibrary.AttachTagActionSheetKeys.AssignNewTag:
                                                    ViewModelHelper.LocalSettings.ApplicationSubModeType =
                                                        ApplicationSubModeType.AssociateTagId;
                                                    break;
                                                case TextLibrary.AttachTagActionSheetKeys.AssignSwapTag:
                                                    ViewModelHelper.LocalSettings.ApplicationSubModeType =
                                                        ApplicationSubModeType.SwapTagId;
                                                    break;
                                                case TextLibrary.AttachTagActionSheetKeys.EnterHistoricalFill:
                                                    ViewModelHelper.LocalSettings.ApplicationSubModeType =
                                                        ApplicationSubModeType.EnterHistoricalFill;
                                                    break;
                                            }

                                            // SavedViewModelId lets _LoadCylinder replace this
                                            // row, under its old Index, when the attach-tags page
                                            // returns a cylinder.
                                            SavedViewModelId = receiveFromVendorScanViewModel.Id;

                                            NavigateForward(DestinationMappings.AttachTagsDetailPage,
                                                receiveFromVendorScanViewModel.Cylinder);

                                            break;
                                        }
                                    case TextLibrary.AttachTagActionSheetKeys.Discard:
                                        discardAction.Invoke();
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
                            AcceptAction = () =>
                            {
                                discardAction.Invoke();
                            }
                        });
                    }
                    break;
                // Error types such as Duplicate, FormatError, NoItemAssociated and the status
                // errors have no correction and are offered for discard only.
                default:
                    DialogManager.Show(new DialogQuestion
                    {
                        IsYesNoAlert = true,
                        Message = "Would you like to discard this scan?",
                        Title = "Discard Scan",
                        AcceptAction = () =>
                        {
                            discardAction.Invoke();
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// Searches by serial number and turns the outcome into a Result the pipeline can use. A
        /// single match is checked for a duplicate barcode on another row, and several matches
        /// become a MultipleCylinders error that holds them. With no match, the typed serial
        /// already on another row is an error; otherwise success is reported with no value plus the
        /// search's failure details, which the pipeline turns into not on file or a service error.
        /// Success false means an error row was stored here.
        /// </summary>
        private async Task<Result<Cylinder>> _SearchCylindersByManufacturer(
            ReceiveFromVendorScanViewModel viewModel)
        {
            var result = new Result<Cylinder>();

            var searchResult =
                await CylinderManager.SearchCylindersByManufacturer(string.Empty, viewModel.Barcode, false, false);

            if (searchResult.Success && searchResult.Value.HasData())
            {
                result.Success = true;

                if (IsItemRequired)
                {
                    foreach (var cylinder in searchResult.Value)
                    {
                        // The cylinder's own volume becomes the popup default, falling back to the
                        // reference SpecialFactor. Then the volume is cleared when the page item
                        // requires entry, or otherwise set to the page item's volume. For example,
                        // volume 0, SpecialFactor 300 and IsVolumeRequired true give default 300
                        // and volume 0, which _ValidateCylinder reports as volume required.
                        cylinder.FillCylinderDefaultVolume = cylinder.CylinderVolume != decimal.Zero ?
                                                                cylinder.CylinderVolume :
                                                                mCylinder.SpecialFactor;
                        cylinder.CylinderVolume = mCylinder.IsVolumeRequired ?
                                                    decimal.Zero :
                                                    mCylinder.CylinderVolume;
                    }
                }

                if (searchResult.Value.Count == 1)
                {
                    // The matched cylinder's tag barcode, not the typed serial, is compared
                    // against the other rows.
                    var existingScan = _FindScanOnAnotherRow(searchResult.Value[0].Barcode, viewModel.Id);

                    if (existingScan != null)
                    {
                        viewModel.ResetCylinder(searchResult.Value[0]);

                        result.Success = false;
                        viewModel.ErrorType = FillCylinderScanErrorType.Duplicate;
                        // A matching row that has already succeeded means the cylinder was
                        // received on this page; any other state means the serial was already
                        // scanned.
                        viewModel.ErrorTypeToString = existingScan.State == FillCylinderScanState.Success ?
                                                        TextLibrary.BuildCylinderAlreadyText("received") :
                                                        "MFG serial number already scanned";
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
                    // The candidates are kept on the row for the cylinder list page that
                    // _ResolveScan opens.
                    viewModel.Cylinders = searchResult.Value.ToArray();

                    await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");

                    _UpsertScanViewModel(viewModel);
                }
            }
            else if (_FindScanOnAnotherRow(viewModel.Barcode, viewModel.Id) != null)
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
                // Success with no Value skips the found path of the pipeline and lands in its
                // not-on-file or service error branch.
                result.Success = true;
                result.ErrorCode = searchResult.ErrorCode;
                result.Message = searchResult.Message;
                result.ValidationFailureType = searchResult.ValidationFailureType;
            }

            return result;
        }

        /// <summary>
        /// Duplicates were already excluded before this lookup, so the result passes through; in
        /// item mode the volumes are prepared as in _SearchCylindersByManufacturer.
        /// </summary>
        private async Task<Result<Cylinder>> _SearchCylindersByTagId(ReceiveFromVendorScanViewModel viewModel)
        {
            var searchResult = await CylinderManager.SearchCylindersByTagId(viewModel.Barcode, false, false);

            if (searchResult.Success && searchResult.Value != null && IsItemRequired)
            {
                searchResult.Value.FillCylinderDefaultVolume = searchResult.Value.CylinderVolume != decimal.Zero ?
                                                                searchResult.Value.CylinderVolume :
                                                                mCylinder.SpecialFactor;
                searchResult.Value.CylinderVolume = mCylinder.IsVolumeRequired ?
                                                        decimal.Zero :
                                                        mCylinder.CylinderVolume;
            }

            return searchResult;
        }

        /// <summary>
        /// Writes mDateTime directly and bypasses the DateTime setter, so opening the picker does
        /// not fill or validate a field. For any other DateType the previous mDateTime is returned.
        /// </summary>
        private DateTime _CalculateThePickerDate()
        {
            switch (DateType)
            {
                case CylinderFieldType.LotNumberExpirationDate:
                    mDateTime = CylinderManager.CalculateDatePickerInitialValue(DateType, LotExpirationDate);
                    break;
                case CylinderFieldType.ShelfLifeDate:
                    mDateTime = CylinderManager.CalculateDatePickerInitialValue(DateType, ShelfLifeDate, true);
                    break;
            }

            return mDateTime;
        }

        /// <summary>
        /// Restores the volume field directly, without the setter's validation or notification. The
        /// Cancel lock is released here for both the direct path and the dialog's accept path.
        /// </summary>
        private void _CancelPopup()
        {
            mVolume = mPopupOriginalVolume;

            _TogglePopup(false);
            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mCancelPopupCommand.Name));
        }

        /// <summary>
        /// A result that TryHandleApiResult handles ends here. A missing lot offers to add it:
        /// accepting loads it with no expiration and, if a date is then required, opens the picker;
        /// declining clears the number on the main thread and refocuses its field. A found lot is
        /// loaded with its expiration date and the typed number.
        /// </summary>
        private void _HandleRetrieveGasLotNumberResult(Result<Lot> retrieveResult)
        {
            if (TryHandleApiResult(retrieveResult, NavigateForward))
            {
                return;
            }

            if (retrieveResult.Value == null || retrieveResult.ValidationFailureType == ValidationFailureType.NotOnFile)
            {
                LotExpirationDate = string.Empty;
                _ValidateAndFormatLotExpirationDate();

                DialogManager.Show(new DialogQuestion
                {
                    IsYesNoAlert = true,
                    Message = "Lot number !X! not on file for item. Add it to the Lot Number File?".Replace("!X!", LotNumber),
                    Title = "Lot Number",
                    DeclineAction = () =>
                    {
                        ThreadCoordinator.BeginInvokeOnMainThread(() => { LotNumber = string.Empty; });
                        SendMessageOnUiThread(new FocusMessage { FieldName = "GasLotNumber" });
                    },
                    AcceptAction = () =>
                    {
                        LoadLot(new Lot { LotNumber = LotNumber, ExpirationDate = null });

                        // LoadLot has just recomputed IsLotExpirationDateRequired, so this reads
                        // the new value.
                        if (IsLotExpirationDateRequired)
                        {
                            DatePickerCommand.Execute(CylinderFieldType.LotNumberExpirationDate);
                            SendMessageOnUiThread(new FocusMessage { FieldName = "LotNumberExpirationDate" });
                        }
                    }
                });
            }
            else
            {
                // A new Lot is built with the typed number, so mGasLot matches LotNumber and no
                // lot error remains.
                LoadLot(new Lot { LotNumber = LotNumber, ExpirationDate = retrieveResult.Value.ExpirationDate });
            }
        }

        /// <summary>
        /// Opening records the current volume as the cancel baseline. The page's delegate is called
        /// on the main thread for both opening and closing.
        /// </summary>
        private void _TogglePopup(bool showPopup)
        {
            if (showPopup)
            {
                mPopupOriginalVolume = Volume;
            }

            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                TogglePopup.Invoke(PopupType.ReceiveFromVendor, showPopup);
            });
        }

        private async Task<Result<Lot>> _TryRetrieveGasLotNumber(string supplier, string part, string locationCode)
        {
            UserDialogs.ShowLoading("Searching for lot number...");
            // Searches for the typed lot number of the given item at the location while a loading
            // indicator is shown.
            var lotResult = await InventoryManager.SearchLot(supplier, part, locationCode, LotNumber);
            UserDialogs.HideLoading();

            return lotResult;
        }

        /// <summary>
        /// Finds inventory for the cylinder's item at the page location. Supplier and part are
        /// joined into one search text, so "ABC" and "123" give "ABC123", and the match type is set
        /// to supplier and part.
        /// </summary>
        private async Task<Result<List<Inventory>>> _TryRetrieveItem(string supplier, string part)
        {
            return await InventoryManager.SearchInventoryLocations(new Inventory
            {
                SearchText = supplier + part,
                Locations = new List<InventoryLocation> { new InventoryLocation { Location = mLocation.LocationCode } },
                RetrieveMatchingInventoryType = RetrieveMatchingInventoryType.SupplierPart
            });
        }

        /// <summary>
        /// Recomputes the lot error and the expiration requirement from LotNumber.
        /// </summary>
        private void _UpdateLotDependentFields()
        {
            Errors.Remove(CylinderFieldType.LotNumber);

            // An expiration date is required only with expanded lot tracking and a non-empty lot
            // number.
            IsLotExpirationDateRequired = StaticConfiguration.Order.IsExpandedLotTrackingEnabled && !string.IsNullOrEmpty(LotNumber);

            // The number is invalid when it is blank or differs from mGasLot's number, which
            // catches edits typed after a lot was loaded.
            if (string.IsNullOrWhiteSpace(LotNumber) || (mGasLot != null && !mGasLot.LotNumber.Matches(LotNumber)))
            {
                Errors.Add(CylinderFieldType.LotNumber, ErrorInfo.ToInvalidLotNumber(LotNumber));
            }

            if (IsLotExpirationDateRequired)
            {
                _ValidateAndFormatLotExpirationDate();
            }
            else
            {
                // Without a required expiration, any stale date text is cleared.
                LotExpirationDate = string.Empty;
            }

            RaisePropertyChanged(() => Errors);
            RaisePropertyChanged(() => CanSavePopupExecute);
        }

        /// <summary>
        /// Adds one received cylinder to the replenish totals. In item mode one entry for the
        /// page's inventory location collects everything; in location mode entries are kept per
        /// inventory location. For example, two cylinders of volume 50 and 40 at one location give
        /// Quantity 2 and Volume 90.
        /// </summary>
        private void _UpdateReplenishRequest(Cylinder cylinder)
        {
            if (StaticConfiguration.Cylinder.IsItemRequiredInFromVendorMode)
            {
                if (mReplenishQuantities == null)
                {
                    mReplenishQuantities = new List<ReplenishQuantity>
                    {
                        new ReplenishQuantity
                        {
                            // A missing inventory location id becomes Guid.Empty.
                            InventoryLocationId = mCylinder.InventoryLocationId ?? Guid.Empty,
                            Quantity = decimal.Zero,
                            Volume = decimal.Zero
                        }
                    };
                }

                var request = mReplenishQuantities.First();
                request.Volume += cylinder.CylinderVolume;
                // The pre-increment adds one and the assignment writes that same value back, so
                // each cylinder adds one to Quantity.
                request.Quantity = ++request.Quantity;
            }
            else
            {
                lock (mReplenishQuantitiesLock)
                {
                    if (mReplenishQuantities == null)
                    {
                        mReplenishQuantities = new List<ReplenishQuantity>();
                    }

                    var request =
                        mReplenishQuantities.FirstOrDefault(quantity =>
                            quantity.InventoryLocationId == cylinder.InventoryLocationId);

                    // The first cylinder from a new inventory location starts its own entry at
                    // zero before the totals are added.
                    if (request == null)
                    {
                        request = new ReplenishQuantity
                        {
                            InventoryLocationId = cylinder.InventoryLocationId ?? Guid.Empty,
                            Quantity = decimal.Zero,
                            Volume = decimal.Zero
                        };

                        mReplenishQuantities.Add(request);
                    }

                    request.Volume += cylinder.CylinderVolume;
                    request.Quantity = ++request.Quantity;
                }
            }
        }

        /// <summary>
        /// Replaces the row with the same Id rather than adding a second one, so a scan that is
        /// reprocessed keeps a single row. The replaced row goes to the end of the list, but the
        /// display order is unaffected because ScanViewModels sorts by Index, not by list position.
        /// </summary>
        /// <summary>
        /// The row, shown or not, that holds the barcode other than the row with the given Id.
        /// </summary>
        private ReceiveFromVendorScanViewModel _FindScanOnAnotherRow(string barcode, Guid id)
        {
            lock (mScannedLinesLock)
            {
                return mScanViewModels.FirstOrDefault(singleViewModel => singleViewModel.Barcode.Matches(barcode) && singleViewModel.Id != id);
            }
        }

        private void _UpsertScanViewModel(ReceiveFromVendorScanViewModel viewModel)
        {
            lock (mScannedLinesLock)
            {
                // Matching by Id rather than barcode lets a reprocessed row replace itself while
                // duplicates with the same barcode stay separate.
                var existingViewModel = mScanViewModels.FirstOrDefault(vm => vm.Id == viewModel.Id);

                if (existingViewModel != null)
                {
                    mScanViewModels.Remove(existingViewModel);
                    mScanViewModels.Add(viewModel);
                }
                else
                {
                    mScanViewModels.Add(viewModel);
                }
            }

            // Notifications are queued to the main thread after the lock is released, so
            // background callers do not raise bindings directly.
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                RaisePropertyChanged(() => ScanViewModels);
                RaisePropertyChanged(() => ScanCount);
            });
        }
        /// <summary>
        /// The manager returns an error, the parsed date and display text. On success the parsed
        /// date goes into mGasLot for the save and the text is reformatted; a required shelf life
        /// that is in error is then filled from the lot date. On error the typed text stays as
        /// entered.
        /// </summary>
        private void _ValidateAndFormatLotExpirationDate()
        {
            Errors.Remove(CylinderFieldType.LotNumberExpirationDate);

            (var error, DateTime? lotExpirationDate, var lotExpirationDateString) =
                CylinderManager.ValidateAndFormatLotExpirationDate(LotExpirationDate);

            if (error != null)
            {
                Errors.Add(CylinderFieldType.LotNumberExpirationDate, error);
            }
            else
            {
                mGasLot.ExpirationDate = lotExpirationDate;
                LotExpirationDate = lotExpirationDateString;

                if (IsShelfLifeDateRequired && Errors.ContainsKey(CylinderFieldType.ShelfLifeDate))
                {
                    // The shelf life validator does not call back into lot validation, so this
                    // does not loop.
                    ShelfLifeDate = LotExpirationDate;
                    _ValidateAndFormatShelfLifeDate();
                }
            }

            RaisePropertyChanged(() => Errors);
            RaisePropertyChanged(() => CanSavePopupExecute);
        }

        /// <summary>
        /// Validates the shelf life text as required and stores its parsed date for the save.
        /// </summary>
        private void _ValidateAndFormatShelfLifeDate()
        {
            Errors.Remove(CylinderFieldType.ShelfLifeDate);

            (var error, var shelfLifeExpirationDate, var shelfLifeExpirationDateString) =
                CylinderManager.ValidateAndFormatShelfLifeDate(ShelfLifeDate, true);

            // Stored even when there is an error, so the save copies whatever the manager last
            // parsed.
            mSavedShelfLifeDate = shelfLifeExpirationDate;

            // The text is replaced only when the manager returns a non-blank formatted value, so
            // invalid input stays visible for editing.
            if (!string.IsNullOrWhiteSpace(shelfLifeExpirationDateString))
            {
                ShelfLifeDate = shelfLifeExpirationDateString;
            }

            if (error != null)
            {
                Errors.Add(CylinderFieldType.ShelfLifeDate, error);
            }

            RaisePropertyChanged(() => Errors);
            RaisePropertyChanged(() => CanSavePopupExecute);
        }

        /// <summary>
        /// Checks run in a fixed order and the first failing one sets the error: missing item,
        /// frozen, lost, retired or out-of-scope status, invalid workflow transition, customer
        /// site, then a different item or location in item mode, a receipt already today, a due
        /// retest and a missing required volume. The retest case only sets NeedsToBeRetested and
        /// leaves the row clean, so the cylinder is still received, and it also skips the volume
        /// check.
        /// </summary>
        private void _ValidateCylinder(ReceiveFromVendorScanViewModel viewModel)
        {
            var isFromCustomerScenarioForNoItemCylinder = false;

            // A cylinder with no supplier or part cannot be matched to an item, so it fails before
            // any status check.
            if (string.IsNullOrEmpty(viewModel.Cylinder.Supplier.NullTrim()) ||
                string.IsNullOrEmpty(viewModel.Cylinder.Part.NullTrim()))
            {
                viewModel.ErrorType = FillCylinderScanErrorType.NoItemAssociated;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.WorkflowState.StatusType == CylinderStatusType.Frozen)
            {
                // The flag makes the four status errors switch their text to receive wording after
                // the chain, turning "fill not allowed" into "receive from vendor not allowed".
                isFromCustomerScenarioForNoItemCylinder = true;
                viewModel.ErrorType = FillCylinderScanErrorType.StatusFrozen;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.WorkflowState.StatusType == CylinderStatusType.Lost)
            {
                isFromCustomerScenarioForNoItemCylinder = true;
                viewModel.ErrorType = FillCylinderScanErrorType.StatusLost;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.WorkflowState.StatusType == CylinderStatusType.Retired)
            {
                isFromCustomerScenarioForNoItemCylinder = true;
                viewModel.ErrorType = FillCylinderScanErrorType.StatusRetired;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.WorkflowState.StatusType == CylinderStatusType.OutOfScope)
            {
                isFromCustomerScenarioForNoItemCylinder = true;
                viewModel.ErrorType = FillCylinderScanErrorType.StatusOutOfScope;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (!_ValidTransition(viewModel.Cylinder.Workflow, viewModel.WorkflowState))
            {
                viewModel.ErrorType = FillCylinderScanErrorType.InvalidWorkflowStateTransition;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.Cylinder.CylinderStatus == CylinderStatusType.CustomerSite)
            {
                viewModel.ErrorType = FillCylinderScanErrorType.AtCustomerSite;
                viewModel.State = FillCylinderScanState.Error;
            }
            else
            {
                // Both item checks apply only in item mode, since location mode has no fixed page
                // item to compare.
                if (IsItemRequired && (
                        !mCylinder.Supplier.StringsNullTrimMatchIgnoreCase(viewModel.Supplier) ||
                        !mCylinder.Part.StringsNullTrimMatchIgnoreCase(viewModel.Part)))
                {
                    viewModel.ErrorType = FillCylinderScanErrorType.DifferentItem;
                    viewModel.State = FillCylinderScanState.Error;
                }
                else if (IsItemRequired && !viewModel.IgnoreLocationValidation &&
                         !viewModel.Cylinder.Location.Matches(mCylinder.Location))
                {
                    viewModel.ErrorType = FillCylinderScanErrorType.InvalidLocationForTagIdRequiredItem;
                    viewModel.State = FillCylinderScanState.Error;
                }
                else if (viewModel.Cylinder.LastReceivedFromVendorDate.HasValue &&
                         viewModel.Cylinder.LastReceivedFromVendorDate.Value.Date == DateTime.Today.Date)
                {
                    viewModel.ErrorType = FillCylinderScanErrorType.HasBeenReceived;
                    viewModel.State = FillCylinderScanState.Error;
                }
                else if (viewModel.Cylinder.OwnershipType != CylinderOwnershipTypes.Loaner &&
                         StaticConfiguration.Cylinder.DoValidateRetestDatesInReceiveFromVendor &&
                         (!viewModel.Cylinder.RetestDate.HasValue ||
                          viewModel.Cylinder.RetestDate.Value.Date <= DateTime.Today.Date))
                {
                    viewModel.NeedsToBeRetested = true;
                }
                else if (mCylinder.IsVolumeRequired && viewModel.Cylinder.CylinderVolume == decimal.Zero)
                {
                    // A single-entry aggregate list lets _ResolveScan open the popup with only the
                    // volume field.
                    viewModel.AggregatedErrorTypes = new[]
                    {
                        FillCylinderScanErrorType.VolumeRequired
                    };
                    viewModel.ErrorType = FillCylinderScanErrorType.AggregateErrors;
                    viewModel.ErrorTypeToString = "Cylinder requires: volume";
                    viewModel.State = FillCylinderScanState.Error;
                }
            }

            if (viewModel.State == FillCylinderScanState.Error)
            {
                if (isFromCustomerScenarioForNoItemCylinder)
                {
                    viewModel.ErrorTypeToString =
                        viewModel.ErrorTypeToString.Replace("fill not allowed", "receive from vendor not allowed");
                }

                // Played once here for whichever error was set above.
                Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
            }
        }

        /// <summary>
        /// Uses the first inventory record for the item at the page location to fill in the
        /// cylinder's decimals, inventory location and volumes, then collects missing data. An item
        /// that is not tag-ID-required at that location is an error by itself. Otherwise each
        /// needed field among shelf life, volume and lot is added to the aggregate list, and a
        /// non-empty list makes the row AggregateErrors, which _ResolveScan turns into the popup.
        /// An empty result means the item is not at that location.
        /// </summary>
        private void _ValidateItem(Result<List<Inventory>> inventoryResult, ReceiveFromVendorScanViewModel viewModel)
        {
            if (TryHandleAuthorizationFailure(inventoryResult.ErrorCode, NavigateForward))
            {
                return;
            }

            if (inventoryResult.Success && inventoryResult.Value != null && inventoryResult.Value.Any())
            {
                var inventory = inventoryResult.Value[0];

                viewModel.Cylinder.DecimalsInVolume = inventory.DecimalsInVolume;
                // The first location entry is used; the search asked for one location only.
                viewModel.Cylinder.InventoryLocationId = inventory.Locations.First().InventoryLocationId;
                // The default is computed before the volume is overwritten, so it reads the
                // cylinder's original volume.
                viewModel.Cylinder.FillCylinderDefaultVolume = viewModel.Cylinder.CylinderVolume != decimal.Zero ?
                                                                viewModel.Cylinder.CylinderVolume :
                                                                inventory.SpecialFactor;
                viewModel.Cylinder.CylinderVolume = _IsVolumeRequired(inventory) ?
                                                            decimal.Zero :
                                                            inventory.SpecialFactor;

                var aggregateErrorTypes = new List<FillCylinderScanErrorType>();
                var errorTypesNames = new List<string>();

                // A non-tag-ID-required item is reported on its own, without the missing-data
                // checks.
                if (!inventory.Locations.First().IsTagIdRequired)
                {
                    viewModel.ErrorType = FillCylinderScanErrorType.NotTagIdRequiredItem;
                    viewModel.State = FillCylinderScanState.Error;
                }
                else
                {
                    if (inventory.IsShelfLifeRequired)
                    {
                        viewModel.ErrorType = FillCylinderScanErrorType.ShelfLifeDateRequired;
                        aggregateErrorTypes.Add(FillCylinderScanErrorType.ShelfLifeDateRequired);
                        viewModel.State = FillCylinderScanState.Error;

                        errorTypesNames.Add("shelf life date");
                    }

                    if (_IsVolumeRequired(inventory) && viewModel.Cylinder.CylinderVolume == decimal.Zero)
                    {
                        viewModel.ErrorType = FillCylinderScanErrorType.VolumeRequired;
                        aggregateErrorTypes.Add(FillCylinderScanErrorType.VolumeRequired);
                        viewModel.State = FillCylinderScanState.Error;

                        errorTypesNames.Add("volume");
                    }

                    if (inventory.IsLotTracked)
                    {
                        viewModel.ErrorType = FillCylinderScanErrorType.LotNumberRequired;
                        aggregateErrorTypes.Add(FillCylinderScanErrorType.LotNumberRequired);
                        viewModel.State = FillCylinderScanState.Error;

                        errorTypesNames.Add("lot number");
                    }

                    // The three checks each overwrite ErrorType, but when any entry exists it is
                    // replaced by AggregateErrors.
                    viewModel.AggregatedErrorTypes = aggregateErrorTypes.ToArray();

                    if (viewModel.AggregatedErrorTypes.Any())
                    {
                        viewModel.ErrorType = FillCylinderScanErrorType.AggregateErrors;
                        viewModel.State = FillCylinderScanState.Error;
                        // Names join in the order checked, so missing shelf life and lot number
                        // give a message listing "shelf life date" then "lot number".
                        viewModel.ErrorTypeToString = $"Cylinder requires: {errorTypesNames.CommaJoin()}";
                    }
                }
            }
            else if (inventoryResult.Success && inventoryResult.Value != null && !inventoryResult.Value.Any())
            {
                viewModel.ErrorType = FillCylinderScanErrorType.InvalidLocationForItem;
                // The "[sup part]" placeholder in the row's message is replaced with the formatted
                // item.
                viewModel.ErrorTypeToString = viewModel.ErrorTypeToString.Replace("[sup part]",
                    DataFormatter.FormatSupplierPart(viewModel.Cylinder.Supplier, viewModel.Cylinder.Part));
                viewModel.State = FillCylinderScanState.Error;
            }
            else
            {
                viewModel.ErrorType = FillCylinderScanErrorType.ServiceCallError;
                viewModel.WebServiceErrorMessage = inventoryResult.Message;
                viewModel.State = FillCylinderScanState.Error;

                Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
            }

            if (viewModel.State == FillCylinderScanState.Error)
            {
                Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
            }
        }

        /// <summary>
        /// Asks configuration for the states reachable from the row's current workflow state, and
        /// accepts the transition when one matches the reference cylinder's state by name.
        /// </summary>
        private bool _ValidTransition(string workflow, CylinderWorkflowState workflowState)
        {
            // A null answer becomes an empty list, so the transition is rejected.
            var states = ConfigurationManager.ResolveCylinderWorkflowStates(workflow, workflowState)?.Item2 ??
                         new List<CylinderWorkflowState>();

            return states != null && states.Any(state =>
                       state.State.StringsNullTrimMatchIgnoreCase(mCylinder.WorkflowState.State));
        }
    }
}
