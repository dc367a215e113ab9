/*
 * Runs a scan page where each scanned tag ID or manufacturer serial number becomes a row that is
 * looked up in the background and ends up in progress, in error, or handed to a subclass. A scan
 * enters through SearchCommand, whose handler checks the format, bumps the counters and calls
 * _PerformLookupByTagId or _PerformLookupByMfg. Each of these adds a MatchInProgress row through
 * UpsertScanViewModel and runs the cylinder search on a worker task. The result then goes to
 * _HandleSearchCylindersResult, which passes a found cylinder to the subclass's HandleTagIdFound
 * or marks the row as an error. LoadCylinder reworks a saved row with a cylinder supplied through
 * Refresh. Every list access takes one shared lock, and change notifications are posted to the
 * main thread.
 */
namespace IxreVio.Tims.ViewModels
{
    #region Using Directives

    using GalaSoft.MvvmLight;
    using IxreVio.MobileCore.Core;
    using IxreVio.MobileCore.Core.Models.Enums;
    using IxreVio.MobileCore.IocService;
    using IxreVio.MobileCore.Interfaces.Sound;
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.BarcodeScanner;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.MobileCore.Models.Messages;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.MobileCore.Core.Validation.Cylinder;
    using IxreVio.Tims.Managers.Contracts;
    using IxreVio.Tims.Models;

    #endregion

