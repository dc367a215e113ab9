/*
 * Drives the physical inventory entry page: the user sets a bin when the count sheet asks for
 * bins, identifies an item by typing, scanning or searching, enters a count and saves it to the
 * sheet's detail rows. Initialize with a sheet loads rows and settings into shared fields;
 * Initialize(null) only clears the form between items and relies on those fields. Items arrive
 * through Refresh or VerifyItemCommand, are looked up in the local rows first and remotely second,
 * then fill the form via _FinalizeLoadingFromCountFile and _LoadInventory. _Save sends the count,
 * merges the reply, stores it locally, then opens recounts, advances a guided tour or resets.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.CrashTracker;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Validation;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ModelTranslator = IxreVio.Tims.Models.ModelTranslator;
using ModelCopier = IxreVio.MobileCore.Core.ModelCopier;
using StaticConfiguration = IxreVio.Tims.Models.StaticConfiguration;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// The inherited ListItems collection holds one history entry per successful save in this
    /// session, and HistoryCount and the history tab read from it.
    /// </summary>
    public class PhysicalInventoryEntryPageViewModel : BaseListPageHelperViewModel<PhysicalInventoryHardgoodDetailHistoryViewModel, ViewModelHelper>
    {
        #region Properties

        /// <summary>
        /// Each service is resolved through the matching protected property in the Helpers region
        /// the first time that property is read, not when the view model is built.
        /// </summary>
        private readonly LazyDependency<ICrashTracker> mCrashTracker = new LazyDependency<ICrashTracker>();
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
        private readonly LazyDependency<IPhysicalInventoryHardgoodDataAccess> mPhysicalInventoryHardgoodDataAccess = new LazyDependency<IPhysicalInventoryHardgoodDataAccess>();
        private readonly LazyDependency<IPhysicalInventoryHardgoodDetailDataAccess> mPhysicalInventoryHardgoodDetailDataAccess = new LazyDependency<IPhysicalInventoryHardgoodDetailDataAccess>();
        private readonly LazyDependency<IReferenceDataManager> mReferenceDataManager = new LazyDependency<IReferenceDataManager>();

        /// <summary>
        /// Bin text entered, scanned or picked from the bin list page; it carries no validation
        /// rules, so it never blocks SaveCommand on its own.
        /// </summary>
        private ValidatableObject<string> mBinLocation;
        private TimsRelayCommand mCancelCommand;
        private TimsRelayCommand mCancelDrawerCommand;
        /// <summary>
        /// When false, the bin is locked to the row that was loaded or to the bin that was
        /// verified; _FinalizeLoadingFromCountFile and _VerifyBin clear it, Initialize sets it
        /// back.
        /// </summary>
        private bool mCanChangeBinLocation;
        /// <summary>
        /// Display text for the system quantity, derived through _CalculateComputedQuantity and
        /// formatted with the row's decimal places.
        /// </summary>
        private string mComputedQuantity;
        private ValidatableObject<string> mCount;
        private string mCountTypeText;
        private string mCurrentCount;
        /// <summary>
        /// Presentation index of the row the guided tour currently suggests.
        /// _ApplyNextSuggestedItem moves it to the suggested row, SaveDrawerCommand may only raise
        /// it, and reaching the sheet's MaxPresentationIndex ends the tour.
        /// </summary>
        private decimal mCurrentPresentationIndex;
        private bool mHasBeenCounted;
        private bool mIsBinLocationVisible;
        private bool mIsScanning;
        /// <summary>
        /// Set to true only inside Initialize when the sheet passed in has exactly one detail row;
        /// Initialize(null) leaves whatever value it already had.
        /// </summary>
        private bool mIsSingleCountMode;
        private bool mIsWaitingForBinLocation;
        private ValidatableObject<string> mItem;
        private int? mItemDecimalPlaces;
        private string mItemDescription;
        private EntryOrHistoryModeType mPageMode;
        private string mRecountComputer;
        private string mRecountItem;
        /// <summary>
        /// Index given to the next new row saved; kept at the sheet's MaxPresentationIndex plus
        /// one, for example 25 gives 26.
        /// </summary>
        private decimal mNextHighestPresentationIndex;
        private string mRecountTotal;
        private TimsRelayCommand mSaveCommand;
        private TimsRelayCommand mSaveDrawerCommand;
        /// <summary>
        /// Inventory currently shown in the form; _LoadUoms reads its units of measure and a null
        /// value clears the item fields.
        /// </summary>
        private Inventory mInventory;
        /// <summary>
        /// Inventory from the most recent item scan, kept only so _LoadUoms can pick the unit whose
        /// UPC matched; _LoadUoms clears it after each use.
        /// </summary>
        private Inventory mScannedInventory;
        private TimsRelayCommand mScanBinLocationCommand;
        private TimsRelayCommand mScanItemCommand;
        /// <summary>
        /// Search template built for the sheet's location; _TryRetrieveItem writes the item text
        /// into it, and its location count steers the create-location prompt.
        /// </summary>
        private Inventory mSearchInventory;
        private TimsRelayCommand mSearchBinLocationCommand;
        private TimsRelayCommand mSearchItemCommand;
        private TimsRelayCommand<object> mSelectForRecountCommand;
        private UnitOfMeasure mSelectedUnitOfMeasure;
        private TimsRelayCommand<object> mSelectUnitOfMeasureCommand;
        private TimsRelayCommand mSkipItemCommand;
        private string mSuggestedItem;
        private string mSuggestedItemBinLocation;
        private string mSuggestedItemDescription;
        private RelayCommand<object> mTabCommand;
        private TimsRelayCommand mUseSuggestedItemCommand;
        private TimsRelayCommand<object> mVerifyBinLocationCommand;
        private TimsRelayCommand<object> mVerifyItemCommand;

        /// <summary>
        /// Rebuilt on every Initialize with BinLocation, Count and Item; SaveCommand can execute
        /// only when every entry reports valid.
        /// </summary>
        private List<IValidatable> mValidatables;
        /// <summary>
        /// All detail rows of the sheet, loaded by count id in Initialize. A guided tour sorts them
        /// by presentation index, and successful saves add or replace rows in place.
        /// </summary>
        private List<PhysicalInventoryHardgoodDetail> mPhysicalInventoryHardgoodDetails;
        /// <summary>
        /// Distinct trimmed bins taken from the detail rows, handed to the bin list page by
        /// SearchBinLocationCommand.
        /// </summary>
        private List<string> mBinLocations;
        private PhysicalInventoryHardgood mPhysicalInventoryHardgood;
        /// <summary>
        /// Row being counted. _Save writes the count and bin into it before sending it, and a
        /// Guid.Empty id marks it as a new row.
        /// </summary>
        private PhysicalInventoryHardgoodDetail mPhysicalInventoryHardgoodDetail;
        /// <summary>
        /// Row the guided tour currently suggests, loaded directly by UseSuggestedItemCommand.
        /// </summary>
        private PhysicalInventoryHardgoodDetail mSuggestedPhysicalInventoryHardgoodDetail;
        private string mSuggestedPart;
        private string mSuggestedSupplier;

        public ValidatableObject<string> BinLocation
        {
            get
            {
                return mBinLocation;
            }
            set
            {
                Set(() => BinLocation, ref mBinLocation, value);
            }
        }

        public TimsRelayCommand CancelCommand
        {
            get
            {
                return mCancelCommand ?? (mCancelCommand = new TimsRelayCommand(async () =>
                {
                    // Each command checks a lock keyed by its own name before running and releases
                    // it afterwards, so a repeated tap while the action is still running is
                    // ignored.
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mCancelCommand.Name)))
                    {
                        _Cancel();

                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mCancelCommand.Name));
                    }
                }));
            }
        }

        public TimsRelayCommand CancelDrawerCommand
        {
            get
            {
                return mCancelDrawerCommand ?? (mCancelDrawerCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mCancelDrawerCommand.Name)))
                    {
                        // Closes the recount drawer that _Save opened, then resets the form. In a
                        // guided tour the reset keeps mCurrentPresentationIndex, so the tour
                        // either ends or moves on from the current suggestion.
                        ShowHideDrawer(DrawerLocation.Top);

                        _Cancel();

                        if (IsGuidedTour)
                        {
                            // The current suggestion is the last row of the sheet, so there is
                            // nothing left to suggest.
                            if (mCurrentPresentationIndex == mPhysicalInventoryHardgood.MaxPresentationIndex)
                            {
                                _CompleteGuidedTour();
                            }
                            else
                            {
                                _ApplyNextSuggestedItem();
                            }
                        }

                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mCancelDrawerCommand.Name));
                    }
                }));
            }
        }

        public bool CanChangeBinLocation
        {
            get
            {
                return mCanChangeBinLocation;
            }
            set
            {
                Set(() => CanChangeBinLocation, ref mCanChangeBinLocation, value);
            }
        }

        public Action ClearAction { get; set; }

        public string ComputedQuantity
        {
            get
            {
                return mComputedQuantity;
            }
            set
            {
                Set(() => ComputedQuantity, ref mComputedQuantity, value);
            }
        }

        public ValidatableObject<string> Count
        {
            get
            {
                return mCount;
            }
            set
            {
                Set(() => Count, ref mCount, value);
            }
        }

        public string CountedItemsCounter
        {
            get
            {
                // Reads the sheet's counters, for example "Items counted: 3 of 10"; _Save raises
                // this after updating CountedQuantity.
                return $"Items counted: {mPhysicalInventoryHardgood.CountedQuantity} of {mPhysicalInventoryHardgood.TotalCount}";
            }
        }

        public string CountTypeText
        {
            get
            {
                return mCountTypeText;
            }
            set
            {
                Set(() => CountTypeText, ref mCountTypeText, value);
            }
        }

        public string CurrentCount
        {
            get
            {
                return mCurrentCount;
            }
            set
            {
                Set(() => CurrentCount, ref mCurrentCount, value);
            }
        }

        public bool DisplayComputerQuantity { get; set; }

        public bool DoPromptForBinLocations { get; set; }

        public bool DoPromptForRecounts { get; set; }

        public string GenericInformation { get; set; }

        public bool HasBeenCounted
        {
            get
            {
                return mHasBeenCounted;
            }
            set
            {
                Set(() => HasBeenCounted, ref mHasBeenCounted, value);
            }
        }

        public string HistoryCount
        {
            get
            {
                // Number of saves in the history list for this session, raised after Initialize.
                return ListItems.Count().ToString();
            }
        }

        public bool IsBinLocationVisible
        {
            get
            {
                return mIsBinLocationVisible;
            }
            set
            {
                Set(() => IsBinLocationVisible, ref mIsBinLocationVisible, value);
            }
        }

        public bool IsCountFileFullyCounted
        {
            get
            {
                // True when the number of counted rows equals the number of detail rows; _Save
                // recomputes CountedQuantity from the rows before raising this.
                return mPhysicalInventoryHardgood.CountedQuantity == mPhysicalInventoryHardgoodDetails.Count();
            }
        }

        public bool IsGuidedTour { get; set; }

        public bool IsHistoryMode
        {
            get
            {
                return PageMode == EntryOrHistoryModeType.History;
            }
        }

        public bool IsScanning
        {
            get
            {
                return mIsScanning;
            }
            set
            {
                Set(() => IsScanning, ref mIsScanning, value);
                // Mirrors the flag onto the scanning view model, which is what shows or hides the
                // scanner.
                PhysicalInventoryScanningPageViewModel.IsScanning = value;
            }
        }

        public bool IsSingleCountMode
        {
            get
            {
                return mIsSingleCountMode;
            }
        }

        public bool IsUsingCameraAsScanner
        {
            get
            {
                return ViewModelHelper.IsUsingCameraAsScanner;
            }
        }

        public bool IsWaitingForBinLocation
        {
            get
            {
                return mIsWaitingForBinLocation;
            }
            set
            {
                Set(() => IsWaitingForBinLocation, ref mIsWaitingForBinLocation, value);

                // Waiting for a bin means neither bin nor item has been scanned yet; once the bin
                // is settled only the item scan is pending.
                if (mIsWaitingForBinLocation)
                {
                    PhysicalInventoryScanningPageViewModel.IsBinScanned = false;
                    PhysicalInventoryScanningPageViewModel.IsItemScanned = false;
                }
                else
                {
                    PhysicalInventoryScanningPageViewModel.IsBinScanned = true;
                    PhysicalInventoryScanningPageViewModel.IsItemScanned = false;
                }
            }
        }

        public ValidatableObject<string> Item
        {
            get
            {
                return mItem;
            }
            set
            {
                Set(() => Item, ref mItem, value);
            }
        }

        public int? ItemDecimalPlaces
        {
            get
            {
                return mItemDecimalPlaces;
            }
            set
            {
                Set(() => ItemDecimalPlaces, ref mItemDecimalPlaces, value);
            }
        }

        public string ItemDescription
        {
            get
            {
                return mItemDescription;
            }
            set
            {
                Set(() => ItemDescription, ref mItemDescription, value);
            }
        }

        public EntryOrHistoryModeType PageMode
        {
            get
            {
                return mPageMode;
            }
            set
            {
                Set(nameof(PageMode), ref mPageMode, value);
                // IsHistoryMode derives from PageMode, so the view is told it changed as well.
                RaisePropertyChanged(() => IsHistoryMode);
            }
        }

        public override string PageTitle => "Physical Inventory Entry";

        public PhysicalInventoryScanningPageViewModel PhysicalInventoryScanningPageViewModel { get; set; }

        public string RecountComputer
        {
            get
            {
                return mRecountComputer;
            }
            set
            {
                Set(() => RecountComputer, ref mRecountComputer, value);
            }
        }

        public string RecountItem
        {
            get
            {
                return mRecountItem;
            }
            set
            {
                Set(() => RecountItem, ref mRecountItem, value);
            }
        }

        public string RecountTotal
        {
            get
            {
                return mRecountTotal;
            }
            set
            {
                Set(() => RecountTotal, ref mRecountTotal, value);
            }
        }

        public List<PhysicalInventoryHardgoodDetailViewModel> RecountViewModels { get; set; }

        public TimsRelayCommand SaveCommand
        {
            get
            {
                return mSaveCommand ?? (mSaveCommand = new TimsRelayCommand(async () =>
                       {
                           if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name)))
                           {
                               await _ProcessSave();

                               ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSaveCommand.Name));
                           }
                       }, () => mValidatables.All(validatable => validatable.IsValid)));
            }
        }

        public TimsRelayCommand SaveDrawerCommand
        {
            get
            {
                return mSaveDrawerCommand ?? (mSaveDrawerCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveDrawerCommand.Name)))
                    {

                        // Exactly one recount row is selected when the drawer opens or after
                        // SelectForRecountCommand, and its id finds the matching detail row.
                        var physicalInventoryDetailId = RecountViewModels.First(vm => vm.IsSelectedDetail).PhysicalInventoryDetailId;
                        var physicalInventoryHardgoodDetail = mPhysicalInventoryHardgoodDetails.First(detail => detail.PhysicalInventoryDetailId == physicalInventoryDetailId);

                        if (IsGuidedTour)
                        {
                            // Only moves the tour forward, so recounting a row that comes earlier
                            // in the tour does not rewind it.
                            if (mCurrentPresentationIndex < physicalInventoryHardgoodDetail.PresentationIndex)
                            {
                                mCurrentPresentationIndex = physicalInventoryHardgoodDetail.PresentationIndex;
                            }
                        }

                        ShowHideDrawer(DrawerLocation.Top);
                        // Loads the chosen row for recounting after the drawer closes, which
                        // brings up the duplicate-entry choices because the row already has a
                        // count.
                        _FinalizeLoadingFromCountFile(physicalInventoryHardgoodDetail);

                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSaveDrawerCommand.Name));
                    }
                }));
            }
        }

        public TimsRelayCommand ScanBinLocationCommand
        {
            get
            {
                return mScanBinLocationCommand ?? (mScanBinLocationCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mScanBinLocationCommand.Name)))
                    {
                        PhysicalInventoryScanningPageViewModel.BarcodeScanType = BarcodeScanType.BinLocation;
                        IsScanning = true;

                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mScanBinLocationCommand.Name));
                    }
                }));
            }
        }

        public TimsRelayCommand ScanItemCommand
        {
            get
            {
                return mScanItemCommand ?? (mScanItemCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mScanItemCommand.Name)))
                    {
                        PhysicalInventoryScanningPageViewModel.BarcodeScanType = BarcodeScanType.Item;
                        IsScanning = true;

                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mScanItemCommand.Name));
                    }
                }));
            }
        }

        public TimsRelayCommand SearchBinLocationCommand
        {
            get
            {
                return mSearchBinLocationCommand ?? (mSearchBinLocationCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchBinLocationCommand.Name)))
                    {
                        // Opens the bin list with every known bin and the current text; the chosen
                        // bin comes back as a string through Refresh.
                        NavigateForward(DestinationMappings.BinLocationListPage, new Tuple<List<string>, string>(mBinLocations, BinLocation.Value));
                    }
                }));
            }
        }

        public TimsRelayCommand SearchItemCommand
        {
            get
            {
                return mSearchItemCommand ?? (mSearchItemCommand = new TimsRelayCommand(() =>
                       {
                           if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchItemCommand.Name)))
                           {
                               // The search page receives the bin only when bins are prompted,
                               // plus all detail rows; its choice comes back through Refresh.
                               NavigateForward(DestinationMappings.PhysicalInventoryInventorySearchListPage, new Tuple<string, List<PhysicalInventoryHardgoodDetail>>(DoPromptForBinLocations ? BinLocation.Value : string.Empty, mPhysicalInventoryHardgoodDetails));
                           }
                       }));
            }
        }

        public UnitOfMeasure SelectedUnitOfMeasure
        {
            get
            {
                return mSelectedUnitOfMeasure;
            }
            set
            {
                Set(() => SelectedUnitOfMeasure, ref mSelectedUnitOfMeasure, value);
            }
        }

        public TimsRelayCommand<object> SelectForRecountCommand
        {
            get
            {
                return mSelectForRecountCommand ?? (mSelectForRecountCommand = new TimsRelayCommand<object>(id =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSelectForRecountCommand.Name)))
                    {
                        // Clears the current selection before marking the row whose id was passed,
                        // so exactly one row stays selected; the parameter is a boxed Guid.
                        RecountViewModels.First(vm => vm.IsSelectedDetail).IsSelectedDetail = false;
                        RecountViewModels.First(vm => vm.PhysicalInventoryDetailId == (Guid)id).IsSelectedDetail = true;

                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSelectForRecountCommand.Name));
                    }
                }));
            }
        }

        public TimsRelayCommand<object> SelectUnitOfMeasureCommand
        {
            get
            {
                return mSelectUnitOfMeasureCommand ?? (mSelectUnitOfMeasureCommand = new TimsRelayCommand<object>(uom =>
                       {
                           if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSelectUnitOfMeasureCommand.Name)))
                           {
                               // Stores the unit that _Save multiplies the entered count by.
                               SelectedUnitOfMeasure = (UnitOfMeasure)uom;

                               ActionLockCoordinator.UnlockAction(BuildActionUri(mSelectUnitOfMeasureCommand.Name));
                           }
                       }));
            }
        }

        public TimsRelayCommand SkipItemCommand
        {
            get
            {
                return mSkipItemCommand ?? (mSkipItemCommand = new TimsRelayCommand(async () =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSkipItemCommand.Name)))
                    {
                        DialogManager.Show(new DialogQuestion
                        {
                            Title = "Skip Next Item",
                            Message = "Skip the next item?",
                            ButtonAcceptText = "SKIP",
                            ButtonDeclineText = "CANCEL",
                            AcceptAction = () =>
                            {
                                // Accepting the skip either ends the tour at the last suggestion
                                // or suggests the next row without counting this one.
                                if (mCurrentPresentationIndex == mPhysicalInventoryHardgood.MaxPresentationIndex)
                                {
                                    _CompleteGuidedTour();
                                }
                                else
                                {
                                    _ApplyNextSuggestedItem();
                                }
                            }
                        });

                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSkipItemCommand.Name));
                    }
                }));
            }
        }

        public string SuggestedItem
        {
            get
            {
                return mSuggestedItem;
            }
            set
            {
                Set(() => SuggestedItem, ref mSuggestedItem, value);
            }
        }

        public string SuggestedItemBinLocation
        {
            get
            {
                return mSuggestedItemBinLocation;
            }
            set
            {
                Set(() => SuggestedItemBinLocation, ref mSuggestedItemBinLocation, value);
            }
        }

        public string SuggestedItemDescription
        {
            get
            {
                return mSuggestedItemDescription;
            }
            set
            {
                Set(() => SuggestedItemDescription, ref mSuggestedItemDescription, value);
            }
        }

        public RelayCommand<object> TabCommand
        {
            get
            {
                // Switches between entry and history; choosing the tab already shown changes
                // nothing, and the command can always execute.
                return mTabCommand ?? (mTabCommand = new RelayCommand<object>(newMode =>
                {
                    var newPageMode = (EntryOrHistoryModeType)newMode;

                    if (newPageMode != PageMode)
                    {
                        PageMode = newPageMode;
                    }
                }, // Execute.
                newMode =>
                {
                    return true;
                })); // Can execute.
            }
        }

        public TimsRelayCommand UseSuggestedItemCommand
        {
            get
            {
                return mUseSuggestedItemCommand ?? (mUseSuggestedItemCommand = new TimsRelayCommand(async () =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mUseSuggestedItemCommand.Name)))
                    {
                        DialogManager.Show(new DialogQuestion
                        {
                            Title = "Next Item",
                            Message = "Count the next item?",
                            ButtonAcceptText = "COUNT",
                            ButtonDeclineText = "CANCEL",
                            AcceptAction = () =>
                            {
                                // With bins prompted, the suggested bin is filled in and verified
                                // first; in a guided tour it matches the suggestion, so _VerifyBin
                                // accepts and locks it.
                                if (DoPromptForBinLocations)
                                {
                                    BinLocation.Value = SuggestedItemBinLocation.NullTrim();
                                    _VerifyBin();
                                }

                                // Loads the suggested row directly, skipping the item and bin
                                // checks in _LoadHardgoodDetailFromCountFile.
                                _FinalizeLoadingFromCountFile(mSuggestedPhysicalInventoryHardgoodDetail);
                            }
                        });

                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mUseSuggestedItemCommand.Name));
                    }
                }));
            }
        }

        public List<UnitOfMeasure> UnitOfMeasures { get; set; }

        public TimsRelayCommand<object> VerifyBinLocationCommand
        {
            get
            {
                return mVerifyBinLocationCommand ?? (mVerifyBinLocationCommand = new TimsRelayCommand<object>(async obj =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mVerifyBinLocationCommand.Name)))
                    {
                        _VerifyBin();

                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mVerifyBinLocationCommand.Name));
                    }
                }));
            }
        }

        public TimsRelayCommand<object> VerifyItemCommand
        {
            get
            {
                return mVerifyItemCommand ?? (mVerifyItemCommand = new TimsRelayCommand<object>(async obj =>
                       {
                           if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mVerifyItemCommand.Name)))
                           {
                               // Text no longer than the minimum item length is ignored; otherwise
                               // it is split into supplier and part.
                               if (Item.Value.NullTrim().Length > CoreConstants.MIN_ITEM_LENGTH)
                               {
                                   var parsedItem = Item.Value.ParseStringIntoSupplierPart();

                                   var supplier = parsedItem.Item1;
                                   var part = parsedItem.Item2;

                                   // The local rows are tried first; only when none match is the
                                   // item searched for remotely and the result handled like a
                                   // search page result.
                                   if (!_TryLoadSupplierPartFromCountFile(supplier, part))
                                   {
                                       var result = await _TryRetrieveItem();
                                       _HandleRetrieveInventoryResult(result);
                                   }
                               }

                               ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mVerifyItemCommand.Name));
                           }
                       }));
            }
        }

        #endregion Properties

        #region Initialization

        /// <summary>
        /// Called with a sheet to start a count and with null to clear the form between items. With
        /// null, sheet-dependent fields keep their values, so a call with a sheet must come first.
        /// </summary>
        public void Initialize(PhysicalInventoryHardgood physicalInventoryHardgood)
        {
            _ResetCountText();
            RecountViewModels = new List<PhysicalInventoryHardgoodDetailViewModel>();
            mScannedInventory = null;

            CanChangeBinLocation = true;
            // A null sheet falls back to the bin setting already held from the earlier call.
            IsBinLocationVisible = physicalInventoryHardgood?.DoPromptForBinLocations ?? DoPromptForBinLocations;

            mValidatables = new List<IValidatable>();

            mInventory = null;
            ComputedQuantity = string.Empty;

            if (physicalInventoryHardgood != null)
            {
                mSearchInventory = InventoryManager.CreatPhysicalInventorySearchInventory(physicalInventoryHardgood.Location);

                // Rows come from local storage by the sheet's count id.
                mPhysicalInventoryHardgoodDetails = PhysicalInventoryHardgoodDetailDataAccess.SelectByIndex(physicalInventoryHardgood.CountId);

                // A sheet handed over with exactly one detail row means only that row is counted:
                // the row is kept, the sheet's list is emptied, and the row is loaded once the
                // page is ready.
                if (physicalInventoryHardgood.PhysicalInventoryHardgoodDetails.HasData() && physicalInventoryHardgood.PhysicalInventoryHardgoodDetails.Count == 1)
                {
                    mPhysicalInventoryHardgoodDetail = physicalInventoryHardgood.PhysicalInventoryHardgoodDetails.First();
                    mIsSingleCountMode = true;

                    physicalInventoryHardgood.PhysicalInventoryHardgoodDetails.Clear();
                }

                // Single count mode never prompts for bins, so the scanner also skips the bin step
                // there.
                PhysicalInventoryScanningPageViewModel = new PhysicalInventoryScanningPageViewModel
                {
                    DoPromptForBinLocations = !mIsSingleCountMode && physicalInventoryHardgood.DoPromptForBinLocations,
                    OnScanSuccess = data =>
                    {
                        // Scan results come back off the UI thread, so the scanner is closed and
                        // the result passed to Refresh on the main thread.
                        ThreadCoordinator.BeginInvokeOnMainThread(() =>
                        {
                            IsScanning = false;

                            if (data != null)
                            {
                                Refresh(data);
                            }
                        });
                    },
                    Location = physicalInventoryHardgood.Location,
                    PhysicalInventoryHardgoodDetails = () => mPhysicalInventoryHardgoodDetails
                };

                // Single count mode turns off bin prompts, recounts and guided tours regardless of
                // the sheet's settings.
                DisplayComputerQuantity = physicalInventoryHardgood.PrintQuantity > 0;
                DoPromptForRecounts = !mIsSingleCountMode && physicalInventoryHardgood.DoPromptForRecounts;
                DoPromptForBinLocations = !mIsSingleCountMode && physicalInventoryHardgood.DoPromptForBinLocations;
                IsGuidedTour = !mIsSingleCountMode && physicalInventoryHardgood.IsGuidedTour;

                // Blank bins are dropped and the rest trimmed before duplicates are removed; for
                // example " A1", "A1 ", "B2" and "" give A1 and B2.
                mBinLocations = mPhysicalInventoryHardgoodDetails.Where(detail => !string.IsNullOrEmpty(detail.BinLocation.NullTrim())).Select(detail => detail.BinLocation.Trim()).Distinct().ToList();
            }

            if (!mIsSingleCountMode)
            {
                // With bins prompted, entry starts by waiting for a bin.
                IsWaitingForBinLocation = physicalInventoryHardgood?.DoPromptForBinLocations ?? DoPromptForBinLocations;
            }

            // Bin
            if (BinLocation == null)
            {
                // Created once and reused across calls; validation only refreshes whether
                // SaveCommand can run.
                BinLocation = new ValidatableObject<string>
                {
                    Value = string.Empty,
                    OnValidate = () =>
                    {
                        SaveCommand.RaiseCanExecuteChanged();
                    }
                };
            }
            else if (DoPromptForBinLocations)
            {
                // When bins are prompted, the previous bin stays for the next item only if the
                // application setting to retain it is on; otherwise it is cleared.
                if (!StaticConfiguration.Application.PhysicalInventoryRetainBin)
                {
                    BinLocation.Value = string.Empty;
                }
            }
            else
            {
                BinLocation.Value = string.Empty;
            }

            // Count.
            if (Count == null)
            {
                Count = new ValidatableObject<string>();
                // A blank count keeps SaveCommand disabled.
                Count.ValidationRules.Add(new IsNonBlankValidRule<string>());
                Count.Value = string.Empty;
                Count.OnValidate = () =>
                {
                    SaveCommand.RaiseCanExecuteChanged();
                };
            }
            else
            {
                Count.Value = string.Empty;
            }

            // Item.
            if (Item == null)
            {
                Item = new ValidatableObject<string>();
                // The item must be non-blank, pass a length rule built with 3, and be marked
                // validated from outside; _LoadInventory sets that mark when an item loads.
                Item.ValidationRules.Add(new IsNonBlankValidRule<string>());
                Item.ValidationRules.Add(new IsLengthValidRule<string>(3, null));
                Item.RequiresExternalValidation = true;
                Item.Value = string.Empty;
                Item.OnValidate = () =>
                {
                    // An item that turns invalid drops its counted state and unit list so stale
                    // units cannot be saved with another item.
                    if (!Item.IsValid)
                    {
                        HasBeenCounted = false;

                        UnitOfMeasures = new List<UnitOfMeasure>();
                        SelectedUnitOfMeasure = null;
                        RaisePropertyChanged(() => UnitOfMeasures);
                    }

                    SaveCommand.RaiseCanExecuteChanged();
                };
                ItemDescription = string.Empty;
            }
            else
            {
                Item.Value = string.Empty;
                ItemDescription = string.Empty;
            }

            // Add validatables.
            mValidatables.Add(BinLocation);
            // The three entries gate SaveCommand through mValidatables.
            mValidatables.Add(Count);
            mValidatables.Add(Item);

            // Load UOMs.
            _LoadUoms();

            if (physicalInventoryHardgood != null)
            {
                // The sheet field is replaced only when a sheet is passed, so resets keep working
                // against the same sheet.
                mPhysicalInventoryHardgood = physicalInventoryHardgood;

                if (IsGuidedTour)
                {
                    // The tour walks rows in presentation order, and _ApplyNextSuggestedItem
                    // relies on this order to find the next row.
                    mPhysicalInventoryHardgoodDetails = mPhysicalInventoryHardgoodDetails.OrderBy(detail => detail.PresentationIndex).ToList();

                    if (mPhysicalInventoryHardgood.LastGuidedTourDetailRecord != null)
                    {
                        var physicalInventoryHardgoodDetail = mPhysicalInventoryHardgoodDetails.FirstOrDefault(detail => detail.PhysicalInventoryDetailId == mPhysicalInventoryHardgood.LastGuidedTourDetailRecord);
                        // Resumes after the last row counted in an earlier session; if that row is
                        // no longer present the tour starts from index 0.
                        mCurrentPresentationIndex = physicalInventoryHardgoodDetail?.PresentationIndex ?? 0;
                    }

                    _ApplyNextSuggestedItem();
                }

                GenericInformation = mPhysicalInventoryHardgood.Description ?? "";
                // For example a sheet whose highest index is 25 gives new rows index 26.
                mNextHighestPresentationIndex = mPhysicalInventoryHardgood.MaxPresentationIndex + 1;
            }

            FinalizeListItems();
            RaisePropertyChanged(() => HistoryCount);

            // Trigger disable on save button.
            SaveCommand.RaiseCanExecuteChanged();

            // Opens the scanner straight away when the user's settings ask for scanning by
            // default.
            _TryForceScanEntry();
        }

        #endregion Initialization

        #region Setup

        public override void OnUserInterfaceReadyForInteraction()
        {
            // The single row captured in Initialize is loaded through Refresh only once the page
            // can take input.
            if (mIsSingleCountMode)
            {
                Refresh(mPhysicalInventoryHardgoodDetail);
            }
        }

        #endregion Setup

        #region Refresh

        /// <summary>
        /// Routes incoming data by its runtime type: an Inventory from a search page, a detail row
        /// from the count-file search, a ScanResult from the scanner, or a bin string from the bin
        /// list page; anything else is ignored.
        /// </summary>
        public override async void Refresh(object data)
        {
            base.Refresh(data);

            var inventory = data as Inventory;

            if (inventory != null)
            {
                // A picked inventory is handled as a successful search with exactly one result.
                _HandleRetrieveInventoryResult(new Result<List<Inventory>>
                {
                    Success = true,
                    Value = new List<Inventory>
                    {
                        inventory
                    }
                });
            }
            else
            {
                var physicalInventoryHardgoodDetail = data as PhysicalInventoryHardgoodDetail;

                if (physicalInventoryHardgoodDetail != null)
                {
                    // Clears any additional or new count labels left from the previous item before
                    // loading the row.
                    _ResetCountText();
                    _LoadHardgoodDetailFromCountFile(physicalInventoryHardgoodDetail);
                }
                else
                {
                    var scanResult = data as ScanResult;

                    if (scanResult != null)
                    {
                        if (scanResult.IsSuccess && scanResult.Result != null)
                        {
                            if (scanResult.BarcodeScanType == BarcodeScanType.BinLocation)
                            {
                                // Marking the bin validated before setting it lets the new value
                                // pass the external validation check.
                                BinLocation.ValidatedExternally = true;
                                BinLocation.Value = (String) scanResult.Result;
                                _VerifyBin();
                            }
                            else
                            {
                                var scannedInventory = (Inventory) scanResult.Result;
                                mScannedInventory = scannedInventory;

                                // A scanned item is matched against the local rows first; if none
                                // match it goes through the same checks as a one-item search
                                // result.
                                if (!_TryLoadSupplierPartFromCountFile(scannedInventory.Supplier, scannedInventory.Part))
                                {
                                    _HandleRetrieveInventoryResult(new Result<List<Inventory>>
                                    {
                                        Success = true,
                                        Value = new List<Inventory>
                                        {
                                            scannedInventory
                                        }
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        var binLocation = data as String;
                        if (binLocation != null)
                        {
                            BinLocation.ValidatedExternally = true;
                            BinLocation.Value = binLocation;
                            _VerifyBin();
                        }
                    }
                }
            }
        }

        #endregion Refresh

        #region Private

        private void _AddItemToCountFile(Inventory inventory)
        {
            // Keeps only the inventory locations matching the sheet's location before the item is
            // translated into a new detail row.
            inventory.Locations = inventory.Locations.Where(location => location.Location.Matches(mPhysicalInventoryHardgood.Location)).ToList();

            var physicalInventoryHardgoodDetail = ModelTranslator.TranslateToPhysicalInventoryHardgoodDetail(inventory);
            // The new row takes the entered bin only when bins are prompted.
            physicalInventoryHardgoodDetail.BinLocation = DoPromptForBinLocations ? BinLocation.Value : string.Empty;
            physicalInventoryHardgoodDetail.CountId = mPhysicalInventoryHardgood.CountId;

            mPhysicalInventoryHardgoodDetail = physicalInventoryHardgoodDetail;
            mPhysicalInventoryHardgoodDetail.CountId = mPhysicalInventoryHardgood.CountId;

            // _LoadInventory clears ComputedQuantity, so the quantity is set after it.
            _LoadInventory(inventory);
            ComputedQuantity = _CalculateComputedQuantity(physicalInventoryHardgoodDetail.QuantityOnHand, physicalInventoryHardgoodDetail.CommittedQuantity).ToStringUsingDecimalPlaces(physicalInventoryHardgoodDetail.DecimalsInQuantity);
            // Goes through the same checks as any row from the count file, including the guided
            // tour and bin checks.
            _LoadHardgoodDetailFromCountFile(physicalInventoryHardgoodDetail);
        }

        private void _AddNewDetailRecordToPhysicalInventoryHardgood(PhysicalInventoryHardgoodDetail physicalInventoryHardgoodDetail)
        {
            // A newly saved row always has the highest index, so it becomes the sheet's maximum.
            // For example saving index 26 onto 10 rows gives a maximum of 26, a TotalCount of 11
            // and a next index of 27.
            mPhysicalInventoryHardgood.MaxPresentationIndex = physicalInventoryHardgoodDetail.PresentationIndex;
            // A sheet with no total yet starts at 1.
            mPhysicalInventoryHardgood.TotalCount = mPhysicalInventoryHardgood.TotalCount != null ? mPhysicalInventoryHardgood.TotalCount + 1 : 1;
            mPhysicalInventoryHardgoodDetails.Add(physicalInventoryHardgoodDetail);
            mNextHighestPresentationIndex = physicalInventoryHardgoodDetail.PresentationIndex + 1;
        }

        private void _AddUpdatedDetailRecordToPhysicalInventoryHardgood(PhysicalInventoryHardgoodDetail physicalInventoryHardgoodDetail)
        {
            // Replaces the row with the same id at its old position, keeping the tour order; if no
            // row has that id nothing changes.
            var existingDetailRecord = mPhysicalInventoryHardgoodDetails.FirstOrDefault(detail => physicalInventoryHardgoodDetail.PhysicalInventoryDetailId == detail.PhysicalInventoryDetailId);

            if (existingDetailRecord != null)
            {
                var index = mPhysicalInventoryHardgoodDetails.IndexOf(existingDetailRecord);
                mPhysicalInventoryHardgoodDetails.Remove(existingDetailRecord);
                mPhysicalInventoryHardgoodDetails.Insert(index, physicalInventoryHardgoodDetail);
            }
        }

        private void _ApplyNextSuggestedItem()
        {
            // The first row after the current index is the next suggestion, since the rows are
            // sorted; for indices 1, 2, 3 and current 1 it picks 2 and moves the current index
            // there. With none left the suggestion is unchanged.
            var suggestedPhysicalInventoryHardgoodDetail = mPhysicalInventoryHardgoodDetails.FirstOrDefault(detail => detail.PresentationIndex > mCurrentPresentationIndex);

            if (suggestedPhysicalInventoryHardgoodDetail != null)
            {
                mSuggestedSupplier = suggestedPhysicalInventoryHardgoodDetail.Supplier;
                mSuggestedPart = suggestedPhysicalInventoryHardgoodDetail.Part;

                SuggestedItem = DataFormatter.FormatSupplierPart(mSuggestedSupplier, mSuggestedPart);
                // A blank description shows "No Description".
                SuggestedItemDescription = !string.IsNullOrEmpty(suggestedPhysicalInventoryHardgoodDetail.Description.NullTrim()) ? suggestedPhysicalInventoryHardgoodDetail.Description.NullTrim() : "No Description";
                SuggestedItemBinLocation = suggestedPhysicalInventoryHardgoodDetail.BinLocation;
                mCurrentPresentationIndex = suggestedPhysicalInventoryHardgoodDetail.PresentationIndex;
                mSuggestedPhysicalInventoryHardgoodDetail = suggestedPhysicalInventoryHardgoodDetail;
            }
        }

        private decimal _CalculateComputedQuantity(decimal quantityOnHand, decimal quantityCommitted)
        {
            // When the sheet's SubtractComShip setting is above zero, committed stock is taken
            // off; for example 10 on hand and 3 committed give 7, otherwise 10.
            return mPhysicalInventoryHardgood.SubtractComShip > 0 ? quantityOnHand - quantityCommitted : quantityOnHand;
        }

        private void _Cancel()
        {
            // A single row count returns to the previous page with the row's id; otherwise the
            // form is cleared for the next item and the view's ClearAction hook runs.
            if (mIsSingleCountMode)
            {
                Back(mPhysicalInventoryHardgoodDetail.PhysicalInventoryDetailId);
            }
            else
            {
                Initialize(null);
                ClearAction?.Invoke();
            }
        }

        private void _CompleteGuidedTour()
        {
            DialogManager.Show(new DialogMessage
            {
                Title = "Guided Tour Complete",
                Message = "The guided tour has been completed",
                ButtonAcceptText = "OK",
                AcceptAction = () =>
                {
                    // Leaving the page after the message ends the tour's session.
                    Back();
                }
            });
        }

        private async Task<Inventory> _CreateLocationAndAddToCountFile(Inventory inventory)
        {
            // Creating the location from the standard location runs while a progress dialog shows;
            // the continuation stays on the captured context because it updates bound properties.
            var createLocationResult = await DialogManager.AwaitTask(() =>
            {
                var newInventoryLocation = new InventoryLocation
                {
                    Location = mPhysicalInventoryHardgood.Location,
                    Supplier = inventory.Supplier,
                    Part = inventory.Part
                };

                return InventoryManager.CreateLocationFromStandard(newInventoryLocation);
            }, "Creating location...").ConfigureAwait(true);

            if (createLocationResult.Success)
            {
                // On success the item carries only the new location before it is added to the
                // count file.
                inventory.Locations = new List<InventoryLocation>
                {
                    createLocationResult.Value
                };

                _AddItemToCountFile(inventory);
            }
            else
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = "Creation Failure",
                    Message = "Failure creating new location: " + createLocationResult.Message,
                    ButtonAcceptText = "OK"
                });
            }

            // The inventory is returned whether or not creation worked.
            return inventory;
        }

        private void _FinalizeLoadingFromCountFile(PhysicalInventoryHardgoodDetail physicalInventoryHardgoodDetail)
        {
            // Works on a copy so form edits do not touch the row in the list until a save replaces
            // it.
            mPhysicalInventoryHardgoodDetail = ModelCopier.Copy(physicalInventoryHardgoodDetail);

            // _LoadInventory clears the count and quantity, so the bin and quantity are set after
            // it.
            _LoadInventory(ModelTranslator.TranslateToInventory(physicalInventoryHardgoodDetail));
            BinLocation.Value = physicalInventoryHardgoodDetail.BinLocation.NullTrim();
            ComputedQuantity = _CalculateComputedQuantity(physicalInventoryHardgoodDetail.QuantityOnHand, physicalInventoryHardgoodDetail.CommittedQuantity).ToStringUsingDecimalPlaces(physicalInventoryHardgoodDetail.DecimalsInQuantity);

            // A row shown with a bin, either because bins are prompted or because the row has one,
            // locks that bin; otherwise the bin is hidden, cleared and editable.
            if (DoPromptForBinLocations || !string.IsNullOrWhiteSpace(mPhysicalInventoryHardgoodDetail.BinLocation))
            {
                IsBinLocationVisible = true;
                BinLocation.Value = mPhysicalInventoryHardgoodDetail.BinLocation.NullTrim();
                CanChangeBinLocation = false;
            }
            else
            {
                CanChangeBinLocation = true;
                IsBinLocationVisible = false;
                BinLocation.Value = string.Empty;
            }

            // A row that already has a count shows it and asks how the new entry relates to it.
            // For options 1 and 2 the old count moves to CurrentCount, the entry is cleared, and
            // the chosen CountAction goes along with the save.
            if (mPhysicalInventoryHardgoodDetail.CountedQuantity != null)
            {
                Count.Value = physicalInventoryHardgoodDetail.CountedQuantity != null ? physicalInventoryHardgoodDetail.CountedQuantity.Value.ToStringUsingDecimalPlaces(physicalInventoryHardgoodDetail.DecimalsInQuantity) : "0";

                var actionSheetItems = new Dictionary<int, string>
                {
                    {1, "Additional count"},
                    {2, "New count"}
                };

                if (IsGuidedTour)
                {
                    // "No change" is offered only in a guided tour, where it lets the user move on
                    // without saving.
                    actionSheetItems.Add(3, "No change");
                }

                DialogManager.Show(new DialogActionSheet
                {
                    Title = "Duplicate Entry",
                    Prompts = actionSheetItems.Values.ToList(),
                    SelectedActionString = selectedAction =>
                    {
                        // The chosen text is mapped back to its key; text matching no entry gives
                        // key 0, which no case handles.
                        var action = actionSheetItems.FirstOrDefault(item => item.Value.Matches(selectedAction));

                        switch (action.Key)
                        {
                            case 1:
                                mPhysicalInventoryHardgoodDetail.CountAction = UpdateCountAction.AddCount;
                                CurrentCount = "Current count: " + Count.Value;
                                Count.Value = string.Empty;
                                CountTypeText = "ADDITIONAL COUNT";
                                break;
                            case 2:
                                mPhysicalInventoryHardgoodDetail.CountAction = UpdateCountAction.NewCount;
                                CurrentCount = "Current count: " + Count.Value;
                                Count.Value = string.Empty;
                                CountTypeText = "NEW COUNT";
                                break;
                            case 3:
                                // Clears the form, then ends the tour or suggests the next row, as
                                // skipping would.
                                _Cancel();

                                if (mCurrentPresentationIndex == mPhysicalInventoryHardgood.MaxPresentationIndex)
                                {
                                    _CompleteGuidedTour();
                                }
                                else
                                {
                                    _ApplyNextSuggestedItem();
                                }
                                break;
                        }
                    },
                    CancelledAction = () =>
                    {
                        // Dismissing the sheet abandons the item.
                        _Cancel();
                    }
                });

            }
        }

        private void _HandleRetrieveInventoryResult(Result<List<Inventory>> retrieveResult)
        {
            var message = string.Empty;
            var showMessage = false;

            // The base handler gets the first chance at the result; only when it does not handle
            // it are the checks below applied.
            if (!TryHandleApiResult(retrieveResult, NavigateForward))
            {
                if (retrieveResult.Success && retrieveResult.Value.HasData())
                {
                    // More than one result, a non-hardgood, an item without locations, or a serial
                    // number not at the sheet's location each end with a message and a form reset.
                    if (retrieveResult.Value.Count > 1)
                    {
                        showMessage = true;
                        message = "The search returned more than one result";
                    }

                    // Read even when there are several results, but then only the message is used.
                    var foundInventory = retrieveResult.Value[0];

                    if (!showMessage && foundInventory.ItemType != ItemType.Hardgood)
                    {
                        showMessage = true;
                        message = "Only hardgoods are supported at this time";
                    }

                    if (!showMessage)
                    {
                        if (!foundInventory.Locations.HasData())
                        {
                            showMessage = true;
                            message = "Item doesn't exist at location " + DataFormatter.FormatLocation(mPhysicalInventoryHardgood.Location).Trim() + " or the standard location of " + DataFormatter.FormatLocation(StaticConfiguration.Application.StandardLocation).Trim() + ".";
                        }
                        else if (foundInventory.RetrieveMatchingInventoryType == RetrieveMatchingInventoryType.HardgoodSerialNumber && foundInventory.Locations.FirstOrDefault(loc => loc.HardgoodSerialNumbers.HasData() && loc.Location.Matches(mPhysicalInventoryHardgood.Location)) == null)
                        {
                            // Scanned a serial number, but inventory doesn't match counted location
                            showMessage = true;
                            message = "Serial number doesn't exist at location " + DataFormatter.FormatLocation(mPhysicalInventoryHardgood.Location).Trim();
                        }
                    }

                    // A UPC match always skips the count-file lookup; otherwise a successful
                    // lookup loads the row as a side effect of this condition and nothing further
                    // happens here.
                    if (!showMessage && (foundInventory.RetrieveMatchingInventoryType == RetrieveMatchingInventoryType.UniversalProductCode || !_TryLoadSupplierPartFromCountFile(foundInventory.Supplier, foundInventory.Part)))
                    {
                        // A guided tour accepts only rows already on the sheet, so an item outside
                        // it is rejected.
                        if (IsGuidedTour)
                        {
                            showMessage = true;
                            message = "Incorrect item " + DataFormatter.FormatSupplierPart(foundInventory.Supplier, foundInventory.Part) + " for guided tour";
                        }
                        else if (mSearchInventory.Locations.Count == 2 && foundInventory.Locations.Count == 1 && foundInventory.Locations.First().Location.Matches(StaticConfiguration.Application.StandardLocation))
                        {
                            DialogManager.Show(new DialogQuestion
                            {
                                Title = "Create Location",
                                Message = "Item doesn't exist at location " + DataFormatter.FormatLocation(mPhysicalInventoryHardgood.Location).Trim() + ".  Would you like to create the location from location " + DataFormatter.FormatLocation(StaticConfiguration.Application.StandardLocation).Trim() + " and add it to the count file?",
                                ButtonAcceptText = "CREATE LOCATION",
                                ButtonDeclineText = "CANCEL",
                                AcceptAction = async () =>
                                {
                                    await _CreateLocationAndAddToCountFile(foundInventory).ConfigureAwait(false);
                                },
                                DeclineAction = () =>
                                {
                                    Initialize(null);
                                }
                            });
                        }
                        else
                        {
                            // Otherwise the item can be added to the count file as a new row;
                            // declining resets the form.
                            DialogManager.Show(new DialogQuestion
                            {
                                Title = "Add to Count",
                                Message = "Item doesn't exist in count file.  Would you like to add it to the count file?",
                                ButtonAcceptText = "ADD ITEM",
                                ButtonDeclineText = "CANCEL",
                                AcceptAction = () =>
                                {
                                    _AddItemToCountFile(foundInventory);
                                },
                                DeclineAction = () =>
                                {
                                    Initialize(null);
                                }
                            });
                        }
                    }
                }
                else
                {
                    showMessage = true;
                    // A successful search with no data reports no items; a failed one shows the
                    // error message.
                    message = retrieveResult.Success ? "No items found" : "Error: " + retrieveResult.Message;
                }

                if (showMessage)
                {
                    DialogManager.Show(new DialogMessage
                    {
                        Title = "Inventory Search",
                        Message = message,
                        ButtonAcceptText = "OK"
                    });
                    // The form is reset right after the message is shown.
                    Initialize(null);
                }
            }
        }

        private void _LoadHardgoodDetailFromCountFile(PhysicalInventoryHardgoodDetail physicalInventoryHardgoodDetail)
        {
            if (IsGuidedTour)
            {
                // In a guided tour the row must match both the suggested item and the suggested
                // bin, compared as formatted text; a mismatch shows a message and resets the form.
                if (!SuggestedItem.Matches(DataFormatter.FormatSupplierPart(physicalInventoryHardgoodDetail.Supplier, physicalInventoryHardgoodDetail.Part)) ||
                    !physicalInventoryHardgoodDetail.BinLocation.Matches(SuggestedItemBinLocation))
                {
                    DialogManager.Show(new DialogMessage
                    {
                        Title = "Incorrect Item" + (DoPromptForBinLocations ? "/Bin" : string.Empty),
                        Message = "Incorrect item" + (DoPromptForBinLocations ? "/bin combination" : string.Empty) + " entered for guided tour",
                        ButtonAcceptText = "OK"
                    });

                    _Cancel();
                    return;
                }
            }

            // Outside a tour with bins prompted, a row whose bin differs from the entered bin can
            // become a new row at the entered bin.
            if (!IsGuidedTour && DoPromptForBinLocations && !physicalInventoryHardgoodDetail.BinLocation.Matches(BinLocation.Value))
            {
                DialogManager.Show(new DialogQuestion
                {
                    Title = "Bin/Item Not Found",
                    Message = "The bin/item combination was not found.  Would you like to add it to the physical count?",
                    ButtonAcceptText = "ADD",
                    ButtonDeclineText = "CANCEL",
                    AcceptAction = () =>
                    {
                        mPhysicalInventoryHardgoodDetail = ModelCopier.Copy(physicalInventoryHardgoodDetail);
                        // The empty id makes _Save add it as a new row, with no count yet, not
                        // primary, at the entered bin, counting up.
                        mPhysicalInventoryHardgoodDetail.PhysicalInventoryDetailId = Guid.Empty;
                        mPhysicalInventoryHardgoodDetail.PrimaryBin = 0;
                        mPhysicalInventoryHardgoodDetail.CountedQuantity = new decimal?();
                        mPhysicalInventoryHardgoodDetail.BinLocation = BinLocation.Value;
                        mPhysicalInventoryHardgoodDetail.CountAction = UpdateCountAction.AddCount;

                        // The duplicate-entry prompt is skipped here because the copy's count was
                        // cleared.
                        _LoadInventory(ModelTranslator.TranslateToInventory(mPhysicalInventoryHardgoodDetail));
                    },
                    DeclineAction = () =>
                    {
                        _Cancel();
                    }
                });
            }
            else
            {
                _FinalizeLoadingFromCountFile(physicalInventoryHardgoodDetail);
            }
        }

        private void _LoadInventory(Inventory inventory)
        {
            // Clears count and quantity for every load, so callers set the quantity after calling.
            ComputedQuantity = string.Empty;
            Count.Value = string.Empty;

            mInventory = inventory;

            if (mInventory != null)
            {
                Item.Value = DataFormatter.FormatSupplierPart(mInventory.Supplier, mInventory.Part);
                // Joins both descriptions; for example "Widget" and an empty second line give
                // "Widget".
                ItemDescription = (mInventory.Description.NullTrim() + " " + mInventory.Description2.NullTrim()).Trim();
                // Marks the item as checked so its validation can pass and SaveCommand can enable.
                Item.ValidatedExternally = true;

                ItemDecimalPlaces = inventory.DecimalsInQuantity;

                // Counted state comes from the current row, which callers set before this runs.
                HasBeenCounted = mPhysicalInventoryHardgoodDetail != null && mPhysicalInventoryHardgoodDetail.CountedQuantity != null;
            }
            else
            {
                // A null inventory clears the bin, item and description.
                BinLocation.Value = string.Empty;
                Item.Value = string.Empty;
                ItemDescription = string.Empty;
            }

            _LoadUoms();
        }

        /// <summary>
        /// Replaces the unit list each time, so the view is told about it explicitly at the end.
        /// </summary>
        private void _LoadUoms()
        {
            UnitOfMeasures = new List<UnitOfMeasure>();

            if (mInventory != null && mInventory.UnitsOfMeasure.HasData())
            {
                foreach (var add in mInventory.UnitsOfMeasure)
                {
                    // Each unit takes the item's decimal places so quantities in any unit format
                    // the same way.
                    add.DecimalsInQuantity = mInventory.DecimalsInQuantity;
                }

                UnitOfMeasures.AddRange(mInventory.UnitsOfMeasure);

                // Prefers the unit whose UPC matched in the loaded item, then the one matched in
                // the last scan, and otherwise the first unit.
                var unitOfMeasureUpc = UnitOfMeasures.FirstOrDefault(uom => uom.IsUpcMatch) ?? (mScannedInventory != null && mScannedInventory.UnitsOfMeasure.HasData() ? mScannedInventory.UnitsOfMeasure.FirstOrDefault(uom => uom.IsUpcMatch) : null);
                SelectedUnitOfMeasure = unitOfMeasureUpc ?? UnitOfMeasures.First();
            }
            else
            {
                SelectedUnitOfMeasure = null;
            }

            // The scan is used for one load only.
            mScannedInventory = null;
            RaisePropertyChanged(() => UnitOfMeasures);
        }

        private async Task<Result<PhysicalInventoryHardgoodDetail>> _ProcessSave()
        {
            var saveResult = new Result<PhysicalInventoryHardgoodDetail>();
            // The clock tick count serves as an id shared by the tracked error and the message
            // shown to the user.
            var errorId = DateTime.Now.Ticks.ToString();
            var exceptionOccurred = false;

            try
            {
                // Stays on the captured context because the save updates bound properties and
                // dialogs.
                saveResult = await _Save().ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                // An exception, such as one from converting a non-numeric count, becomes a failed
                // result whose message asks the user to quote the id.
                exceptionOccurred = true;
                saveResult.Success = false;
                saveResult.Message = "Contact support about error id: " + errorId;

                CrashTracker.TrackError(new PhysicalInventoryException(ex.Message, ex.InnerException),
                    "Physical Inventory Save", string.Format("Physical inventory save error id: {0} {1} {2}", errorId, ex, ex.InnerException));
            }

            if (!saveResult.Success)
            {
                // Failures without an exception are tracked too, with the result's message.
                if (!exceptionOccurred)
                {
                    CrashTracker.TrackError(new Exception(), "Physical Inventory Save", "Physical inventory save error id: " + errorId + " " + saveResult.Message);
                }

                DialogManager.Show(new DialogMessage
                {
                    Title = "Error Saving Count",
                    Message = exceptionOccurred ? "Error id: " + errorId + " " + Environment.NewLine + " " + saveResult.Message : saveResult.Message,
                    ButtonAcceptText = "OK"
                });
            }

            return saveResult;
        }

        private void _ResetCountText()
        {
            CurrentCount = string.Empty;
            CountTypeText = "COUNT";
        }

        /// <summary>
        /// Returns the manager's result after merging it; validation failures it can resolve are
        /// marked successful so _ProcessSave shows no error.
        /// </summary>
        private async Task<Result<PhysicalInventoryHardgoodDetail>> _Save()
        {
            var isNewRecord = mPhysicalInventoryHardgoodDetail.PhysicalInventoryDetailId == Guid.Empty;

            // The stored count is in base units: for example 3 entered with a unit count of 12
            // gives 36, and with no unit selected the count is used as is.
            mPhysicalInventoryHardgoodDetail.CountedQuantity = Convert.ToDecimal(Count.Value) * (SelectedUnitOfMeasure != null ? SelectedUnitOfMeasure.Count : 1);
            mPhysicalInventoryHardgoodDetail.BinLocation = BinLocation.Value.NullTrim();

            if (isNewRecord)
            {
                // New rows go after every existing row and are given source 1.
                mPhysicalInventoryHardgoodDetail.PresentationIndex = mNextHighestPresentationIndex;
                mPhysicalInventoryHardgoodDetail.Source = 1;
            }

            var saveTask = isNewRecord ? InventoryManager.AddPhysicalInventoryHardgoodDetail(mPhysicalInventoryHardgoodDetail) : InventoryManager.UpdatePhysicalInventoryHardgoodDetail(mPhysicalInventoryHardgoodDetail);

            // The save task is started before the loading indicator shows, then awaited.
            UserDialogs.ShowLoading("Saving count...");
            var result = await saveTask;
            UserDialogs.HideLoading();

            if (result.Success && result.ValidationFailureType == ValidationFailureType.None)
            {
                // Carries the chosen count action and units onto the returned row, which the
                // history list and local rows then use.
                result.Value.CountAction = mPhysicalInventoryHardgoodDetail.CountAction;
                result.Value.UnitofMeasures = mPhysicalInventoryHardgoodDetail.UnitofMeasures;
                ListItems.Add(new PhysicalInventoryHardgoodDetailHistoryViewModel(result.Value));

                if (isNewRecord)
                {
                    _AddNewDetailRecordToPhysicalInventoryHardgood(result.Value);
                }
                else
                {
                    _AddUpdatedDetailRecordToPhysicalInventoryHardgood(result.Value);
                }

                // Recounted from the rows: for example 10 rows of which 7 have a count give 7.
                mPhysicalInventoryHardgood.CountedQuantity = mPhysicalInventoryHardgoodDetails.Count(detail => detail.CountedQuantity.HasValue);
                RaisePropertyChanged(() => CountedItemsCounter);
                RaisePropertyChanged(() => IsCountFileFullyCounted);
                // The detail, and below it the sheet, is stored locally before going on; the
                // store's outcome does not affect this flow.
                PhysicalInventoryHardgoodDetailDataAccess.Save(result.Value);

                var shouldCancelForm = true;

                if (!mIsSingleCountMode)
                {
                    // A recount is offered only outside single count mode and when the spread
                    // check asks for one; the form stays loaded and the drawer opens.
                    if (DoPromptForRecounts && _ShouldForceRecount())
                    {
                        _ResetCountText();
                        shouldCancelForm = false;

                        // Lists every row of the same supplier and part sorted by bin, each able
                        // to select itself for recounting.
                        RecountViewModels = mPhysicalInventoryHardgoodDetails.Where(detail => detail.Supplier.Matches(mPhysicalInventoryHardgoodDetail.Supplier) && detail.Part.Matches(mPhysicalInventoryHardgoodDetail.Part)).OrderBy(detail => detail.BinLocation).Select(detail => new PhysicalInventoryHardgoodDetailViewModel(detail, mPhysicalInventoryHardgood)
                        {
                            SelectForRecountCommand = SelectForRecountCommand
                        }).ToList();
                        // Preselects the first row in a different bin from the one just saved, or
                        // the first row when all share that bin.
                        var recountViewModel = RecountViewModels.FirstOrDefault(vm => !vm.BinLocation.Matches(mPhysicalInventoryHardgoodDetail.BinLocation));

                        if (recountViewModel != null)
                        {
                            recountViewModel.IsSelectedDetail = true;
                        }
                        else
                        {
                            RecountViewModels.First().IsSelectedDetail = true;
                        }

                        RaisePropertyChanged(() => RecountViewModels);

                        RecountItem = DataFormatter.FormatSupplierPart(mPhysicalInventoryHardgoodDetail.Supplier, mPhysicalInventoryHardgoodDetail.Part);
                        ShowHideDrawer(DrawerLocation.Top);
                    }
                    else if (IsGuidedTour)
                    {
                        // After the last suggested row the tour ends and the resume point is
                        // cleared; otherwise the next row is suggested and the saved row is stored
                        // as the place to resume.
                        if (mCurrentPresentationIndex == mPhysicalInventoryHardgood.MaxPresentationIndex)
                        {
                            shouldCancelForm = false;
                            _CompleteGuidedTour();
                            mPhysicalInventoryHardgood.LastGuidedTourDetailRecord = null;
                        }
                        else
                        {
                            _ApplyNextSuggestedItem();
                            mPhysicalInventoryHardgood.LastGuidedTourDetailRecord = mPhysicalInventoryHardgoodDetail.PhysicalInventoryDetailId;
                        }
                    }
                }

                // Stores the sheet so its counters and resume point persist.
                PhysicalInventoryHardgoodDataAccess.Save(mPhysicalInventoryHardgood);

                if (shouldCancelForm)
                {
                    _Cancel();
                }
            }
            else if (result.ValidationFailureType != ValidationFailureType.None)
            {
                // The returned row takes the current units so a later reload shows them.
                result.Value.UnitofMeasures = mPhysicalInventoryHardgoodDetail.UnitofMeasures;

                switch (result.ValidationFailureType)
                {
                    case ValidationFailureType.NotOnFile:
                        // NotOnFile lets the user save the row again as a new one by clearing its
                        // id and running the whole save again.
                        result.Success = true;

                        DialogManager.Show(new DialogQuestion
                        {
                            Title = "Not On File",
                            Message = "This item/bin combination is not on file.  Would you like to add it?",
                            ButtonAcceptText = "ADD",
                            ButtonDeclineText = "CANCEL",
                            AcceptAction = async () =>
                            {
                                mPhysicalInventoryHardgoodDetail.PhysicalInventoryDetailId = Guid.Empty;
                                _ = await _ProcessSave();
                            },
                            DeclineAction = () =>
                            {
                                _Cancel();
                            }
                        });
                        break;
                    case ValidationFailureType.AlreadyOnFile:
                        // AlreadyOnFile adds the returned row to the local list and can load it to
                        // be changed.
                        result.Success = true;

                        _AddNewDetailRecordToPhysicalInventoryHardgood(result.Value);

                        DialogManager.Show(new DialogQuestion
                        {
                            Title = "Already On File",
                            Message = "This item/bin combination is already on file.  Would you like to modify and update this record?",
                            ButtonAcceptText = "MODIFY",
                            ButtonDeclineText = "CANCEL",
                            AcceptAction = () =>
                            {
                                _FinalizeLoadingFromCountFile(result.Value);
                            },
                            DeclineAction = () =>
                            {
                                _Cancel();
                            }
                        });
                        break;
                    case ValidationFailureType.RecordUpdatedByAnotherSource:
                        // The record changed elsewhere, so the local row is replaced with the
                        // returned version and can be loaded to be changed.
                        result.Success = true;

                        _AddUpdatedDetailRecordToPhysicalInventoryHardgood(result.Value);

                        DialogManager.Show(new DialogQuestion
                        {
                            Title = "Record Not Current",
                            Message = "This item/bin combination has been updated by another source.  Would you like to modify and update this record?",
                            ButtonAcceptText = "MODIFY",
                            ButtonDeclineText = "CANCEL",
                            AcceptAction = () =>
                            {
                                _FinalizeLoadingFromCountFile(result.Value);
                            },
                            DeclineAction = () =>
                            {
                                _Cancel();
                            }
                        });
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Decides whether counts for an item differ enough from the system quantity to call for a
        /// recount, and fills the drawer's totals as a side effect.
        /// </summary>
        private bool _ShouldForceRecount()
        {
            decimal percentDifference = 0;

            var physicalInventoryHardgoodDetails = mPhysicalInventoryHardgoodDetails.Where(detail => detail.Supplier.Matches(mPhysicalInventoryHardgoodDetail.Supplier) && detail.Part.Matches(mPhysicalInventoryHardgoodDetail.Part)).ToList();
            // Totals counts over every bin of the item; rows with no count add 0.
            var recountTotal = physicalInventoryHardgoodDetails.Sum(detail => detail.CountedQuantity ?? 0);
            RecountTotal = recountTotal.ToStringUsingDecimalPlaces(mPhysicalInventoryHardgoodDetail.DecimalsInQuantity);

            // System quantity uses the largest on-hand and committed values among those rows.
            var recountComputer = _CalculateComputedQuantity(physicalInventoryHardgoodDetails.Max(detail => detail.QuantityOnHand), physicalInventoryHardgoodDetails.Max(detail => detail.CommittedQuantity));
            RecountComputer = recountComputer.ToStringUsingDecimalPlaces(mPhysicalInventoryHardgoodDetail.DecimalsInQuantity);

            // Divides the smaller by the larger, with 1 standing in for a zero divisor. For
            // example 8 counted against 10 gives 0.8, a 20.00 percent difference, and a recount if
            // the setting is 20 or less.
            if (recountTotal < recountComputer)
            {
                percentDifference = recountTotal / (recountComputer > 0 ? recountComputer : 1);
            }
            else
            {
                percentDifference = recountComputer / (recountTotal > 0 ? recountTotal : 1);
            }

            var negatedPercentDifferenceAsRounded = Math.Abs(Math.Round(((1 - percentDifference) * 100), 2));
            // When both are zero no recount is asked for; one zero against a positive value gives
            // a 100 percent difference.
            return !(recountTotal == 0 && recountComputer == 0) && negatedPercentDifferenceAsRounded >= (decimal)StaticConfiguration.Application.PhysicalInventoryRecountPercent;
        }

        private void _TryForceScanEntry()
        {
            // Only outside single count mode, when scanning is the user's default and no Bluetooth
            // scanner is in use.
            if (!mIsSingleCountMode && StaticConfiguration.UserConfiguration.UseScanningForDefaultPhysicalInventoryEntry && !ViewModelHelper.LocalSettings.UseBluetoothScanner)
            {
                // Scans a bin while still waiting for one, otherwise the item.
                PhysicalInventoryScanningPageViewModel.BarcodeScanType = DoPromptForBinLocations ? (IsWaitingForBinLocation ? BarcodeScanType.BinLocation : BarcodeScanType.Item) : BarcodeScanType.Item;
                IsScanning = true;
            }
        }

        /// <summary>
        /// Returns true when any row matches the item, even when loading the row is later refused
        /// or waits on a bin choice. Counting labels are reset first.
        /// </summary>
        private bool _TryLoadSupplierPartFromCountFile(string supplier, string part)
        {
            _ResetCountText();
            var supplierPartFound = false;
            // Matches by supplier and part first; failing that, the trimmed supplier and part are
            // joined, for example "ABC" and "123" to "ABC123", and matched against manufacturer
            // part numbers, then against unit UPCs.
            var countSheetHardgoodDetails = mPhysicalInventoryHardgoodDetails.Where(detail => detail.Supplier.Matches(supplier) && detail.Part.Matches(part)).ToArray();

            if (!countSheetHardgoodDetails.HasData())
            {
                // Try by mfg part number or part.
                var searchText = supplier.Trim() + part.Trim();
                countSheetHardgoodDetails = mPhysicalInventoryHardgoodDetails.Where(detail => detail.ManufacturerPartNumber.Matches(searchText)).ToArray();

                if (!countSheetHardgoodDetails.HasData())
                {
                    countSheetHardgoodDetails = mPhysicalInventoryHardgoodDetails.Where(detail => detail.UnitofMeasures.HasData() && detail.UnitofMeasures.Any(uom => uom.UpcNumber.Matches(searchText))).ToArray();
                }
            }

            if (countSheetHardgoodDetails.HasData())
            {
                // With bins prompted only one row is kept, the one in the entered bin or else the
                // first match.
                countSheetHardgoodDetails = DoPromptForBinLocations ? new[]
                {
                    countSheetHardgoodDetails.FirstOrDefault(detail => detail.BinLocation.Matches(BinLocation.Value)) ?? countSheetHardgoodDetails.First()
                } : countSheetHardgoodDetails;

                supplierPartFound = true;

                // Several rows mean the item sits in several bins, so the user picks a bin; rows
                // sharing a bin resolve to the first of them.
                if (countSheetHardgoodDetails.Count() > 1)
                {
                    var countSheetHardgoodDetailsDictionary = new Dictionary<int, string>();
                    var tick = 0;

                    foreach (var detail in countSheetHardgoodDetails.OrderBy(detail => detail.BinLocation))
                    {
                        tick++;
                        countSheetHardgoodDetailsDictionary.Add(tick, detail.BinLocation);
                    }

                    DialogManager.Show(new DialogActionSheet
                    {
                        Title = "Bin Location",
                        Prompts = countSheetHardgoodDetailsDictionary.Values.ToList(),
                        SelectedActionString = selectedAction =>
                        {
                            _LoadHardgoodDetailFromCountFile(countSheetHardgoodDetails.First(detail => detail.BinLocation.Matches(selectedAction)));
                        },
                        CancelledAction = () =>
                        {
                            _Cancel();
                        }
                    });
                }
                else
                {
                    _LoadHardgoodDetailFromCountFile(countSheetHardgoodDetails.First());
                }
            }

            return supplierPartFound;
        }

        private async Task<Result<List<Inventory>>> _TryRetrieveItem()
        {
            // Searches by the raw item text typed into the form.
            mSearchInventory.SearchText = Item.Value;

            var retrieveTask = InventoryManager.SearchInventory(mSearchInventory);

            UserDialogs.ShowLoading("Searching for item...");
            var result = await retrieveTask;

            if (result.Value.HasData())
            {
                // Several matches are narrowed by the manager's hierarchy; more than one left is
                // then reported by _HandleRetrieveInventoryResult.
                result.Value = InventoryManager.ApplyMultipleMatchInventoryHierarchy(result.Value);
            }

            UserDialogs.HideLoading();

            return result;
        }

        private void _VerifyBin()
        {
            // Does nothing unless bins are prompted.
            if (DoPromptForBinLocations)
            {
                // A guided tour accepts only the suggested bin and clears any other.
                if (IsGuidedTour && !BinLocation.Value.Matches(SuggestedItemBinLocation))
                {
                    DialogManager.Show(new DialogMessage
                    {
                        Title = "Incorrect Bin",
                        Message = "Incorrect bin entered for guided tour",
                        ButtonAcceptText = "OK"
                    });

                    BinLocation.Value = string.Empty;
                }
                else
                {
                    // An accepted bin ends the wait for it and locks it.
                    IsWaitingForBinLocation = false;
                    CanChangeBinLocation = false;
                }

                // Reopens the scanner when configured: on the bin again after a rejection, or on
                // the item after acceptance.
                _TryForceScanEntry();
            }
        }

        #endregion Private

        #region Helpers

        protected ICrashTracker CrashTracker => mCrashTracker.Value;

        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        protected IPhysicalInventoryHardgoodDataAccess PhysicalInventoryHardgoodDataAccess => mPhysicalInventoryHardgoodDataAccess.Value;

        protected IPhysicalInventoryHardgoodDetailDataAccess PhysicalInventoryHardgoodDetailDataAccess => mPhysicalInventoryHardgoodDetailDataAccess.Value;

        protected IReferenceDataManager ReferenceDataManager => mReferenceDataManager.Value;

        #endregion Helpers

        #region Custom back command

        protected override void Back(object data = null)
        {
            // While scanning, going back closes the scanner and releases the back command's lock
            // instead of leaving the page.
            if (IsScanning)
            {
                IsScanning = false;

                ActionLockCoordinator.UnlockAction(BackCommandActionUri);
            }
            else
            {
                base.Back(data);
            }
        }

        #endregion Custom back command
    }
}