    public abstract class BaseTransferTransitionRequalifyScanPageViewModel : BaseScanningViewModel,
        ITransferTransitionRequalifyScanPageViewModel
    {
        #region Constants

        /// <summary>
        /// Static, so one lock is shared by every instance of this class and its subclasses; every
        /// read and write of mScanViewModels shown here happens inside it.
        /// </summary>
        private static readonly object mScannedLinesLock = new object();

        #endregion

        #region Fields

        private readonly LazyDependency<IConfigurationManager> mConfigurationManager =
            new LazyDependency<IConfigurationManager>();
        
        private readonly LazyDependency<ICylinderManager> mCylinderManager =
            new LazyDependency<ICylinderManager>();

        private readonly LazyDependency<IInventoryManager> mInventoryManager =
            new LazyDependency<IInventoryManager>();

        private readonly LazyDependency<ISound> mSound =
            new LazyDependency<ISound>();

        private TimsRelayCommand<object> mListItemTappedCommand;
        /// <summary>
        /// Scan total shown by ScanCount; it goes up once per accepted search action, format errors
        /// included, and down in Discard.
        /// </summary>
        private int mScanCount;
        /// <summary>
        /// All rows whatever filter is shown; rows are found by Id for replacement and removal, so
        /// list order carries no meaning.
        /// </summary>
        private readonly List<TransferTransitionRequalifyScanViewModel> mScanViewModels;
        private TimsRelayCommand<object> mSearchCommand;
        private CylinderSearchModeType mSearchMode;
        private string mTagId;
        private TimsRelayCommand<object> mToggleSearchModeCommand;
        /// <summary>
        /// Only ever increases and becomes each new row's Index, which ScanViewModels sorts on so
        /// the newest scan appears first.
        /// </summary>
        private int mScanIndexCount;

        #endregion

        #region Constructors

        protected BaseTransferTransitionRequalifyScanPageViewModel(Cylinder cylinder)
        {
            ShowMenuIcon = true;
            // With ShowAllScans set, the ScanViewModels filter lets every row through until the
            // page changes it.
            ShowAllScans = true;
            this.ConfirmOnBack = true;
            mScanViewModels = new List<TransferTransitionRequalifyScanViewModel>();
            Cylinder = cylinder;
            mScanIndexCount = 0;
            mFilterTypesApplied = new[] { ListPageFilterType.ErrorScans };
            TrySetGeoCoordinates();
        }

        #endregion

        #region Properties

        protected IConfigurationManager ConfigurationManager => mConfigurationManager.Value;
        
        protected override string ConfirmBackTitle => "Confirm Done";

        protected ICylinderManager CylinderManager => mCylinderManager.Value;

        /// <summary>
        /// FilterText and TagId both read and write mTagId; only a FilterText write raises a change
        /// notification.
        /// </summary>
        public string FilterText
        {
            get => mTagId;
            set => Set(ref mTagId, value, false);
        }

        protected Cylinder Cylinder { get; }

        /// <summary>
        /// The action lock stops a second tap from running while one is in progress. Only rows
        /// reporting CanBeResolved reach ResolveScan, but the lock is released after a delay in
        /// both cases.
        /// </summary>
        public TimsRelayCommand<object> ListItemTappedCommand => mListItemTappedCommand ?? (mListItemTappedCommand = new TimsRelayCommand<object>(vm =>
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mListItemTappedCommand.Name)))
            {
                var typedVm = (TransferTransitionRequalifyScanViewModel)vm;

                if (typedVm.CanBeResolved)
                {
                    ResolveScan(typedVm);
                }

                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mListItemTappedCommand.Name));
            }
        }));

        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        public Guid? SavedViewModelId { get; set; }

        protected TransferTransitionRequalifyScanViewModel SavedViewModel { get; set; }

        public string ScanCount => string.Format("Scanned: {0}", mScanCount);

        /// <summary>
        /// Returns a new snapshot taken under the lock, so callers can enumerate it while scans are
        /// added. Rows pass when ShowAllScans is set, or when ShowErrorScans is set and the row is
        /// in Error; if both are off the list is empty. Rows with indexes 1, 2, 3 come back as 3,
        /// 2, 1.
        /// </summary>
        public IList<TransferTransitionRequalifyScanViewModel> ScanViewModels
        {
            get
            {
                lock (mScannedLinesLock)
                {
                    return
                        mScanViewModels.Where(scan => ShowAllScans || (ShowErrorScans && scan.State == FillCylinderScanState.Error))
                                       .OrderByDescending(scan => scan.Index)
                                       .ToList();
                }
            }
        }

        protected ISound Sound => mSound.Value;

        public string SearchBarPlaceholderText => CoreConstants.CylinderSearchBarPlaceholderTexts[mSearchMode];

        public override TimsRelayCommand<object> SearchCommand => mSearchCommand ?? (mSearchCommand = new TimsRelayCommand<object>(_SearchCommandFromMessage));

        public CylinderSearchModeType SearchMode
        {
            get => mSearchMode;
            set
            {
                // The placeholder and mode text depend on the mode, so they are refreshed with it.
                Set(() => SearchMode, ref mSearchMode, value);
                RaisePropertyChanged(() => SearchBarPlaceholderText);
                RaisePropertyChanged(() => SearchModeText);
            }
        }

        public string SearchModeText => string.Format("Mode: {0}", SearchMode.ToDescription());

        public string TagId
        {
            get => mTagId;
            set => mTagId = value;
        }

        /// <summary>
        /// The command parameter is the new mode itself, cast to CylinderSearchModeType; the lock
        /// is released right away rather than after a delay.
        /// </summary>
        public TimsRelayCommand<object> ToggleSearchModeCommand => mToggleSearchModeCommand ?? (mToggleSearchModeCommand = new TimsRelayCommand<object>(newMode =>
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mToggleSearchModeCommand.Name)))
            {
                SearchMode = (CylinderSearchModeType)newMode;
                ActionLockCoordinator.UnlockAction(BuildActionUri(mToggleSearchModeCommand.Name));
            }
        }));

        protected int SuccessCounter { get; set; }

        public abstract string ModeForAlreadyScanText { get; }

        public bool UseBluetoothScanner => LocalSettings.UseBluetoothScanner;

        public abstract string SuccessCount { get; }

        #endregion

        #region Explicit Interface Properties

        TimsRelayCommand ITransferTransitionRequalifyScanPageViewModel.BackCommand => BackCommand;

        TimsRelayCommand ITransferTransitionRequalifyScanPageViewModel.ScanButtonCommand => ScanButtonCommand;

        #endregion

        #region Abstract Methods

        protected abstract Task HandleTagIdFound(Result<Cylinder> retrieveResult, TransferTransitionRequalifyScanViewModel viewModel);

        protected abstract void ResolveScan(TransferTransitionRequalifyScanViewModel fillCylinderScanViewModel);

        #endregion

        #region Public Methods

        /// <summary>
        /// Filtering happens inside the ScanViewModels getter, so a change notification is enough
        /// to make the view re-read a freshly filtered list.
        /// </summary>
        public override void BuildFilteredList()
        {
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                RaisePropertyChanged(() => ScanViewModels);
            });
        }

        public override void ChangeCylinderSearchMode(CylinderSearchModeType newSearchMode)
        {
            SearchMode = newSearchMode;
        }

        /// <summary>
        /// Handles two ways of returning a cylinder to a row. With SavedViewModel, the row is
        /// treated as a successful tag ID search for the given cylinder. With only
        /// SavedViewModelId, the old row is dropped and a new tag ID lookup runs on its barcode.
        /// </summary>
        public void LoadCylinder(Cylinder cylinder)
        {
            if (SavedViewModel != null)
            {
                SavedViewModel.State = FillCylinderScanState.MatchInProgress;

                // This call is not awaited, so subclass handling may still be running when
                // SavedViewModel is cleared below.
                _HandleSearchCylindersResult(new Result<Cylinder>
                {
                    Success = true,
                    Value = cylinder
                }, SavedViewModel, false);

                SavedViewModel = null;
            }
            else if (SavedViewModelId.HasValue)
            {
                // Lock is re-entrant for the same thread, so the nested locks inside
                // _PerformLookupByTagId and UpsertScanViewModel do not block here.
                lock (mScannedLinesLock)
                {
                    var vm = mScanViewModels.FirstOrDefault(scan => scan.Id == SavedViewModelId);

                    if (vm != null)
                    {
                        cylinder.Barcode = vm.Barcode;
                        // The row must be removed before the lookup; otherwise the duplicate check
                        // would find this same barcode and mark the rescan as a duplicate.
                        mScanViewModels.Remove(vm);

                        ThreadCoordinator.BeginInvokeOnMainThread(() =>
                        {
                            RaisePropertyChanged(() => ScanViewModels);
                        });

                        // Reuses the old row's Index so the replacement keeps its place in the
                        // list. Only the barcode copied onto the passed cylinder is used on this
                        // path.
                        _PerformLookupByTagId(cylinder.Barcode, vm.Index);
                    }
                }
            }

            // Cleared on every path, including when no row with that Id was found.
            SavedViewModelId = null;
        }

        public override void Refresh(object data)
        {
            base.Refresh(data);

            // Only a Cylinder in the refresh data triggers LoadCylinder; any other data just runs
            // the base refresh.
            if (data is Cylinder cylinder)
            {
                LoadCylinder(cylinder);
            }
        }

        protected void Discard(TransferTransitionRequalifyScanViewModel scanViewModel)
        {
            lock (mScannedLinesLock)
            {
                // Matched by Id; when no row matches, nothing is removed and the count stays as it
                // is.
                var removeViewModel = mScanViewModels.FirstOrDefault(vm => vm.Id == scanViewModel.Id);

                if (removeViewModel != null)
                {
                    mScanViewModels.Remove(removeViewModel);
                    mScanCount--;

                    ThreadCoordinator.BeginInvokeOnMainThread(() =>
                    {
                        RaisePropertyChanged(() => ScanViewModels);
                        RaisePropertyChanged(() => ScanCount);
                    });
                }
            }
        }

        protected void ShowDiscardQuestion(Action acceptAction)
        {
            // A yes/no question; acceptAction is passed through as the dialog's accept action.
            DialogManager.Show(new DialogQuestion
            {
                IsYesNoAlert = true,
                Message = "Would you like to discard this scan?",
                Title = "Discard Scan",
                AcceptAction = acceptAction
            });
        }

        protected async Task<Result<Inventory>> TryRetrieveItem(Cylinder cylinder, string supplier, string part)
        {
            // Queries inventory for the supplier and part with exactly one location entry built
            // from the cylinder's location, so ValidateItem can read Locations[0] from the result.
            return await InventoryManager.RetrieveInventory(new Inventory
            {
                Supplier = supplier,
                Part = part,
                Locations = new List<InventoryLocation>
                    {
                        new InventoryLocation
                        {
                            Location = cylinder.Location,
                            Supplier = supplier,
                            Part = part
                        }
                    }
            });
        }

        /// <summary>
        /// Replaces the row with the same Id, or appends when there is none; passing the very
        /// instance already stored simply removes and re-adds it. Notifications are raised after
        /// the lock is released.
        /// </summary>
        protected void UpsertScanViewModel(TransferTransitionRequalifyScanViewModel viewModel)
        {
            lock (mScannedLinesLock)
            {
                var vm = mScanViewModels.FirstOrDefault(singleViewModel => singleViewModel.Id == viewModel.Id);

                if (vm != null)
                {
                    mScanViewModels.Remove(vm);
                    mScanViewModels.Add(viewModel);
                }
                else
                {
                    mScanViewModels.Add(viewModel);
                }
            }

            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                RaisePropertyChanged(() => ScanViewModels);
                RaisePropertyChanged(() => ScanCount);
            });
        }

        /// <summary>
        /// Does nothing when TryHandleAuthorizationFailure deals with the error code. On success,
        /// an unknown item or an item not carried at the location marks the row as an error. An
        /// item at the first location that does not require a tag ID is also an error; otherwise
        /// the state is left as it was. A failed call records the service message.
        /// </summary>
        protected virtual void ValidateItem(Result<Inventory> inventoryResult, TransferTransitionRequalifyScanViewModel viewModel)
        {
            if (TryHandleAuthorizationFailure(inventoryResult.ErrorCode, NavigateForward) == false)
            {
                if (inventoryResult.Success)
                {
                    if (inventoryResult.ValidationFailureType == ValidationFailureType.NotOnFile)
                    {
                        viewModel.ErrorType = FillCylinderScanErrorType.ItemNotOnFile;
                        // Swaps the "[sup part]" token in the row's error text for the formatted
                        // supplier and part of the row's cylinder.
                        viewModel.ErrorTypeToString = viewModel.ErrorTypeToString.Replace("[sup part]", DataFormatter.FormatSupplierPart(viewModel.Cylinder.Supplier, viewModel.Cylinder.Part));
                        viewModel.State = FillCylinderScanState.Error;
                    }
                    else if (inventoryResult.ValidationFailureType == ValidationFailureType.LocationNotOnFile)
                    {
                        viewModel.ErrorType = FillCylinderScanErrorType.InvalidLocationForItem;
                        viewModel.ErrorTypeToString = viewModel.ErrorTypeToString.Replace("[sup part]", DataFormatter.FormatSupplierPart(viewModel.Cylinder.Supplier, viewModel.Cylinder.Part));
                        viewModel.State = FillCylinderScanState.Error;
                    }
                    else if (inventoryResult.Value.Locations[0].IsTagIdRequired == false)
                    {
                        viewModel.ErrorType = FillCylinderScanErrorType.NotTagIdRequiredItem;
                        viewModel.State = FillCylinderScanState.Error;
                    }
                }
                else
                {
                    viewModel.ErrorType = FillCylinderScanErrorType.ServiceCallError;
                    viewModel.WebServiceErrorMessage = inventoryResult.Message;
                    viewModel.State = FillCylinderScanState.Error;
                }

                // Alarms on any row in Error, including one that was already in Error before this
                // method ran.
                if (viewModel.State == FillCylinderScanState.Error)
                {
                    Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                }
            }
        }

        /// <summary>
        /// Takes the second tuple item of the configured states for the workflow and state, using
        /// an empty list when there is none. Returns true when any of them matches the page
        /// Cylinder's current state; for example, configured states A and B with the cylinder in B
        /// gives true, and no configuration gives false.
        /// </summary>
        protected bool ValidTransition(string workflow, CylinderWorkflowState workflowState)
        {
            var validStates = ConfigurationManager.ResolveCylinderWorkflowStates(workflow, workflowState)?.Item2 ?? new List<CylinderWorkflowState>();

            return validStates != null && validStates.Any(state => state.State.Matches(Cylinder.WorkflowState.State));
        }

        #endregion

        #region Non-Public Methods

        private void _SearchCommandFromMessage(object barcode)
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name), false))
            {
                // A null parameter means the search came from typed text, so mTagId already holds
                // the value from FilterText.
                if (barcode != null)
                {
                    mTagId = ((Barcode)barcode).PrimaryBarcode;
                }

                if (mSearchMode == CylinderSearchModeType.TagId)
                {
                    mTagId = mTagId.ApplyTagIdFormat(StaticConfiguration.Cylinder.TagFormatType);
                }
                
                // Counters go up before validation, so rejected formats still count as scans and
                // get their own Index.
                mScanCount++;
                mScanIndexCount++;
                
                ThreadCoordinator.BeginInvokeOnMainThread(() =>
                {
                    RaisePropertyChanged(() => ScanCount);
                });
                
                // Copied before FilterText is cleared, because clearing it also clears mTagId.
                var tagId = mTagId;

                if (ViewModelHelper.LocalSettings.UseBluetoothScanner)
                {
                    FilterText = string.Empty;
                    SendMessageOnUiThread(new FocusMessage { FieldName = "SearchBar" });
                }
             
                // The validator is chosen by mode; a null violation means the value passed and the
                // lookup goes ahead.
                var violation = mSearchMode == CylinderSearchModeType.TagId ? MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ValidateTagIdToSearch(tagId, StaticConfiguration.Cylinder.TagFormatType) : CylinderStagingValidator.IsMfgSerialNumberValidLength(tagId);

                if (violation == null)
                {
                    if (mSearchMode == CylinderSearchModeType.TagId)
                    {
                        _PerformLookupByTagId(tagId, mScanIndexCount);
                    }
                    else
                    {
                        _PerformLookupByMfg(tagId, mScanIndexCount);
                    }
                }
                else
                {
                    // Cuts the message right after the word "digits" (6 characters); for example
                    // "Must be 8 digits long" becomes "Must be 8 digits". A message without the
                    // word, or starting with it, is left whole.
                    var substringLookup = violation.ViolationMessage.IndexOf("digits", StringComparison.Ordinal);

                    if(substringLookup > 0)
                        violation.ViolationMessage = violation.ViolationMessage.Substring(0, substringLookup + 6);
                    
                    // Format errors get an error row directly, and no lookup is made for them.
                    UpsertScanViewModel(new TransferTransitionRequalifyScanViewModel(new Cylinder { Barcode = tagId })
                    {
                        ListItemTappedCommand = ListItemTappedCommand,
                        State = FillCylinderScanState.Error,
                        ErrorType = FillCylinderScanErrorType.FormatError,
                        ErrorTypeToString = violation.ViolationMessage,
                        Index = mScanIndexCount
                    });

                    Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                }
            }
        }

        /// <summary>
        /// Runs on the worker task or from LoadCylinder. A successful result with a value goes to
        /// the subclass. Otherwise NotOnFile gives the mfg or tag ID variant of the error, and
        /// anything else is a service error. The manufacturer path arrives here with Success set
        /// and no value when nothing was found.
        /// </summary>
        private async Task _HandleSearchCylindersResult(Result<Cylinder> searchResult, TransferTransitionRequalifyScanViewModel viewModel, bool isMfgSearch)
        {
            if (TryHandleAuthorizationFailure(searchResult.ErrorCode, NavigateForward) == false)
            {
                if (searchResult.Success && searchResult.Value != null)
                {
                    await HandleTagIdFound(searchResult, viewModel);
                }
                else
                {
                    if (searchResult.ValidationFailureType == ValidationFailureType.NotOnFile)
                    {
                        viewModel.ErrorType = isMfgSearch ? FillCylinderScanErrorType.MfgNotOnFile : FillCylinderScanErrorType.TagIDNotOnFile;
                        viewModel.State = FillCylinderScanState.Error;
                        await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                    }
                    else
                    {
                        viewModel.ErrorType = FillCylinderScanErrorType.ServiceCallError;
                        viewModel.WebServiceErrorMessage = searchResult.Message;
                        viewModel.State = FillCylinderScanState.Error;
                        await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                    }
                }

                // Any row left in Error, including one set by HandleTagIdFound, is upserted so the
                // view picks up its changed state.
                if (viewModel.State == FillCylinderScanState.Error)
                {
                    UpsertScanViewModel(viewModel);
                }
            }
        }

        /// <summary>
        /// The in-progress row is shown at once and the search is not awaited. Unsuccessful results
        /// stop here because _SearchCylindersByManufacturer has already put its own error row in
        /// place.
        /// </summary>
        private void _PerformLookupByMfg(string mfgSerialNumber, int scanIndex)
        {
            var viewModel = new TransferTransitionRequalifyScanViewModel(new Cylinder { Barcode = mfgSerialNumber })
            {
                ListItemTappedCommand = ListItemTappedCommand,
                Index = scanIndex,
                State = FillCylinderScanState.MatchInProgress
            };

            UpsertScanViewModel(viewModel);

            Task.Run(async () =>
            {
                var result = await _SearchCylindersByManufacturer(viewModel);

                if (result.Success)
                {
                    await _HandleSearchCylindersResult(result, viewModel, true);
                }
            });
        }

        private void _PerformLookupByTagId(string tagId, int scanIndex)
        {
            // The duplicate check runs against the full list, whichever rows are shown. The
            // comparison ignores case.
            bool isDuplicate;
            lock (mScannedLinesLock)
            {
                isDuplicate = mScanViewModels.Any(viewModels => string.Equals(viewModels.Barcode, tagId, StringComparison.CurrentCultureIgnoreCase));
            }

            // A duplicate gets a new error row carrying this scan's Index and no lookup; the
            // earlier row with that barcode is left unchanged.
            if (isDuplicate)
            {
                UpsertScanViewModel(new TransferTransitionRequalifyScanViewModel(new Cylinder { Barcode = tagId })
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
                // The row is upserted before the search starts, so it shows as in progress and
                // _HandleSearchCylindersResult can update the same instance later.
                var viewModel = new TransferTransitionRequalifyScanViewModel(new Cylinder { Barcode = tagId })
                {
                    ListItemTappedCommand = ListItemTappedCommand,
                    Index = scanIndex,
                    State = FillCylinderScanState.MatchInProgress
                };

                UpsertScanViewModel(viewModel);

                Task.Run(async () =>
                {
                    var searchResult = await CylinderManager.SearchCylindersByTagId(viewModel.Barcode, false);
                    await _HandleSearchCylindersResult(searchResult, viewModel, false);
                });
            }
        }

        /// <summary>
        /// A Success with a Value means one cylinder matched and no other row already holds it. A
        /// Success without a Value means nothing was found; the failure details are copied for
        /// _HandleSearchCylindersResult. A false Success means the row has already been marked as
        /// an error and upserted here.
        /// </summary>
        private async Task<Result<Cylinder>> _SearchCylindersByManufacturer(TransferTransitionRequalifyScanViewModel viewModel)
        {
            var result = new Result<Cylinder>();

            var searchResult = await CylinderManager.SearchCylindersByManufacturer(string.Empty, viewModel.Barcode, false);

            if (searchResult.Success && searchResult.Value.HasData())
            {
                result.Success = true;

                if (searchResult.Value.Count == 1)
                {
                    TransferTransitionRequalifyScanViewModel existViewModel;
                    lock (mScannedLinesLock)
                    {
                        // Compared with the found cylinder's barcode, not the scanned serial, so a
                        // cylinder already scanned by tag ID is also caught; the row being
                        // searched is excluded by Id.
                        existViewModel = mScanViewModels.FirstOrDefault(singleViewModel => singleViewModel.Barcode.Matches(searchResult.Value[0].Barcode) && singleViewModel.Id != viewModel.Id);
                    }

                    if (existViewModel != null)
                    {
                        // Loads the found cylinder into the row so the duplicate row shows its
                        // details.
                        viewModel.ResetCylinder(searchResult.Value[0]);

                        result.Success = false;
                        viewModel.ErrorType = FillCylinderScanErrorType.Duplicate;
                        // The wording depends on whether the earlier row succeeded; only then is
                        // the subclass's ModeForAlreadyScanText used.
                        viewModel.ErrorTypeToString = existViewModel.State == FillCylinderScanState.Success
                            ? TextLibrary.BuildCylinderAlreadyText(ModeForAlreadyScanText)
                            : "MFG serial number already scanned";
                        viewModel.State = FillCylinderScanState.Error;
                        
                        await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                        UpsertScanViewModel(viewModel);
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
                    // Every match is stored on the row, so the choice between them can be made
                    // later.
                    viewModel.Cylinders = searchResult.Value.ToArray();

                    await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                    UpsertScanViewModel(viewModel);
                }
            }
            else
            {
                TransferTransitionRequalifyScanViewModel existViewModel;
                lock (mScannedLinesLock)
                {
                    // With no cylinder found, the raw serial is compared against the other rows'
                    // barcodes instead.
                    existViewModel = mScanViewModels.FirstOrDefault(singleViewModel => singleViewModel.Barcode.Matches(viewModel.Barcode) && singleViewModel.Id != viewModel.Id);
                }

                if (existViewModel != null)
                {
                    result.Success = false;
                    viewModel.ErrorType = FillCylinderScanErrorType.Duplicate;
                    viewModel.ErrorTypeToString = "MFG serial number already scanned";
                    viewModel.State = FillCylinderScanState.Error;

                    await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
                    UpsertScanViewModel(viewModel);
                }
                else
                {
                    result.Success = true;
                    result.ErrorCode = searchResult.ErrorCode;
                    result.Message = searchResult.Message;
                    result.ValidationFailureType = searchResult.ValidationFailureType;
                }
            }

            return result;
        }

        #endregion
    }
}
