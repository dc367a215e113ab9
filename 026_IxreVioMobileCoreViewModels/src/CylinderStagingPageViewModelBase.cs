/*
 * Stages cylinder scans as ships or returns on a scanning page and keeps them in one shared list
 * of row view models. SearchCommand takes a scanned barcode or the typed search text and checks
 * its length. It then catches duplicates, rows awaiting acknowledgement and quantity codes before
 * handing the barcode to _HandleBarcode, which adds an in-progress row and runs the abstract
 * lookup on a worker task. The result goes through HandleTagIdResults or _HandleMfgSerialResults,
 * then the validator, then TryAddMatchedScan, and each outcome lands in AddUpdateScanViewModel.
 * That method updates or adds the row by Id under mScannedLinesLock and refreshes bound properties
 * on the main thread. Tapping a row opens an action sheet built from the row's state, and
 * SaveCommand refuses to save while error or duplicate rows remain before calling the derived
 * class's mSaveAction.
 */
using IxreVio.MobileCore.IocService;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Sound;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.ViewModels.Contracts;
using GalaSoft.MvvmLight.Command;
using ViolationIds = IxreVio.MobileCore.Core.ValidationViolationIdCatalog;

namespace IxreVio.MobileCore.ViewModels
{
    /// <summary>
    /// A derived class must supply the five abstract members and assign mSaveAction,
    /// mCylinderStagingValidatorConfiguration and mGasLocation. SaveCommand calls mSaveAction, and
    /// SearchCommand and HandleTagIdResults dereference the configuration, with no null check in
    /// either place. Commands that open dialogs take an ActionLockCoordinator lock keyed by their
    /// action URI, and each dialog exit path releases it.
    /// </summary>
    public abstract class CylinderStagingPageViewModelBase<TViewModelHelper> : BaseScanningViewModel<TViewModelHelper>, IPopupPageViewModel where TViewModelHelper : class
    {
        private TimsRelayCommand mCancelPopupCommand;
        private TimsRelayCommand mChangeSearchMode;
        private TimsRelayCommand mChooseScanFilterCommand;
        /// <summary>
        /// Written directly by SearchCommand when a scanned quantity is recognised and cleared by
        /// ExecuteRightNavBarIcon, so neither path goes through the ExchangeQuantity setter's
        /// length check.
        /// </summary>
        protected string mExchangeQuantity;
        private string mFilterText;
        private RelayCommand<object> mListItemTappedCommand;
        /// <summary>
        /// Seeded from the saved row in the EditVolumeLot action and shown through LotNumber only
        /// while that row is lot tracked.
        /// </summary>
        protected string mLotNumber;
        /// <summary>
        /// Current tab. Every new scan takes it as its ShipOrReturn, and ScanViewModels shows only
        /// rows of this mode.
        /// </summary>
        protected ShipOrReturn mPageMode;
        private TimsRelayCommand mSaveCommand;
        /// <summary>
        /// Holds the rows of both modes. The list instance never changes, and ScanViewModels hands
        /// out filtered copies rather than this list.
        /// </summary>
        protected readonly IList<StagedCylinderScanViewModel> mScanViewModels;

#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// Must be locked when the staged lines are read or changed.
        /// </summary>
        private static readonly object mScannedLinesLock = new object();
#pragma warning restore IDE1006 // Naming Styles

        private TimsRelayCommand<object> mSearchCommand;
        private CylinderSearchModeType mSearchMode;
        /// <summary>
        /// Row last tapped. It is assigned through SelectedViewModel, whose setter opens the action
        /// sheet for any non-null value.
        /// </summary>
        private StagedCylinderScanViewModel mSelectedViewModel;
        /// <summary>
        /// Together with mShowErrorScans this drives ScanViewModels: all rows of the mode when set,
        /// only unsaveable rows when only the error flag is set, and no rows when both are false.
        /// </summary>
        protected bool mShowAllScans;
        protected bool mShowErrorScans;
        private RelayCommand<object> mTabCommand;
        /// <summary>
        /// Index from the search mode sheet or toggle: 0 selects TagId and any other value selects
        /// MfgSerialNumber.
        /// </summary>
        private int mToggleGridSelectedIndex;
        protected string mVolume;

        /// <summary>
        /// Save routine of the derived class. SaveCommand invokes it without a null check and does
        /// not release the command's action lock on those paths.
        /// </summary>
        protected Action mSaveAction;

        #region Validation Members

        /// <summary>
        /// When true, every lookup not caught by the duplicate checks becomes a
        /// TagIdCannotBeAddedToExistingCustomerOwnedLine error row, and no search is run.
        /// </summary>
        protected bool mExistingCustomerOwnedLineWithTagIds;

        /// <summary>
        /// Makes _CanSaveExecute true even when no row is matched, which also turns on the
        /// back-navigation confirmation.
        /// </summary>
        protected bool mExistingTags;
        /// <summary>
        /// Consulted only during order-line scanning: the exchange icon then shows in Return mode
        /// only when this is also true.
        /// </summary>
        protected bool mIsCylinderExchangeItem;
        /// <summary>
        /// Set when ExecuteRightNavBarIcon opens the exchange quantity popup and cleared by
        /// _CancelPopup. CancelPopupCommand uses it to skip the confirmation for an empty quantity.
        /// </summary>
        protected bool mIsExchangeQtyPopup;
        /// <summary>
        /// Receives the BackingObject of each inventory item found to require tag IDs during
        /// TryAddMatchedScan. It is only ever added to here.
        /// </summary>
        protected ConcurrentBag<object> mValidatedItems;
        /// <summary>
        /// Cache of formatted supplier-part strings already known not to be tracked at the
        /// location. A hit makes TryAddMatchedScan flag the row without searching. It is a
        /// ConcurrentBag because it is written from the worker task.
        /// </summary>
        protected ConcurrentBag<string> mInvalidSupPart;
        /// <summary>
        /// Cache of supplier-part strings already accepted. A hit lets TryAddMatchedScan store the
        /// row as matched without an inventory search. A bag does not remove repeats, but lookups
        /// use Any, so a repeated entry changes nothing.
        /// </summary>
        protected ConcurrentBag<string> mValidSupPart;
        /// <summary>
        /// Written by _CheckForDuplicates as Exist or DoNotExist. DuplicatesResolved is set only by
        /// duplicatesResolvedAction, and it lets the next SaveCommand run call mSaveAction without
        /// the save confirmation.
        /// </summary>
        private CylinderStagingDuplicatesExistType mDuplicatesExistState;

        #endregion Validation Members

        /// <summary>
        /// Resolved on first use through the Sound property. AddUpdateScanViewModel uses it to play
        /// the alarm for rows that cannot be saved.
        /// </summary>
        private readonly LazyDependency<Interfaces.Sound.ISound> mSound = new LazyDependency<Interfaces.Sound.ISound>();

        /// <summary>
        /// Supplies the tag format for length checks and the warehouse transfer and expanded lot
        /// flags. It also supplies the return override switch, the default truck states behind the
        /// red tag and full options, and the incorrect status warning used by Continue.
        /// </summary>
        protected IxreVio.MobileCore.Core.CylinderStagingValidatorConfiguration mCylinderStagingValidatorConfiguration;
        /// <summary>
        /// Post-incremented for each new row, so a row gets the current value and the counter moves
        /// on; with the counter at 5 the row's Index is 5 and the counter becomes 6. ScanViewModels
        /// sorts by Index descending, so the newest scan is listed first.
        /// </summary>
        protected int mScanCounter;
        /// <summary>
        /// Collects removed rows whose tag ID was added outside the app, from both Remove and
        /// Keep-this-scan-only. Those rows leave mScanViewModels but are kept here for the derived
        /// class.
        /// </summary>
        protected readonly List<StagedCylinderScanViewModel> mDeletedExistingScanViewModels;

        /// <summary>
        /// Row being worked on by a popup, an override or a cylinder choice. It outlives
        /// _ResetSelectedViewModel, which is why CanEditLotNumber, CanEditVolume, DecimalsInVolume
        /// and Volume fall back to it.
        /// </summary>
        protected StagedCylinderScanViewModel mSavedViewModel;
        /// <summary>
        /// Location compared with the matched cylinder's Location in TryAddMatchedScan. A match
        /// skips the inventory search, and the text also appears in the item-not-found and
        /// not-tracked messages.
        /// </summary>
        protected string mGasLocation;

        protected CylinderStagingPageViewModelBase()
        {
            this.ShowBackIcon = false;
            this.ShowMenuIcon = true;
            // Going through the property raises ScanFilterText as well as ShowAllScans.
            this.ShowAllScans = true;
            this.RightNavBarImageSource = "ExchangeWhite.svg";
            this.ShowRightNavBarIcon = false;

            this.mDeletedExistingScanViewModels = new List<StagedCylinderScanViewModel>();
            this.mValidSupPart = new ConcurrentBag<string>();
            this.mInvalidSupPart = new ConcurrentBag<string>();

            this.mPageMode = ShipOrReturn.Ship;
            // mPageMode is set to Ship first, so the initial title is "Stage Ships".
            _SetPageTitle();

            this.mScanViewModels = new List<StagedCylinderScanViewModel>();
            this.mValidatedItems = new ConcurrentBag<object>();
        }

        /// <summary>
        /// _HandleBarcode always passes exactly one of the two arguments: tagId for a tag scan,
        /// mfgSerialNumber for a serial-number scan.
        /// </summary>
        public abstract Task<Result<List<Cylinder>>> SearchForMatchingCylinder(string tagId, string mfgSerialNumber);

        /// <summary>
        /// Called by SearchCommand after mExchangeQuantity has been filled from a scanned quantity
        /// code, and the command returns right after it.
        /// </summary>
        protected abstract void HandleExchangeQuantity();

        /// <summary>
        /// Called from the OverrideItem action after mSavedViewModel has been set to the tapped row
        /// and the selection cleared.
        /// </summary>
        protected abstract void HandleOverrideItem();

        /// <summary>
        /// Decides whether an unfound cylinder becomes a ...NotFoundRequired error or the plain
        /// not-found state. Connectivity failures skip that choice on the no-results path.
        /// </summary>
        protected abstract bool RequireCylmasMatch(ShipOrReturn shipOrReturn);

        /// <summary>
        /// Awaited on a worker task by TryAddMatchedScan. Only the first returned item is
        /// inspected, and an unsuccessful result turns the row into a WebServiceError.
        /// </summary>
        protected abstract Task<Result<List<InventoryItemBase>>> TimsExactInventorySearch(Cylinder matchingCylinder);

        /// <summary>
        /// Lazily built. If the lock for the command name is not granted, nothing happens.
        /// Otherwise the lock is released either by _CancelPopup or by the decline action.
        /// </summary>
        public TimsRelayCommand CancelPopupCommand
        {
            get
            {
                return this.mCancelPopupCommand ?? (this.mCancelPopupCommand =
                    new TimsRelayCommand(() =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(this.BuildActionUri(this.mCancelPopupCommand.Name)))
                        {
                            // An empty or "0" exchange quantity has nothing to lose, so the popup
                            // closes without asking.
                            if (this.mIsExchangeQtyPopup && this.ExchangeQtyInvalid)
                            {
                                _CancelPopup();
                                return;
                            }
                            this.DialogManager.Show(new DialogQuestion
                            {
                                Title = "Cancel",
                                Message = "Cancel and lose any changes?",
                                IsYesNoAlert = true,
                                AcceptAction = _CancelPopup,
                                DeclineAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(this.mCancelPopupCommand.Name)),
                            });
                        }
                    }, "DefaultTimsRelayCommandName"));
            }
        }

        /// <summary>
        /// Reads the selected row, or the saved row once the selection has been reset for the
        /// popup. It returns false when neither exists.
        /// </summary>
        public bool CanEditLotNumber
        {
            get
            {
                StagedCylinderScanViewModel viewModel = this.SelectedViewModel ?? this.mSavedViewModel;
                if (viewModel == null)
                {
                    return false;
                }
                return viewModel.IsLotTracked;
            }
        }

        /// <summary>
        /// Same fallback as CanEditLotNumber, but it asks the row whether its volume can be edited.
        /// </summary>
        public bool CanEditVolume
        {
            get
            {
                StagedCylinderScanViewModel viewModel = this.SelectedViewModel ?? this.mSavedViewModel;
                if (viewModel == null)
                {
                    return false;
                }
                return viewModel.CanEditVolume;
            }
        }

        /// <summary>
        /// Lot number scanning needs both the scanner enabled and a lot-tracked row in play.
        /// </summary>
        public bool CanScanLotNumber
        {
            get
            {
                return this.CanExecuteScanning && this.CanEditLotNumber;
            }
        }

        /// <summary>
        /// Offers the two search modes in enum order. The chosen index goes through
        /// ToggleGridSelectedIndex, which also sets SearchMode, on the main thread, and only then
        /// is the lock released.
        /// </summary>
        public TimsRelayCommand ChangeSearchMode
        {
            get
            {
                return this.mChangeSearchMode ?? (this.mChangeSearchMode =
                    new TimsRelayCommand(() =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(this.mChangeSearchMode.Name)))
                        {
                            this.DialogManager.Show(new DialogActionSheet
                            {
                                Title = "Search Mode",
                                Prompts = new List<string> { CylinderSearchModeType.TagId.ToDescription(), CylinderSearchModeType.MfgSerialNumber.ToDescription() },
                                SelectedAction = selectedAction => this.ThreadCoordinator.BeginInvokeOnMainThread(() =>
                                {
                                    this.ToggleGridSelectedIndex = selectedAction;
                                    ActionLockCoordinator.UnlockAction(this.BuildActionUri(this.mChangeSearchMode.Name));
                                }),
                                CancelledAction = () => ActionLockCoordinator.UnlockAction(this.BuildActionUri(this.mChangeSearchMode.Name)),
                            });
                        }
                    }, "DefaultTimsRelayCommandName"));
            }
        }

        /// <summary>
        /// Index 0 shows all scans and index 1 shows only error scans. BuildFilteredList then
        /// raises ScanViewModels so the list re-queries with the new flags.
        /// </summary>
        public TimsRelayCommand ChooseScanFilterCommand
        {
            get
            {
                return this.mChooseScanFilterCommand ?? (this.mChooseScanFilterCommand =
                    new TimsRelayCommand(() =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(this.BuildActionUri(this.mChooseScanFilterCommand.Name)))
                        {
                            this.DialogManager.Show(new DialogActionSheet
                            {
                                Title = "Filter",
                                Prompts = new List<string> { "All Scans", "Only Error Scans" },
                                SelectedAction = selectedAction => this.ThreadCoordinator.BeginInvokeOnMainThread(() =>
                                {
                                    bool all = selectedAction == 0;
                                    this.ShowAllScans = all;
                                    this.ShowErrorScans = !all;
                                    this.BuildFilteredList();
                                    ActionLockCoordinator.UnlockAction(BuildActionUri(this.mChooseScanFilterCommand.Name));
                                }),
                                CancelledAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(this.mChooseScanFilterCommand.Name)),
                            });
                        }
                    }, "DefaultTimsRelayCommandName"));
            }
        }

        /// <summary>
        /// Null when no row is selected or saved. Otherwise the value is read from
        /// mSavedViewModel's cylinder, which the EditVolumeLot action sets before raising this
        /// property.
        /// </summary>
        public int? DecimalsInVolume
        {
            get
            {
                return (this.SelectedViewModel ?? this.mSavedViewModel) == null ? null : new int?(Convert.ToInt32(this.mSavedViewModel.Cylinder.DecimalsInVolume));
            }
        }

        /// <summary>
        /// True for null, blank or "0" after trimming. CancelPopupCommand uses it to decide whether
        /// a confirmation is needed.
        /// </summary>
        public bool ExchangeQtyInvalid
        {
            get
            {
                return string.IsNullOrEmpty(this.mExchangeQuantity.NullTrim()) || this.mExchangeQuantity.NullTrim().Matches("0");
            }
        }

        /// <summary>
        /// The setter stores only trimmed text shorter than 3 characters, without a dot and not
        /// "0". "12" is stored, while "120", "1.5" and "0" are refused. A refused value keeps the
        /// old one and re-raises ExchangeQuantity so the bound field reverts. Empty text passes and
        /// is stored, and ExchangeQtyInvalid is always raised.
        /// </summary>
        public string ExchangeQuantity
        {
            get
            {
                return this.mExchangeQuantity;
            }
            set
            {
                string setValue = value.NullTrim();

                if (setValue.Length < 3 && !setValue.Contains(".") && !setValue.Matches("0"))
                {
                    Set(ref this.mExchangeQuantity, value);
                }
                else
                {
                    this.RaisePropertyChanged(() => this.ExchangeQuantity);
                }
                this.RaisePropertyChanged(() => this.ExchangeQtyInvalid);
            }
        }

        /// <summary>
        /// Search bar text. SearchCommand reads it as the barcode when the scanner supplies none,
        /// and overwrites it when the scanner does.
        /// </summary>
        public string FilterText
        {
            get
            {
                return this.mFilterText;
            }
            set
            {
                Set(() => this.FilterText, ref this.mFilterText, value);
            }
        }

        /// <summary>
        /// During order-line scanning, matched cylinders skip the location and inventory check and
        /// override options are reduced. The exchange icon also needs mIsCylinderExchangeItem.
        /// </summary>
        public bool IsOrderLineScanning { get; set; }

        /// <summary>
        /// Given to every row created in AddUpdateScanViewModel. It unflags the previous row and
        /// then assigns the tapped one, and that assignment runs _ItemSelectedAction before the new
        /// row's IsSelected is set. The parameter is cast directly, so a value of another type
        /// throws.
        /// </summary>
        public RelayCommand<object> ListItemTappedCommand
        {
            get
            {
                return this.mListItemTappedCommand ?? (this.mListItemTappedCommand =
                    new RelayCommand<object>(vm =>
                    {
                        if (this.SelectedViewModel != null)
                        {
                            this.SelectedViewModel.IsSelected = false;
                        }
                        this.SelectedViewModel = (StagedCylinderScanViewModel)vm;
                        this.SelectedViewModel.IsSelected = true;
                    }));
            }
        }

        /// <summary>
        /// The getter hides the stored lot behind CanEditLotNumber. The setter stores text of up to
        /// 30 trimmed characters and otherwise re-raises LotNumber so the field reverts to the last
        /// accepted value.
        /// </summary>
        public string LotNumber
        {
            get
            {
                // ItemSelectAction error in lotTracking could enable the edit button.
                // Clear response on the client when the flag is off.
                if (!this.CanEditLotNumber)
                {
                    return string.Empty;
                }
                return this.mLotNumber;
            }
            set
            {
                // 30 is max size lot can be.
                if (value.NullTrim().Length <= 30)
                {
                    Set(ref this.mLotNumber, value);
                }
                else
                {
                    this.RaisePropertyChanged(() => this.LotNumber);
                }
            }
        }

        /// <summary>
        /// Order of steps: store the mode, refocus the search bar, recompute the exchange icon, run
        /// the optional toggle hook, then retitle the page. The icon shows only in Return mode, and
        /// during order-line scanning only for exchange items.
        /// </summary>
        public ShipOrReturn PageMode
        {
            get
            {
                return this.mPageMode;
            }
            set
            {
                Set(() => this.PageMode, ref this.mPageMode, value);
                this.SendMessageOnUiThread(new FocusMessage { FieldName = "SearchBar" });
                if (!IsOrderLineScanning)
                {
                    this.ShowRightNavBarIcon = (this.mPageMode == ShipOrReturn.Return);
                }
                else
                {
                    this.ShowRightNavBarIcon = (this.mPageMode == ShipOrReturn.Return && this.mIsCylinderExchangeItem);
                }
                if (this.PageModeToggleAction != null) this.PageModeToggleAction();
                _SetPageTitle();
            }
        }

        public Action PageModeToggleAction { get; set; }

        /// <summary>
        /// Counts return rows that can be saved and are not awaiting acknowledgement, as text for
        /// the tab badge.
        /// </summary>
        public string ReturnCount
        {
            get
            {
                return this.mScanViewModels.Count(vm => vm.ShipOrReturn == ShipOrReturn.Return && vm.CanBeSaved
                    && !vm.RequiresAcknowledgement).ToString();
            }
        }

        /// <summary>
        /// Rows still InProgress are excluded, so a lookup that has not finished is not reported as
        /// an error.
        /// </summary>
        public bool ReturnErrorsExist
        {
            get
            {
                return this.mScanViewModels.Any(scan => scan.ShipOrReturn == ShipOrReturn.Return
                    && !scan.CanBeSaved && scan.StateType != StagedCylinderScanStateType.InProgress);
            }
        }

        /// <summary>
        /// Its can-execute is _CanSaveExecute. Any unsaveable row blocks the save. With rows
        /// present, duplicates are re-checked and the user confirms, while an empty list saves at
        /// once.
        /// </summary>
        public TimsRelayCommand SaveCommand
        {
            get
            {
                return this.mSaveCommand ?? (this.mSaveCommand =
                    new TimsRelayCommand(() =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(this.BuildActionUri(this.mSaveCommand.Name)))
                        {
                            bool hasErrors;
                            lock (mScannedLinesLock)
                            {
                                // Rows flagged DuplicateTagIdOnSave by an earlier check are caught
                                // here, provided they report CanBeSaved false, before the
                                // duplicate check below runs.
                                hasErrors = this.mScanViewModels.Any(scan => scan.CanBeSaved == false);
                            }
                            if (hasErrors)
                            {
                                this.DialogManager.Show(new DialogMessage
                                {
                                    ButtonAcceptText = "OK",
                                    Message = "Tag IDs with errors must be resolved before you can save",
                                    Title = "Save",
                                });
                                ActionLockCoordinator.UnlockActionWithDelay(this.BuildActionUri(this.SaveCommand.Name));
                                return;
                            }

                            if (this.mScanViewModels.Any())
                            {
                                // Captured before _CheckForDuplicates, because that call always
                                // resets the state to DoNotExist or Exist and would erase
                                // DuplicatesResolved.
                                bool dupesOverriden = this.mDuplicatesExistState == CylinderStagingDuplicatesExistType.DuplicatesResolved;
                                this._CheckForDuplicates();
                                if (this.mDuplicatesExistState == CylinderStagingDuplicatesExistType.DuplicatesExist)
                                {
                                    this.DialogManager.Show(new DialogMessage
                                    {
                                        ButtonAcceptText = "OK",
                                        Message = "Duplicate Tag IDs exist and must be resolved before you can save",
                                        Title = "Duplicates Exist",
                                    });
                                    ActionLockCoordinator.UnlockActionWithDelay(this.BuildActionUri(this.SaveCommand.Name));
                                    return;
                                }
                                // The user already confirmed the save in duplicatesResolvedAction,
                                // so the second prompt is skipped.
                                if (dupesOverriden)
                                {
                                    this.mSaveAction();
                                    return;
                                }
                                this.DialogManager.Show(new DialogQuestion
                                {
                                    ButtonDeclineText = "NO",
                                    ButtonAcceptText = "SAVE",
                                    Message = "Save all staged cylinders?",
                                    Title = "Save",
                                    AcceptAction = () => this.mSaveAction(),
                                    DeclineAction = () => ActionLockCoordinator.UnlockActionWithDelay(this.BuildActionUri(this.SaveCommand.Name)),
                                });
                            }
                            else
                            {
                                // An empty list can reach this branch only because mExistingTags
                                // makes _CanSaveExecute true, and it saves without a prompt.
                                this.mSaveAction();
                            }
                        }
                    }, _CanSaveExecute, "DefaultTimsRelayCommandName"));
            }
        }

        /// <summary>
        /// Reads only mShowAllScans, so any state other than show-all is labelled as error scans.
        /// </summary>
        public string ScanFilterText
        {
            get
            {
                return (!this.mShowAllScans ? "Filter: Only Error Scans" : "Filter: All Scans");
            }
        }

        /// <summary>
        /// Builds a new list under the lock on every read. It keeps rows of the current mode that
        /// pass the filter flags and orders them newest first; rows with Index 0, 1, 2 come out as
        /// 2, 1, 0.
        /// </summary>
        public IList<StagedCylinderScanViewModel> ScanViewModels
        {
            get
            {
                lock (mScannedLinesLock)
                {
                    return (from scan in this.mScanViewModels
                            where scan.ShipOrReturn == this.mPageMode
                                && (this.ShowAllScans
                                    || (this.ShowErrorScans
                                        && !scan.CanBeSaved))
                            orderby scan.Index descending
                            select scan).ToList();
                }
            }
        }

        /// <summary>
        /// Placeholder and mode text below are looked up in CoreConstants dictionaries keyed by the
        /// search mode.
        /// </summary>
        public string SearchBarPlaceholderText
        {
            get
            {
                return CoreConstants.CylinderSearchBarPlaceholderTexts[this.SearchMode];
            }
        }

        /// <summary>
        /// Processing order: take the scanned barcode, handle the auth-token test word, try an
        /// exchange quantity, then the 888888 code, then the length check, and only then look the
        /// barcode up.
        /// </summary>
        public override TimsRelayCommand<object> SearchCommand
        {
            get
            {
                return this.mSearchCommand ?? (this.mSearchCommand =
                    new TimsRelayCommand<object>(barcode =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(this.mSearchCommand.Name), false))
                        {
                            if (barcode != null)
                            {
                                this.FilterText = ((Barcode)barcode).PrimaryBarcode;
                            }

                            // A filter text matching FORCEAUTHFAILURE clears the stored
                            // authorization token, and processing continues with that text as an
                            // ordinary scan.
                            if (this.FilterText.Matches("FORCEAUTHFAILURE"))
                            {
                                this.LocalSettings.AuthorizationToken = string.Empty;
                            }

                            int? exchangeQty = this.FilterText.ToCylinderExchangeQuantity();
                            // A quantity counts only while the exchange icon is visible, which
                            // means Return mode, and the search mode is MFG serial. In any other
                            // case the text goes on as a barcode.
                            if (exchangeQty != null && this.ShowRightNavBarIcon && this.SearchMode == CylinderSearchModeType.MfgSerialNumber)
                            {
                                this.mExchangeQuantity = exchangeQty.Value.ToString();
                                this.HandleExchangeQuantity();
                                return;
                            }

                            // we now have the ability to scan in a qty value, check if the number scanned matches our predefined qty value for exchanges. If it does
                            // treat the scan as we would if it were the normal system check barcode except create a qty unmatched scan
                            if (this.FilterText.Matches("888888"))
                            {
                                // The row is stored with state TagIDNotAllowed and no lookup runs,
                                // so the 888888 code never reaches the search service.
                                var unmatchedScan = new StagedCylinderUnmatchedScan(this.FilterText)
                                {
                                    Type = (int)StagedCylinderScanStateType.TagIDNotAllowed,
                                    Index = this.mScanCounter++,
                                    ShipOrReturn = this.mPageMode,
                                    IsScanMfgSerialNumber = this.SearchMode == CylinderSearchModeType.MfgSerialNumber,
                                };
                                this.AddUpdateScanViewModel(unmatchedScan);
                                return;
                            }

                            // Tag IDs are checked against the configured TagFormat and serial
                            // numbers against their own length rule. A null result means the
                            // length is acceptable.
                            ValidationViolation validation = (this.SearchMode == CylinderSearchModeType.TagId
                                                              ? CylinderStagingValidator.IsTagIdValidLength(this.FilterText, this.mCylinderStagingValidatorConfiguration.TagFormat)
                                                              : CylinderStagingValidator.IsMfgSerialNumberValidLength(this.FilterText));

                            if (validation == null)
                            {
                                string tagId = this.FilterText;

                                // Scanner's enter key will fire EVERY TIME.  So, I must clear the text
                                //  which will fire a propertychanged event which will cause the function to fire again
                                // I realize that I could not raisePropertyChanged, but this is consiered better form
                                if (this.LocalSettings.UseBluetoothScanner)
                                {
                                    this.FilterText = string.Empty;
                                    this.SendMessageOnUiThread(new FocusMessage { FieldName = "SearchBar" });
                                }
                                // The barcode is passed from the local copy, because the Bluetooth
                                // branch may already have cleared FilterText.
                                this._PerformLookup(tagId);
                            }
                            else
                            {
                                // A wrong-length scan is still staged, as a TagIDInvalidLength row
                                // carrying the validator's message, and it takes a counter value
                                // like any other scan.
                                var unmatchedScan = new StagedCylinderUnmatchedScan(this.FilterText)
                                {
                                    Type = (int)StagedCylinderScanStateType.TagIDInvalidLength,
                                    Index = this.mScanCounter++,
                                    ShipOrReturn = this.mPageMode,
                                    IsScanMfgSerialNumber = this.SearchMode == CylinderSearchModeType.MfgSerialNumber,
                                    MatchType = validation.ViolationMessage
                                };
                                this.AddUpdateScanViewModel(unmatchedScan);
                            }
                        }
                    }, barcode => { return true; }, "DefaultTimsRelayCommandName"));
            }
        }

        /// <summary>
        /// Raises the placeholder and mode text as well, since both are looked up from this value.
        /// </summary>
        public CylinderSearchModeType SearchMode
        {
            get
            {
                return this.mSearchMode;
            }
            set
            {
                Set(() => this.SearchMode, ref this.mSearchMode, value);
                this.RaisePropertyChanged(() => this.SearchBarPlaceholderText);
                this.RaisePropertyChanged(() => this.SearchModeText);
            }
        }

        public string SearchModeText
        {
            get
            {
                return "Mode: " + CoreConstants.CylinderSearchModeText[this.SearchMode];
            }
        }

        /// <summary>
        /// Raises no property change. Any non-null value immediately opens the action sheet, so
        /// code that only wants to clear the selection assigns null, as _ResetSelectedViewModel
        /// does.
        /// </summary>
        public StagedCylinderScanViewModel SelectedViewModel
        {
            get
            {
                return this.mSelectedViewModel;
            }
            set
            {
                this.mSelectedViewModel = value;
                if (value != null)
                {
                    this._ItemSelectedAction();
                }
            }
        }

        /// <summary>
        /// Counterpart of ReturnCount for ship rows: saveable and not awaiting acknowledgement.
        /// </summary>
        public string ShipCount
        {
            get
            {
                return this.mScanViewModels.Count(vm => vm.ShipOrReturn == ShipOrReturn.Ship
                    && vm.CanBeSaved && !vm.RequiresAcknowledgement).ToString();
            }
        }

        /// <summary>
        /// As with ReturnErrorsExist, rows still in progress are not counted as ship errors.
        /// </summary>
        public bool ShipErrorsExist
        {
            get
            {
                return this.mScanViewModels.Any(scan => scan.ShipOrReturn == ShipOrReturn.Ship && !scan.CanBeSaved
                    && scan.StateType != StagedCylinderScanStateType.InProgress);
            }
        }

        /// <summary>
        /// Raises ScanFilterText alongside its own change but does not rebuild the list;
        /// BuildFilteredList or _RaiseStandardProperties does that.
        /// </summary>
        public bool ShowAllScans
        {
            get
            {
                return this.mShowAllScans;
            }
            set
            {
                if (value != this.mShowAllScans)
                {
                    Set(ref this.mShowAllScans, value);
                    this.RaisePropertyChanged(() => this.ScanFilterText);
                }
            }
        }

        public bool ShowErrorScans
        {
            get
            {
                return this.mShowErrorScans;
            }
            set
            {
                if (value != this.mShowErrorScans)
                {
                    Set(ref this.mShowErrorScans, value);
                    this.RaisePropertyChanged(() => this.ScanFilterText);
                }
            }
        }

        /// <summary>
        /// The parameter is cast to ShipOrReturn. Choosing the tab already shown does nothing;
        /// otherwise the mode changes and the list is re-queried for the new mode.
        /// </summary>
        public RelayCommand<object> TabCommand
        {
            get
            {
                return this.mTabCommand ?? (this.mTabCommand =
                    new RelayCommand<object>(newMode =>
                    {
                        var mode = (ShipOrReturn)newMode;
                        if (mode != this.PageMode)
                        {
                            this.PageMode = mode;
                            this.RaisePropertyChanged(() => this.ScanViewModels);
                        }
                    }));
            }
        }

        /// <summary>
        /// 0 maps to TagId and any other index to MfgSerialNumber, and setting SearchMode also
        /// updates the placeholder and mode text.
        /// </summary>
        public int ToggleGridSelectedIndex
        {
            get
            {
                return this.mToggleGridSelectedIndex;
            }
            set
            {
                Set(ref this.mToggleGridSelectedIndex, value);
                this.SearchMode = (value == 0
                                   ? CylinderSearchModeType.TagId
                                   : CylinderSearchModeType.MfgSerialNumber);
            }
        }

        /// <summary>
        /// Set by the view. It is called with a popup type and true to show it, and with null and
        /// false to hide. No null check is made before it is called.
        /// </summary>
        public Action<PopupType?, bool> TogglePopup { get; set; }

        private string _BuildItemNotFoundMessage(string supPart, string location)
        {
            return $"Item {supPart} not found at location {location}";
        }

        private string _BuildItemNotTrackedMessage(string supPart, string location)
        {
            return $"Item {supPart} not tracked at location {location}";
        }

        /// <summary>
        /// The setter validates against the saved row's decimal places, or 0 when no row is saved.
        /// A value the engine rejects is dropped and Volume is re-raised so the field reverts.
        /// </summary>
        public string Volume
        {
            get
            {
                return this.mVolume;
            }
            set
            {
                if (Core.Validation.Cylinder.CylinderValidationEngine.ValidateVolumeLength(value, this.mSavedViewModel == null ? 0 : this.mSavedViewModel.Cylinder.DecimalsInVolume) == null)
                {
                    Set(ref this.mVolume, value);
                }
                else
                {
                    this.RaisePropertyChanged(() => this.Volume);
                }
            }
        }

        protected override string ConfirmBackMessage => "Cancel all staged cylinders?";

        /// <summary>
        /// Back navigation asks for confirmation only when saving would be enabled, meaning there
        /// are existing tags or at least one matched row.
        /// </summary>
        protected override bool ConfirmOnBack => _CanSaveExecute();

        protected ISound Sound => this.mSound.Value;

        /// <summary>
        /// Queues the ScanViewModels change on the main thread, and the getter then re-filters the
        /// shared list.
        /// </summary>
        public void BuildFilteredList()
        {
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                this.RaisePropertyChanged(() => this.ScanViewModels);
            });
        }

        /// <summary>
        /// Clears the stored quantity through the field, bypassing the setter's rules, and marks
        /// the popup as the exchange quantity popup before showing it. The returned task is already
        /// completed.
        /// </summary>
        public override Task ExecuteRightNavBarIcon()
        {
            this.mExchangeQuantity = null;
            this.RaisePropertyChanged(() => this.ExchangeQuantity);
            this.mIsExchangeQtyPopup = true;
            this.TogglePopup(PopupType.ExchangeQtyPopup, true);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Empty by default. The Login action on an AuthorizationFailure row calls it, so derived
        /// classes override it to navigate.
        /// </summary>
        public virtual void NavigateToLoginPage()
        {
        }

        /// <summary>
        /// Clears any row left selected, for example after returning from the cylinder list page.
        /// Assigning null does not open the action sheet.
        /// </summary>
        public override void OnPageAppearing()
        {
            base.OnPageAppearing();
            if (this.SelectedViewModel != null)
            {
                this.SelectedViewModel.IsSelected = false;
            }
            this.SelectedViewModel = null;
        }

        /// <summary>
        /// Applies a cylinder picked for the row in mSavedViewModel and does nothing when no row is
        /// saved. A barcode already staged on another row becomes an already-staged state;
        /// otherwise the pick is validated like a looked-up cylinder.
        /// </summary>
        protected void _LoadCylinder(Cylinder cylinder)
        {
            if (this.mSavedViewModel != null)
            {
                // Passing the saved row's Id excludes the row being replaced, so it is not
                // reported as its own duplicate.
                StagedCylinderScanViewModel scanViewModel = this._TryGetDuplicateTagId(cylinder.Barcode, this.mSavedViewModel.Id);

                if (scanViewModel != null)
                {
                    // Already staged in the page's own mode gives the ...Error state for that
                    // mode. Already staged in the other mode gives AlreadyStagedAsShip on the
                    // return page and AlreadyStagedAsReturn on the ship page. The scan keeps the
                    // saved row's Index, so its place in the list stays the same.
                    this.mSavedViewModel.Scan = new StagedCylinderMatchedScan(cylinder.Barcode, cylinder)
                    {
                        Type = (scanViewModel.ShipOrReturn == this.mPageMode ? (this.mPageMode == ShipOrReturn.Return ? (int)StagedCylinderScanStateType.AlreadyStagedAsReturnError : (int)StagedCylinderScanStateType.AlreadyStagedAsShipError)
                            : (this.mPageMode == ShipOrReturn.Return ? (int)StagedCylinderScanStateType.AlreadyStagedAsShip : (int)StagedCylinderScanStateType.AlreadyStagedAsReturn)),
                        Index = this.mSavedViewModel.Index,
                        ShipOrReturn = this.mPageMode,
                        IsScanMfgSerialNumber = true,
                    };
                    this.AddUpdateScanViewModel(this.mSavedViewModel.Scan);
                    return;
                }
                cylinder.TaggedType = TaggedType.TaggedInCylmas;
                // A one-element successful result lets HandleTagIdResults run the same validation
                // and location checks as a service lookup.
                var result = new Result<List<Cylinder>>
                {
                    Success = true,
                    Value = new List<Cylinder>
                {
                    cylinder
                },
                };

                var scan = new StagedCylinderUnmatchedScan(this.mSavedViewModel.Scan, cylinder)
                {
                    Type = (int)StagedCylinderScanStateType.InProgress,
                    Barcode = cylinder.Barcode,
                    Index = this.mSavedViewModel.Index
                };
                this.HandleTagIdResults(result, scan);
            }
        }

        protected void AddUpdateScanViewModel(IStagedCylinderScan inventoryScan)
        {
            lock (mScannedLinesLock)
            {
                var shipViewModel = this.mScanViewModels.FirstOrDefault(viewModel => viewModel.Id == inventoryScan.Id);
                if (shipViewModel != null)
                {
                    shipViewModel.Update(inventoryScan);
                }
                else
                {
                    shipViewModel = new StagedCylinderScanViewModel(inventoryScan)
                    {
                        ListItemTappedCommand = this.ListItemTappedCommand,
                    };
                    this.mScanViewModels.Add(shipViewModel);
                }
            }
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                StagedCylinderScanStateType stateEnum = (StagedCylinderScanStateType)inventoryScan.Type;
                if (stateEnum != StagedCylinderScanStateType.InProgress)
                {
                    if (!stateEnum.CanSave())
                    {
                        this.Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3", null);
                    }
                }
                this._RaiseStandardProperties();
                this.SaveCommand.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// Turns one lookup result into the row's state. An empty or failed result yields a
        /// not-found, connectivity, authorization or service error state. Otherwise the cylinder
        /// whose barcode matches the scan is validated and handed to TryAddMatchedScan, or the row
        /// is stored as an error.
        /// </summary>
        protected void HandleTagIdResults(Result<List<Cylinder>> searchResult, IStagedCylinderScan inventoryScan)
        {
            if (!searchResult.Success || searchResult.Value == null || searchResult.Value.Count == 0)
            {
                // Unknown is the default for failures. A successful but empty result overwrites it
                // with TaggedNotInCylmas just below.
                inventoryScan.Cylinder.TaggedType = TaggedType.Unknown;
                if (searchResult.Success)
                {
                    inventoryScan.Cylinder.TaggedType = TaggedType.TaggedNotInCylmas;
                    // Even when a match is required, a NoConnectivity code keeps the softer
                    // NotFound state. A successful result with that code is the only case this
                    // check can catch.
                    if (this.RequireCylmasMatch(inventoryScan.ShipOrReturn) && searchResult.ErrorCode != ErrorCode.NoConnectivity)
                    {
                        inventoryScan.Type = (int)StagedCylinderScanStateType.TagIDNotFoundRequired;
                    }
                    else
                    {
                        inventoryScan.Type = (int)StagedCylinderScanStateType.NotFound;
                    }
                }
                else
                {
                    // An authorization failure gets the state that offers login and search-again
                    // actions.
                    if (searchResult.ErrorCode == ErrorCode.NoConnectivity) inventoryScan.Type = (int)StagedCylinderScanStateType.TagIDNotFoundNoConnectivity;
                    else if (searchResult.ErrorCode == ErrorCode.AuthorizationFailure) inventoryScan.Type = (int)StagedCylinderScanStateType.AuthorizationFailure;
                    else
                    {
                        inventoryScan.Type = (int)StagedCylinderScanStateType.WebServiceError;
                        inventoryScan.MatchType = searchResult.Message;
                    }
                }
                this.AddUpdateScanViewModel(inventoryScan);
                return;
            }
            else
            {
                // Only a cylinder whose Barcode matches the scan's Barcode is used.
                // _HandleMfgSerialResults sets the scan's Barcode to the found cylinder's barcode
                // before calling here, so serial-number lookups also match.
                Cylinder matchingCylinder = searchResult.Value.Find(cylinder => cylinder.Barcode.Matches(inventoryScan.Barcode));
                // This may not be the matching cylinder receive back multiple by mfg
                if (matchingCylinder != null)
                {
                    if (!matchingCylinder.TaggedType.HasValue) matchingCylinder.TaggedType = TaggedType.TaggedInCylmas;
                    // Validation works on a copy, so the lot-tracking adjustment below cannot
                    // change the matchingCylinder later passed to TryAddMatchedScan.
                    Cylinder savedMatchingCylinder = ModelCopier.Copy(matchingCylinder);

                    // In warehouse transfer we ignore the expanded lot setting
                    // because we want to make sure you're fully out of the customer's system
                    // (even cylinders that aren't being transfered to that customer)
                    if (this.mCylinderStagingValidatorConfiguration.IsWarehouseTransfer)
                    {
                        // For a warehouse transfer the copy stays lot tracked only if expanded lot
                        // tracking is also activated; true and false gives false.
                        savedMatchingCylinder.IsLotTracked = savedMatchingCylinder.IsLotTracked && this.mCylinderStagingValidatorConfiguration.IsExpandedLotTrackingActivated;
                    }

                    // The second argument is true for ship rows and false for returns, so the same
                    // cylinder can yield different violations in each mode.
                    ValidationViolation validationViolation = CylinderStagingValidator.ValidateCylinderScan(
                        this.mCylinderStagingValidatorConfiguration,
                        inventoryScan.ShipOrReturn == ShipOrReturn.Ship, savedMatchingCylinder);

                    this._TranslateValidationViolationToScanType(validationViolation, inventoryScan);

                    // A customer-owned ship that is not allowed is stored as an error at once and
                    // skips the location and item checks.
                    if (inventoryScan.Type == (int)StagedCylinderScanStateType.CylinderCustomerOwnedShipNotAllowed)
                    {
                        this.AddUpdateScanViewModel(inventoryScan);
                    }
                    else
                    {
                        this.TryAddMatchedScan(inventoryScan, matchingCylinder);
                    }
                }
                else
                {
                    if (this.RequireCylmasMatch(inventoryScan.ShipOrReturn))
                    {
                        inventoryScan.Type = (int)StagedCylinderScanStateType.TagIDNotFoundRequired;
                    }
                    else
                    {
                        inventoryScan.Type = (int)StagedCylinderScanStateType.NotFound;
                    }
                    // A TaggedType already set by an earlier step is kept; otherwise the cylinder
                    // is marked as not in Cylmas.
                    if (!inventoryScan.Cylinder.TaggedType.HasValue) inventoryScan.Cylinder.TaggedType = TaggedType.TaggedNotInCylmas;
                    this.AddUpdateScanViewModel(inventoryScan);
                }
            }
        }

        /// <summary>
        /// One hit is checked against staged tag IDs, and then either becomes an already-staged row
        /// or goes through HandleTagIdResults. Several hits make a MultipleResults row. No hits or
        /// a failure maps to the MFG serial not-found, connectivity, authorization or service error
        /// states.
        /// </summary>
        private void _HandleMfgSerialResults(Result<List<Cylinder>> mfgSerialResults, IStagedCylinderScan inventoryScan)
        {
            if (mfgSerialResults.Success && mfgSerialResults.Value?.Any() == true)
            {
                if (mfgSerialResults.Value.Count == 1)
                {
                    Cylinder cylinder = mfgSerialResults.Value.First();
                    StagedCylinderScanViewModel duplicate = this._TryGetDuplicateTagId(cylinder.Barcode);
                    if (duplicate != null)
                    {
                        inventoryScan.Barcode = cylinder.Barcode;
                        // Same state matrix as _LoadCylinder: the page's own mode gives the
                        // ...Error state, the other mode gives AlreadyStagedAsShip on the return
                        // page or AlreadyStagedAsReturn on the ship page.
                        inventoryScan.Type = duplicate.ShipOrReturn == this.mPageMode
                            ? this.mPageMode == ShipOrReturn.Return ? (int)StagedCylinderScanStateType.AlreadyStagedAsReturnError : (int)StagedCylinderScanStateType.AlreadyStagedAsShipError
                            : this.mPageMode == ShipOrReturn.Return ? (int)StagedCylinderScanStateType.AlreadyStagedAsShip : (int)StagedCylinderScanStateType.AlreadyStagedAsReturn;

                        var scan = new StagedCylinderMatchedScan(inventoryScan, cylinder)
                        {
                            Index = inventoryScan.Index,
                            MatchType = inventoryScan.MatchType,
                            OrderTieLineId = inventoryScan.OrderTieLineId,
                            TagIdAddedOutsideOfApp = inventoryScan.TagIdAddedOutsideOfApp,
                        };

                        this.AddUpdateScanViewModel(scan);
                    }
                    else
                    {
                        // set some reasonable guesses for fields that won't be scanned, otherwise produce an error when saving the
                        // resulting cylinder because we don't have enough info to write a tag
                        if (!cylinder.TaggedType.HasValue) cylinder.TaggedType = TaggedType.TaggedInCylmas;
                        // The scan's Barcode is replaced with the cylinder's barcode so the Find
                        // in HandleTagIdResults matches this cylinder.
                        inventoryScan.Barcode = cylinder.Barcode;
                        var result = new Result<List<Cylinder>>
                        {
                            Success = true,
                            Value = new List<Cylinder> { cylinder }
                        };
                        this.HandleTagIdResults(result, inventoryScan);
                    }
                }
                else
                {
                    // The candidate list is kept on the scan for the ChooseCylinder action, which
                    // passes it to the cylinder list page.
                    inventoryScan.Cylinders = mfgSerialResults.Value;
                    inventoryScan.Type = (int)StagedCylinderScanStateType.MultipleResults;
                    this.AddUpdateScanViewModel(inventoryScan);
                }
            }
            else
            {
                inventoryScan.Cylinder.TaggedType = TaggedType.Unknown;
                if (mfgSerialResults.Success)
                {
                    inventoryScan.Cylinder.TaggedType = TaggedType.TaglessNotInCylmas;
                    // A successful empty serial search becomes MfgSerialNotFoundRequired only when
                    // the mode requires a match and the code is not NoConnectivity; otherwise it
                    // becomes MfgSerialNotFound.
                    inventoryScan.Type = this.RequireCylmasMatch(inventoryScan.ShipOrReturn) && mfgSerialResults.ErrorCode != ErrorCode.NoConnectivity ? (int)StagedCylinderScanStateType.MfgSerialNotFoundRequired : (int)StagedCylinderScanStateType.MfgSerialNotFound;
                }
                else
                {
                    if (mfgSerialResults.ErrorCode == ErrorCode.NoConnectivity) inventoryScan.Type = (int)StagedCylinderScanStateType.MfgSerialNotFoundNoConnectivity;
                    else if (mfgSerialResults.ErrorCode == ErrorCode.AuthorizationFailure) inventoryScan.Type = (int)StagedCylinderScanStateType.AuthorizationFailure;
                    else
                    {
                        inventoryScan.Type = (int)StagedCylinderScanStateType.WebServiceError;
                        inventoryScan.MatchType = mfgSerialResults.Message;
                    }
                }
                this.AddUpdateScanViewModel(inventoryScan);
            }
        }

        /// <summary>
        /// Needs a non-null SelectedViewModel and always starts with Remove. A row awaiting
        /// acknowledgement gets nothing more. For example, a ship row in CylinderMayBeReturn with
        /// an editable volume, outside order-line scanning, gets Remove, Override item, Edit Volume
        /// / Lot #, Move to returns and Keep as ship.
        /// </summary>
        private Dictionary<CylinderStagingResolutionType, string> _BuildActionSheetItems()
        {
            var actionSheetItems = new Dictionary<CylinderStagingResolutionType, string>
            {
                {
                    CylinderStagingResolutionType.RemoveCylinder,
                    this.SelectedViewModel.Scan.TagIdAddedOutsideOfApp ? "Remove (not deleted from TIMS order)" : "Remove"
                },
            };

            if (!this.SelectedViewModel.RequiresAcknowledgement)
            {
                if (this.mPageMode == ShipOrReturn.Ship)
                {
                    // On the ship page a MultipleResults row needs a cylinder choice, and rows
                    // whose state allows only Continue get that one option.
                    if (this.SelectedViewModel.StateType == StagedCylinderScanStateType.MultipleResults)
                    {
                        actionSheetItems.Add(CylinderStagingResolutionType.ChooseCylinder, "Choose cylinder");
                    }
                    else if (this.SelectedViewModel.StateType.OnlyContinue())
                    {
                        actionSheetItems.Add(CylinderStagingResolutionType.Continue, "Continue");
                    }
                    else
                    {
                        // Outside order-line scanning every other ship error offers an override,
                        // worded as Associate for not-found states. During order-line scanning
                        // only not-found states get Associate item.
                        if (!this.IsOrderLineScanning)
                        {
                            actionSheetItems.Add(CylinderStagingResolutionType.OverrideItem, this.IsNotFound(this.SelectedViewModel.StateType) ? "Associate item" : "Override item");
                        }
                        else if (this.IsNotFound(this.SelectedViewModel.StateType))
                        {
                            actionSheetItems.Add(CylinderStagingResolutionType.OverrideItem, "Associate item");
                        }
                        if (this.CanEditVolume || this.CanEditLotNumber)
                        {
                            actionSheetItems.Add(CylinderStagingResolutionType.EditVolumeLot, "Edit Volume / Lot #");
                        }
                        if (this.SelectedViewModel.StateType == StagedCylinderScanStateType.CylinderMayBeReturn)
                        {
                            actionSheetItems.Add(CylinderStagingResolutionType.SwapShipReturn, "Move to returns");
                            actionSheetItems.Add(CylinderStagingResolutionType.KeepAsShip, "Keep as ship");
                        }
                    }
                }
                else if (this.SelectedViewModel.StateType.OnlyContinue())
                {
                    actionSheetItems.Add(CylinderStagingResolutionType.Continue, "Continue");
                }
                else if (this.SelectedViewModel.StateType == StagedCylinderScanStateType.MultipleResults)
                {
                    actionSheetItems.Add(CylinderStagingResolutionType.ChooseCylinder, "Choose cylinder");
                }
                else if (this.IsNotFound(this.SelectedViewModel.StateType))
                {
                    actionSheetItems.Add(CylinderStagingResolutionType.OverrideItem, "Associate item");
                }
                else if (this.SelectedViewModel.CanBeSaved)
                {
                    // Saveable return rows can be overridden only when the configuration enables
                    // return overrides and no order line is being scanned.
                    if (this.mCylinderStagingValidatorConfiguration.MobileEnableItemOverrideReturns && !this.IsOrderLineScanning)
                    {
                        actionSheetItems.Add(CylinderStagingResolutionType.OverrideItem, "Override item");
                    }
                    // Red tag and the three full-return options depend on the configured default
                    // truck frozen and full states being non-blank.
                    if (!string.IsNullOrEmpty(this.mCylinderStagingValidatorConfiguration.DefaultTruckFrozenState.NullTrim()))
                    {
                        actionSheetItems.Add(CylinderStagingResolutionType.RedTagCylinder, "Red tag");
                    }
                    if (!string.IsNullOrEmpty(this.mCylinderStagingValidatorConfiguration.DefaultTruckFullState.NullTrim()))
                    {
                        actionSheetItems.Add(CylinderStagingResolutionType.FullCylinderBorrowed, "Full (borrowed)");
                        actionSheetItems.Add(CylinderStagingResolutionType.FullCylinderCreditRequest, "Full (credit request)");
                        actionSheetItems.Add(CylinderStagingResolutionType.FullCylinderOther, "Full (other)");
                    }
                    if (this.SelectedViewModel.StateType == StagedCylinderScanStateType.CylinderFullMayBeShip)
                    {
                        actionSheetItems.Add(CylinderStagingResolutionType.SwapShipReturn, "Move to ships");
                    }
                    if (this.SelectedViewModel.StateType == StagedCylinderScanStateType.CylinderFullMayBeShip
                        || this.SelectedViewModel.StateType == StagedCylinderScanStateType.CylinderMayBeReturnAnotherCustomer)
                    {
                        actionSheetItems.Add(CylinderStagingResolutionType.KeepAsReturn, "Keep as return");
                    }
                }

                // A tag ID added outside the app cuts the menu down to the outside-app Remove,
                // plus Edit Volume / Lot # if it was offered above.
                if (this.SelectedViewModel.Scan.TagIdAddedOutsideOfApp)
                {
                    bool canEdit = actionSheetItems.ContainsKey(CylinderStagingResolutionType.EditVolumeLot);
                    actionSheetItems = new Dictionary<CylinderStagingResolutionType, string>
                    {
                        {
                            CylinderStagingResolutionType.RemoveCylinder,
                            "Remove (not deleted from TIMS order)"
                        },
                    };
                    if (canEdit)
                    {
                        actionSheetItems.Add(CylinderStagingResolutionType.EditVolumeLot, "Edit Volume / Lot #");
                    }
                }
            }
            return actionSheetItems;
        }

        /// <summary>
        /// Builds the menu, adds duplicate and authorization options, shows it under the
        /// ItemSelectedAction lock and applies the chosen resolution. The lock is released and the
        /// row unflagged right after the Show call, whatever the user later picks.
        /// </summary>
        private void _ItemSelectedAction()
        {
            // States that allow only removal skip _BuildActionSheetItems and get a plain Remove.
            Dictionary<CylinderStagingResolutionType, string> actionSheetItems = (this.SelectedViewModel.StateType.OnlyRemove()
                ? new Dictionary<CylinderStagingResolutionType, string>
                {
                    {
                        CylinderStagingResolutionType.RemoveCylinder,
                        "Remove"
                    },
                }
                : this._BuildActionSheetItems());
            if (this.SelectedViewModel.StateType == StagedCylinderScanStateType.DuplicateTagIdOnSave)
            {
                actionSheetItems.Add(CylinderStagingResolutionType.KeepOnlyThisCylinder, "Keep this scan only");
            }
            else if (this.SelectedViewModel.StateType == StagedCylinderScanStateType.AuthorizationFailure)
            {
                actionSheetItems.Add(CylinderStagingResolutionType.Login, "Login to the app");
                actionSheetItems.Add(CylinderStagingResolutionType.SearchAgain, "Search again");
                actionSheetItems.Add(CylinderStagingResolutionType.SearchAllAgain, "Search all auth failures again");
            }

            // Shared by Keep as return and Keep as ship: accepts the row as Matched, clears its
            // message and puts its cylinder back in service.
            Action keepAction = () =>
            {
                this.SelectedViewModel.Scan.MatchType = string.Empty;
                this.SelectedViewModel.StateType = StagedCylinderScanStateType.Matched;
                this.SelectedViewModel.Cylinder.CylinderStatus = CylinderStatusType.InService;
                this._RaiseStandardProperties();
            };

            // Marks duplicates resolved and asks whether to save. Accepting runs SaveCommand,
            // which sees DuplicatesResolved and calls mSaveAction without asking again. Declining
            // resets the state to DoNotExist.
            Action duplicatesResolvedAction = () =>
            {
                this.mDuplicatesExistState = CylinderStagingDuplicatesExistType.DuplicatesResolved;
                this.DialogManager.Show(new DialogQuestion
                {
                    Message = "All duplicates have been resolved.  Continue with saving all staged cylinders?",
                    Title = "Save",
                    ButtonAcceptText = "SAVE",
                    ButtonDeclineText = "NO",
                    AcceptAction = () => this.SaveCommand.Execute(null),
                    DeclineAction = () => { this.mDuplicatesExistState = CylinderStagingDuplicatesExistType.DuplicatesDoNotExist; },
                });
            };

            if (actionSheetItems.Any() && ActionLockCoordinator.CanActionExecute(this.BuildActionUri("ItemSelectedAction")))
            {
                this.DialogManager.Show(new DialogActionSheet
                {
                    Title = $"Cylinder {this.SelectedViewModel.Barcode} Actions",
                    Prompts = actionSheetItems.Values.ToList(),
                    SelectedActionString = selectedAction =>
                    {
                        // The chosen prompt text is mapped back to its key by matching it against
                        // the dictionary values, so two options with the same text could not be
                        // told apart.
                        KeyValuePair<CylinderStagingResolutionType, string> selected = actionSheetItems.FirstOrDefault(item => item.Value.Matches(selectedAction.NullTrim()));
                        switch (selected.Key)
                        {
                            case CylinderStagingResolutionType.KeepOnlyThisCylinder:
                                List<StagedCylinderScanViewModel> dupes;
                                lock (mScannedLinesLock)
                                {
                                    // Other rows flagged as duplicates with the same cylinder
                                    // barcode are collected, leaving the tapped row in place.
                                    dupes = this.mScanViewModels.Where(scan => scan.Id != this.SelectedViewModel.Id && scan.StateType == StagedCylinderScanStateType.DuplicateTagIdOnSave && scan.Cylinder.Barcode.Matches(this.SelectedViewModel.Cylinder.Barcode)).ToList();
                                }
                                if (dupes.Count > 0)
                                {
                                    foreach (StagedCylinderScanViewModel dupe in dupes)
                                    {
                                        if (dupe.Scan.TagIdAddedOutsideOfApp) mDeletedExistingScanViewModels.Add(dupe);

                                        lock (mScannedLinesLock)
                                        {
                                            this.mScanViewModels.Remove(dupe);
                                        }
                                    }

                                    // Re-checking after the removals clears any remaining flags.
                                    // When nothing is left duplicated, the user is offered the
                                    // save straight away.
                                    this._CheckForDuplicates();
                                    if (this.mDuplicatesExistState == CylinderStagingDuplicatesExistType.DuplicatesDoNotExist)
                                    {
                                        duplicatesResolvedAction();
                                    }
                                }
                                this.SelectedViewModel.Scan.MatchType = string.Empty;
                                // The tapped row returns to the state it had before
                                // _CheckForDuplicates flagged it.
                                this.SelectedViewModel.StateType = this.SelectedViewModel.SavedStateType;
                                this._ResetSelectedViewModel();

                                break;

                            case CylinderStagingResolutionType.RemoveCylinder:
                                StagedCylinderScanViewModel viewModel;
                                lock (mScannedLinesLock)
                                {
                                    viewModel = this.mScanViewModels.FirstOrDefault(scan => scan.Id == this.SelectedViewModel.Id);
                                }
                                if (viewModel != null)
                                {
                                    if (viewModel.Scan.TagIdAddedOutsideOfApp) mDeletedExistingScanViewModels.Add(viewModel);

                                    lock (mScannedLinesLock)
                                    {
                                        this.mScanViewModels.Remove(viewModel);
                                    }

                                    // Duplicates are re-checked only when they were flagged,
                                    // because removing one copy may clear the last pair.
                                    if (this.mDuplicatesExistState == CylinderStagingDuplicatesExistType.DuplicatesExist)
                                    {
                                        this._CheckForDuplicates();
                                        if (this.mDuplicatesExistState == CylinderStagingDuplicatesExistType.DuplicatesDoNotExist)
                                        {
                                            duplicatesResolvedAction();
                                        }
                                    }
                                    this._RaiseStandardProperties();
                                }
                                this._ResetSelectedViewModel();
                                break;

                            case CylinderStagingResolutionType.OverrideItem:
                                // The row is kept in mSavedViewModel before the reset, so
                                // HandleOverrideItem still knows which row to change.
                                this.mSavedViewModel = SelectedViewModel;
                                this._ResetSelectedViewModel();
                                this.HandleOverrideItem();
                                break;

                            case CylinderStagingResolutionType.EditVolumeLot:
                                this.mSavedViewModel = this.SelectedViewModel;
                                // The lot is seeded only when the row has one; otherwise
                                // mLotNumber keeps whatever it held before.
                                if (!string.IsNullOrEmpty(this.SelectedViewModel.LotNumber.NullTrim()))
                                {
                                    this.mLotNumber = this.mSavedViewModel.LotNumber;
                                }
                                // A volume of "0" is replaced by the special factor; Volume "0"
                                // and SpecialFactor "1.5" put "1.5" in the popup.
                                this.mVolume = (!this.mSavedViewModel.Volume.Matches("0") ? this.mSavedViewModel.Volume : this.mSavedViewModel.SpecialFactor);
                                this.ThreadCoordinator.BeginInvokeOnMainThread(() =>
                                {
                                    this.RaisePropertyChanged(() => this.LotNumber);
                                    this.RaisePropertyChanged(() => this.DecimalsInVolume);
                                    this.RaisePropertyChanged(() => this.Volume);
                                    this.RaisePropertyChanged(() => this.CanEditLotNumber);
                                    this.RaisePropertyChanged(() => this.CanScanLotNumber);
                                    this.RaisePropertyChanged(() => this.CanEditVolume);
                                });
                                // The selection is cleared before the popup opens, so the CanEdit
                                // and DecimalsInVolume getters read mSavedViewModel from then on.
                                this._ResetSelectedViewModel();
                                this.TogglePopup(PopupType.CylinderVolumeLotPopup, true);
                                break;

                            case CylinderStagingResolutionType.RedTagCylinder:
                                this.SelectedViewModel.Scan.Cylinder.IsRedTagged = true;
                                this._ResetSelectedViewModel();
                                this._RaiseStandardProperties();
                                break;

                            case CylinderStagingResolutionType.FullCylinderBorrowed:
                                this.SelectedViewModel.Scan.Cylinder.ReturnFull = ReturnFullType.DriverBorrowed;
                                this._ResetSelectedViewModel();
                                this._RaiseStandardProperties();
                                break;

                            case CylinderStagingResolutionType.FullCylinderCreditRequest:
                                this.SelectedViewModel.Scan.Cylinder.ReturnFull = ReturnFullType.CustomerRequestsCredit;
                                this._ResetSelectedViewModel();

                                this._RaiseStandardProperties();
                                break;

                            case CylinderStagingResolutionType.FullCylinderOther:
                                this.SelectedViewModel.Scan.Cylinder.ReturnFull = ReturnFullType.Other;
                                this._ResetSelectedViewModel();

                                this._RaiseStandardProperties();
                                break;

                            case CylinderStagingResolutionType.Continue:
                                // Status states, and Empty when IncorrectStatusWarning is set, are
                                // revalidated after WorkflowState is cleared. Any other Continue
                                // simply accepts the row as Matched.
                                if (this.SelectedViewModel.StateType == StagedCylinderScanStateType.CylinderStatusFrozen ||
                                            this.SelectedViewModel.StateType == StagedCylinderScanStateType.CylinderStatusLost ||
                                            this.SelectedViewModel.StateType == StagedCylinderScanStateType.CylinderStatusRetired ||
                                            this.SelectedViewModel.StateType == StagedCylinderScanStateType.CylinderStatusOutOfScope ||
                                    (this.SelectedViewModel.StateType == StagedCylinderScanStateType.CylinderStatusEmpty
                                        && this.mCylinderStagingValidatorConfiguration.IncorrectStatusWarning))
                                {
                                    this.SelectedViewModel.Cylinder.WorkflowState = null;
                                    var result = new Result<List<Cylinder>>
                                    {
                                        Success = true,
                                        Value = new List<Cylinder> { this.SelectedViewModel.Cylinder },
                                    };

                                    var continueScan = new StagedCylinderUnmatchedScan(this.SelectedViewModel.Scan, this.SelectedViewModel.Cylinder)
                                    {
                                        Type = (int)StagedCylinderScanStateType.InProgress,
                                        Index = this.SelectedViewModel.Index,
                                    };
                                    // Revalidation reuses the row's Index. SelectedViewModel is
                                    // not reset on this path, only unflagged.
                                    this.HandleTagIdResults(result, continueScan);
                                    this.SelectedViewModel.IsSelected = false;
                                }
                                else
                                {
                                    this.SelectedViewModel.Scan.MatchType = string.Empty;
                                    this.SelectedViewModel.StateType = StagedCylinderScanStateType.Matched;
                                    this._ResetSelectedViewModel();
                                    this._RaiseStandardProperties();
                                }
                                break;

                            case CylinderStagingResolutionType.ChooseCylinder:
                                // The row is kept so the cylinder picked on the list page can be
                                // applied to it, as _LoadCylinder does.
                                this.mSavedViewModel = this.SelectedViewModel;
                                NavigateForward(DestinationMappings.CylinderListPage, this.SelectedViewModel.Cylinders);
                                break;

                            case CylinderStagingResolutionType.KeepAsReturn:
                            case CylinderStagingResolutionType.KeepAsShip:
                                keepAction();
                                this._ResetSelectedViewModel();
                                break;

                            case CylinderStagingResolutionType.SwapShipReturn:
                                this.SelectedViewModel.Scan.MatchType = string.Empty;
                                this.SelectedViewModel.StateType = StagedCylinderScanStateType.Matched;
                                // After the mode flips, the row is sent back through
                                // HandleTagIdResults, because ValidateCylinderScan gives different
                                // results for ship and return.
                                this.SelectedViewModel.ShipOrReturn = (this.SelectedViewModel.ShipOrReturn == ShipOrReturn.Ship ? ShipOrReturn.Return : ShipOrReturn.Ship);
                                this._RaiseStandardProperties();

                                Result<List<Cylinder>> result2 = new Result<List<Cylinder>>
                                {
                                    Success = true,
                                    Value = new List<Cylinder> { this.SelectedViewModel.Cylinder },
                                };

                                var convertedScan = new StagedCylinderUnmatchedScan(this.SelectedViewModel.Scan, this.SelectedViewModel.Cylinder)
                                {
                                    Type = (int)StagedCylinderScanStateType.InProgress,
                                };
                                this.HandleTagIdResults(result2, convertedScan);
                                this._ResetSelectedViewModel();
                                break;

                            case CylinderStagingResolutionType.Login:
                                this.NavigateToLoginPage();
                                break;

                            case CylinderStagingResolutionType.SearchAgain:
                            case CylinderStagingResolutionType.SearchAllAgain:
                                List<StagedCylinderScanViewModel> selectedViewModels;
                                if (selected.Key != CylinderStagingResolutionType.SearchAllAgain)
                                {
                                    // search for just the one thats been scanned
                                    selectedViewModels = new List<StagedCylinderScanViewModel>();
                                    selectedViewModels.Add(this.SelectedViewModel);
                                }
                                else
                                {
                                    // "All" means the authorization failures in ScanViewModels, so
                                    // only rows of the current tab that pass the active filter are
                                    // retried.
                                    selectedViewModels = this.ScanViewModels.Where(scan =>
                                        scan.StateType == StagedCylinderScanStateType.AuthorizationFailure).ToList();
                                }
                                this._ResetSelectedViewModel();

                                foreach (StagedCylinderScanViewModel authFailedViewModel in selectedViewModels)
                                {
                                    var retryScan = new StagedCylinderUnmatchedScan(authFailedViewModel.Scan, authFailedViewModel.Cylinder)
                                    {
                                        Type = (int)StagedCylinderScanStateType.InProgress,
                                        Index = authFailedViewModel.Index,
                                        IsScanMfgSerialNumber = authFailedViewModel.Scan.IsScanMfgSerialNumber,
                                        ShipOrReturn = authFailedViewModel.Scan.ShipOrReturn
                                    };

                                    // Each row is shown as InProgress with its Index, mode and
                                    // scan kind unchanged, and is then looked up again.
                                    this.AddUpdateScanViewModel(retryScan);
                                    this._HandleBarcode(retryScan);
                                }
                                break;
                        }
                    },
                    CancelledAction = () => { this.SelectedViewModel.IsSelected = false; },
                });
            }

            // Runs right after Show returns and also when no sheet was shown because the lock was
            // not granted.
            this.SelectedViewModel.IsSelected = false;
            ActionLockCoordinator.UnlockActionWithDelay(this.BuildActionUri("ItemSelectedAction"));
        }

        /// <summary>
        /// Checks in this order: a row awaiting acknowledgement in tag mode, a matched duplicate, a
        /// customer-owned line that rejects new tags, and finally a normal lookup. Unmatched
        /// duplicates fall through to the later checks.
        /// </summary>
        private void _PerformLookup(string barcode)
        {
            // is the scanvm in the list waiting to be acknowledged (a characteristic detail for IsExchangeQty handling
            StagedCylinderScanViewModel scanViewModel = this.mScanViewModels.FirstOrDefault(vm => vm.Barcode.Matches(barcode) && vm.RequiresAcknowledgement);

            if (this.SearchMode == CylinderSearchModeType.TagId && scanViewModel != null)
            {
                // Scanning a pending row in its own mode acknowledges it. The row is looked up
                // again with the same Index and marked as added outside the app.
                if (scanViewModel.ShipOrReturn == this.PageMode)
                {
                    scanViewModel.Cylinder.RequiresAcknowledgement = false;
                    var scan = new StagedCylinderUnmatchedScan(scanViewModel.Scan, scanViewModel.Cylinder)
                    {
                        Type = (int)StagedCylinderScanStateType.InProgress,
                        Barcode = scanViewModel.Cylinder.Barcode,
                        OrderTieLineId = scanViewModel.Scan.OrderTieLineId,
                        TagIdAddedOutsideOfApp = true,
                        Index = scanViewModel.Index
                    };
                    this._HandleBarcode(scan);
                    return;
                }

                // A pending row from the other mode stays as it is. A new row with a copied,
                // acknowledged cylinder is staged as already staged in that other mode.
                var cylClone = ModelCopier.Copy(scanViewModel.Cylinder);
                cylClone.RequiresAcknowledgement = false;

                var viewModelScan = new StagedCylinderMatchedScan(barcode, cylClone)
                {
                    Type = (this.mPageMode == ShipOrReturn.Ship ? (int)StagedCylinderScanStateType.AlreadyStagedAsReturn : (int)StagedCylinderScanStateType.AlreadyStagedAsShip),
                    Index = this.mScanCounter++,
                    ShipOrReturn = this.mPageMode,
                    IsScanMfgSerialNumber = this.SearchMode == CylinderSearchModeType.MfgSerialNumber,
                };
                this.AddUpdateScanViewModel(viewModelScan);
            }
            else
            {
                var duplicateViewModel = this._TryGetDuplicateScan(barcode);
                if (duplicateViewModel != null && duplicateViewModel.Scan.IsMatched)
                {
                    //if duplicate and diff ship/returns we need to create an exchanged cylinder, but if it is dupe of
                    // other kind the cylinders will be added and error will present at save time "duplicates exits"
                    if (duplicateViewModel.ShipOrReturn != this.mPageMode)
                    {
                        StagedCylinderMatchedScan scan = new StagedCylinderMatchedScan(barcode, duplicateViewModel.Cylinder)
                        {
                            Type = (this.mPageMode == ShipOrReturn.Ship ? (int)StagedCylinderScanStateType.AlreadyStagedAsReturn : (int)StagedCylinderScanStateType.AlreadyStagedAsShip),
                            Index = this.mScanCounter++,
                            ShipOrReturn = this.mPageMode,
                            IsScanMfgSerialNumber = this.SearchMode == CylinderSearchModeType.MfgSerialNumber
                        };
                        this.AddUpdateScanViewModel(scan);
                    }
                    else
                    {
                        // A duplicate in the same mode becomes an error row. On the ship page in
                        // tag mode the message reads "Tag ID already staged as a ship".
                        StagedCylinderUnmatchedScan scan = new StagedCylinderUnmatchedScan(barcode);
                        scan.Type = (this.mPageMode == ShipOrReturn.Ship ? (int)StagedCylinderScanStateType.AlreadyStagedAsShipError : (int)StagedCylinderScanStateType.AlreadyStagedAsReturnError);
                        scan.Index = this.mScanCounter++;
                        scan.ShipOrReturn = this.mPageMode;
                        scan.IsScanMfgSerialNumber = this.SearchMode == CylinderSearchModeType.MfgSerialNumber;
                        scan.MatchType = this.SearchMode == CylinderSearchModeType.TagId ?
                                                        $"Tag ID already staged as a {((scan.ShipOrReturn == ShipOrReturn.Ship) ? "ship" : "return")}"
                                                        :  $"MFG serial number already staged as a {((scan.ShipOrReturn == ShipOrReturn.Ship) ? "ship" : "return")}";
                        this.AddUpdateScanViewModel(scan);
                    }
                }
                else if (this.mExistingCustomerOwnedLineWithTagIds)
                {
                    var scan = new StagedCylinderUnmatchedScan(barcode)
                    {
                        Type = (int)StagedCylinderScanStateType.TagIdCannotBeAddedToExistingCustomerOwnedLine,
                        Index = this.mScanCounter++,
                        ShipOrReturn = this.mPageMode,
                        IsScanMfgSerialNumber = this.SearchMode == CylinderSearchModeType.MfgSerialNumber
                    };
                    this.AddUpdateScanViewModel(scan);
                }
                else
                {
                    var scan = new StagedCylinderUnmatchedScan(barcode)
                    {
                        Type = (int)StagedCylinderScanStateType.InProgress,
                        Index = this.mScanCounter++,
                        ShipOrReturn = this.mPageMode,
                        IsScanMfgSerialNumber = this.SearchMode == CylinderSearchModeType.MfgSerialNumber
                    };
                    this._HandleBarcode(scan);
                }
            }
        }

        /// <summary>
        /// Only these four states count as not found. The ...NotFoundRequired states are excluded
        /// and so never get Associate item.
        /// </summary>
        protected bool IsNotFound(StagedCylinderScanStateType stateType)
        {
            switch (stateType)
            {
                case StagedCylinderScanStateType.NotFound:
                case StagedCylinderScanStateType.MfgSerialNotFound:
                case StagedCylinderScanStateType.TagIDNotFoundNoConnectivity:
                case StagedCylinderScanStateType.MfgSerialNotFoundNoConnectivity:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// There are three paths. Order-line scanning, the gas location or a cached valid part
        /// stores the row as matched at once. A cached invalid part marks it not tracked. Any other
        /// part is checked by an inventory search on a worker task that is not awaited, and the
        /// result is cached for later scans.
        /// </summary>
        protected void TryAddMatchedScan(IStagedCylinderScan inventoryScan, Cylinder matchingCylinder)
        {
            if (this.IsOrderLineScanning || matchingCylinder.Location.Matches(this.mGasLocation) || this.mValidSupPart.Any(supPart => supPart.Matches(DataFormatter.FormatSupplierPart(matchingCylinder.Supplier, matchingCylinder.Part))))
            {
                // The part is added to the valid cache even when it is already there, which only
                // adds a repeat entry.
                this.mValidSupPart.Add(DataFormatter.FormatSupplierPart(matchingCylinder.Supplier, matchingCylinder.Part));
                StagedCylinderMatchedScan scan = new StagedCylinderMatchedScan(inventoryScan, matchingCylinder)
                {
                    Index = inventoryScan.Index,
                    MatchType = inventoryScan.MatchType,
                    OrderTieLineId = inventoryScan.OrderTieLineId,
                    TagIdAddedOutsideOfApp = inventoryScan.TagIdAddedOutsideOfApp
                };
                this.AddUpdateScanViewModel(scan);
            }
            else if (this.mInvalidSupPart.Any(supPart => supPart.Matches(DataFormatter.FormatSupplierPart(matchingCylinder.Supplier, matchingCylinder.Part))))
            {
                inventoryScan.Type = (int)StagedCylinderScanStateType.ItemNotTrackedAtLocation;
                inventoryScan.MatchType = this._BuildItemNotTrackedMessage(DataFormatter.FormatSupplierPart(matchingCylinder.Supplier, matchingCylinder.Part), DataFormatter.FormatLocation(this.mGasLocation));
                this.AddUpdateScanViewModel(inventoryScan);
            }
            else
            {
                Task.Run(async () =>
                {
                    StagedCylinderMatchedScan scan = null;

                    var part = DataFormatter.FormatSupplierPart(matchingCylinder.Supplier, matchingCylinder.Part);

                    Result<List<InventoryItemBase>> searchResult = await this.TimsExactInventorySearch(matchingCylinder);

                    if (searchResult.Success)
                    {
                        // Only the first returned item is used. An empty or missing list counts as
                        // the item not being found.
                        InventoryItemBase item = searchResult.Value.HasData() ? searchResult.Value[0] : null;

                        if (item == null)
                        {
                            this.mInvalidSupPart.Add(part);

                            inventoryScan.Type = (int)StagedCylinderScanStateType.ItemNotFoundAtLocation;
                            inventoryScan.MatchType = this._BuildItemNotFoundMessage(part, DataFormatter.FormatLocation(this.mGasLocation));
                        }
                        else if (item.IsTagIdRequired)
                        {
                            // A tag-ID-required item validates the part, and the backing object
                            // and part are recorded before the matched row is stored.
                            this.mValidatedItems.Add(item.BackingObject);
                            this.mValidSupPart.Add(part);

                            scan = new StagedCylinderMatchedScan(inventoryScan, matchingCylinder)
                            {
                                Index = inventoryScan.Index,
                                MatchType = inventoryScan.MatchType,
                                OrderTieLineId = inventoryScan.OrderTieLineId,
                                TagIdAddedOutsideOfApp = inventoryScan.TagIdAddedOutsideOfApp
                            };
                            this.AddUpdateScanViewModel(scan);
                        }
                        else
                        {
                            this.mInvalidSupPart.Add(part);

                            inventoryScan.Type = (int)StagedCylinderScanStateType.ItemNotTrackedAtLocation;
                            inventoryScan.MatchType = this._BuildItemNotTrackedMessage(part, this.mGasLocation);
                        }
                    }
                    else
                    {
                        inventoryScan.Type = (int)StagedCylinderScanStateType.WebServiceError;
                        inventoryScan.MatchType = this._BuildItemNotFoundMessage(part, DataFormatter.FormatLocation(this.mGasLocation));
                    }

                    // scan stays null on every error path, and the row is then stored with the
                    // error type and message set above.
                    if (scan == null)
                    {
                        this.AddUpdateScanViewModel(inventoryScan);
                    }

                    // Can-execute for save is refreshed after the background search, because the
                    // row may have changed from error to matched.
                    this.ThreadCoordinator.BeginInvokeOnMainThread(() =>
                    {
                        this.SaveCommand.RaiseCanExecuteChanged();
                    });
                });
            }
        }

        /// <summary>
        /// Saving is enabled when existing tags are present or at least one row is matched.
        /// Unsaveable rows are caught inside SaveCommand, not here.
        /// </summary>
        private bool _CanSaveExecute()
        {
            lock (mScannedLinesLock)
            {
                return mExistingTags || this.mScanViewModels.Any(scan => scan.IsMatched);
            }
        }

        /// <summary>
        /// Reached from CancelPopupCommand directly or after confirmation. It drops the saved row,
        /// hides any popup and releases the cancel command's lock.
        /// </summary>
        private void _CancelPopup()
        {
            this.mSavedViewModel = null;
            this.mIsExchangeQtyPopup = false;
            this.TogglePopup(null, false);
            ActionLockCoordinator.UnlockAction(BuildActionUri(this.mCancelPopupCommand.Name));
        }

        /// <summary>
        /// Flags pairs of rows with the same cylinder barcode in the same mode as
        /// DuplicateTagIdOnSave, keeping each row's previous state. Two matched ship rows for tag
        /// "A" are both flagged with SavedStateType Matched, while a ship and a return of "A" are
        /// an exchange and are left alone.
        /// </summary>
        private void _CheckForDuplicates()
        {
            this.mDuplicatesExistState = CylinderStagingDuplicatesExistType.DuplicatesDoNotExist;
            List<StagedCylinderScanViewModel> viewModels;
            lock (mScannedLinesLock)
            {
                // Only saveable or already flagged rows take part, so rows with other errors are
                // never flagged as duplicates.
                viewModels = this.mScanViewModels.Where(scan => scan.CanBeSaved || scan.StateType == StagedCylinderScanStateType.DuplicateTagIdOnSave)
                    .Where(scan => scan.Cylinder.Barcode.Matches("888888") == false).ToList(); // 888888 signifies, we only want non-cyl staging lines
            }
            if (viewModels.Any())
            {
                foreach (StagedCylinderScanViewModel viewModel in viewModels)
                {
                    StagedCylinderScanViewModel duplicateViewModel = viewModels.Find(vm => vm.Id != viewModel.Id
                        && vm.Cylinder.Barcode.Matches(viewModel.Barcode) && vm.ShipOrReturn == viewModel.ShipOrReturn);
                    if (duplicateViewModel != null)
                    {
                        this.mDuplicatesExistState = CylinderStagingDuplicatesExistType.DuplicatesExist;
                        // here we need to take action and create an exchange of the cylinder  however
                        // we need to just update the state and "treat" it as a duplicate that way it will add it
                        // there will then be duplicates present in the list and the client side template
                        // will recognize and then mark them both as duplicates.
                        // when saving, there's an extra check for dupes
                        if (duplicateViewModel.StateType != StagedCylinderScanStateType.DuplicateTagIdOnSave)
                        {
                            duplicateViewModel.Scan.MatchType = string.Empty;
                            duplicateViewModel.SavedStateType = duplicateViewModel.StateType;
                            duplicateViewModel.StateType = StagedCylinderScanStateType.DuplicateTagIdOnSave;
                        }

                        if (viewModel.StateType != StagedCylinderScanStateType.DuplicateTagIdOnSave)
                        {
                            viewModel.Scan.MatchType = string.Empty;
                            viewModel.SavedStateType = viewModel.StateType;
                            viewModel.StateType = StagedCylinderScanStateType.DuplicateTagIdOnSave;
                        }
                    }
                }
            }

            // With duplicates present the filter switches to error scans so the flagged rows are
            // shown. Without them, rows flagged by an earlier check are restored to their saved
            // state.
            if (this.mDuplicatesExistState == CylinderStagingDuplicatesExistType.DuplicatesExist)
            {
                this.mShowAllScans = false;
                this.mShowErrorScans = true;
            }
            else
            {
                var dupsTurnedError = viewModels.Where(vm => vm.StateType == StagedCylinderScanStateType.DuplicateTagIdOnSave);
                foreach (var dup in dupsTurnedError)
                {
                    dup.Scan.MatchType = string.Empty;
                    dup.StateType = dup.SavedStateType;
                }
                this.mShowAllScans = true;
                this.mShowErrorScans = false;
            }

            // The filter flags were written to their fields directly, so their changes, the filter
            // text and the list are raised here on the main thread.
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                this._RaiseStandardProperties();
                this.RaisePropertyChanged(() => this.ShowAllScans);
                this.RaisePropertyChanged(() => this.ShowErrorScans);
                this.RaisePropertyChanged(() => this.ScanFilterText);
            });
        }

        /// <summary>
        /// The InProgress row is added before the search starts, so the scan appears at once. The
        /// worker task is discarded, and its outcome arrives only through the result handlers.
        /// </summary>
        private void _HandleBarcode(StagedCylinderUnmatchedScan scan)
        {
            this.AddUpdateScanViewModel(scan);
            _ = Task.Run(async () =>
            {
                if (scan.IsScanMfgSerialNumber)
                {
                    var mfgResult = await this.SearchForMatchingCylinder(null, scan.Barcode);

                    this._HandleMfgSerialResults(mfgResult, scan);
                }
                else
                {
                    var tagResult = await this.SearchForMatchingCylinder(scan.Barcode, null);

                    this.HandleTagIdResults(tagResult, scan);
                }
                this.ThreadCoordinator.BeginInvokeOnMainThread(() =>
                {
                    this.SaveCommand.RaiseCanExecuteChanged();
                });
            });
        }

        /// <summary>
        /// Queues the list, both counts and both error flags on the main thread even when the
        /// caller is already on it.
        /// </summary>
        private void _RaiseStandardProperties()
        {
            this.ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                this.RaisePropertyChanged(() => this.ScanViewModels);
                this.RaisePropertyChanged(() => this.ShipCount);
                this.RaisePropertyChanged(() => this.ReturnCount);

                this.RaisePropertyChanged(() => this.ShipErrorsExist);
                this.RaisePropertyChanged(() => this.ReturnErrorsExist);
            });
        }

        /// <summary>
        /// Requires a selected row. Assigning null clears the selection without reopening the
        /// action sheet.
        /// </summary>
        private void _ResetSelectedViewModel()
        {
            this.SelectedViewModel.IsSelected = false;
            this.SelectedViewModel = null;
        }

        private void _SetPageTitle()
        {
            this.PageTitle = this.mPageMode == ShipOrReturn.Ship ? "Stage Ships" : "Stage Returns";
        }

        /// <summary>
        /// Maps a validation violation to a row state. No violation, or a customer-owned violation
        /// during a warehouse transfer, gives Matched. Out-of-scope status is accepted for
        /// order-line rows and rows added outside the app. Unlisted violation ids leave Type
        /// unchanged but still copy the message.
        /// </summary>
        private void _TranslateValidationViolationToScanType(ValidationViolation violation, IStagedCylinderScan scan)
        {
            if (violation == null)
            {
                scan.Type = (int)StagedCylinderScanStateType.Matched;
                scan.MatchType = string.Empty;
            }
            else if (violation.ViolationId == ViolationIds.CylinderDoesNotMatchOrderLine)
            {
                scan.MatchType = violation.ViolationMessage;
                scan.Type = (int)StagedCylinderScanStateType.InvalidForLine;
            }
            else if (violation.ViolationId == ViolationIds.CylinderCustomerOwnedShipNotAllowed)
            {
                if (!this.mCylinderStagingValidatorConfiguration.IsWarehouseTransfer)
                {
                    scan.MatchType = violation.ViolationMessage;
                    scan.Type = (int)StagedCylinderScanStateType.CylinderCustomerOwnedShipNotAllowed;
                }
                else
                {
                    scan.Type = (int)StagedCylinderScanStateType.Matched;
                    scan.MatchType = string.Empty;
                    violation = null; //force it to move on so we can still try to transer it
                }
            }
            else if (violation.ViolationId == ViolationIds.CylinderCustomerOwnedShipNotAllowedWarning)
            {
                if (!this.mCylinderStagingValidatorConfiguration.IsWarehouseTransfer)
                {
                    scan.MatchType = violation.ViolationMessage;
                    scan.Type = (int)StagedCylinderScanStateType.CylinderCustomerOwnedShipNotAllowedWarning;
                }
                else
                {
                    scan.Type = (int)StagedCylinderScanStateType.Matched;
                    scan.MatchType = string.Empty;
                    violation = null; //force it to move on so we can still try to transer it
                }
            }
            else if (violation.ViolationId == ViolationIds.CylinderMayBeReturnAnotherCustomer)
            {
                scan.MatchType = violation.ViolationMessage;
                scan.Type = (int)StagedCylinderScanStateType.CylinderMayBeReturnAnotherCustomer;
            }
            else if (violation.ViolationId == ViolationIds.CylinderMayBeReturn)
            {
                scan.Type = (int)StagedCylinderScanStateType.CylinderMayBeReturn;
            }
            else if (violation.ViolationId == ViolationIds.CylinderStatusFrozen)
            {
                scan.Type = (int)StagedCylinderScanStateType.CylinderStatusFrozen;
            }
            else if (violation.ViolationId == ViolationIds.CylinderStatusRetired)
            {
                scan.Type = (int)StagedCylinderScanStateType.CylinderStatusRetired;
            }
            else if (violation.ViolationId == ViolationIds.CylinderStatusLost)
            {
                scan.Type = (int)StagedCylinderScanStateType.CylinderStatusLost;
            }
            else if (violation.ViolationId == ViolationIds.CylinderStatusOutOfScope)
            {
                if (scan.OrderTieLineId.HasValue || scan.TagIdAddedOutsideOfApp)
                {
                    violation = null;
                    scan.Type = (int)StagedCylinderScanStateType.Matched;
                    scan.MatchType = string.Empty;
                }
                else
                {
                    scan.Type = (int)StagedCylinderScanStateType.CylinderStatusOutOfScope;
                }
            }
            else if (violation.ViolationId == ViolationIds.CylinderStatusEmpty)
            {
                scan.Type = (int)StagedCylinderScanStateType.CylinderStatusEmpty;
            }
            else if (violation.ViolationId == ViolationIds.CylinderFullMayBeShip)
            {
                scan.Type = (int)StagedCylinderScanStateType.CylinderFullMayBeShip;
            }
            else if (violation.ViolationId == ViolationIds.InvalidVolume)
            {
                scan.Type = (int)StagedCylinderScanStateType.RequiresVolume;
            }
            else if (violation.ViolationId == ViolationIds.InvalidLot)
            {
                scan.Type = (int)StagedCylinderScanStateType.RequiresLotNumber;
            }
            else if (violation.ViolationId == ViolationIds.InvalidVolumeLot)
            {
                scan.Type = (int)StagedCylinderScanStateType.RequiresVolumeLotNumber;
            }
            else if (violation.ViolationId == ViolationIds.CylinderOutOfTest)
            {
                scan.Type = (int)StagedCylinderScanStateType.CylinderOutOfTest;
            }
            // Every violation still set after the branches above puts its message on the scan,
            // including ids that had no branch of their own.
            if (violation != null)
            {
                scan.MatchType = violation.ViolationMessage;
            }
        }

        /// <summary>
        /// Matches only unmatched serial-number rows, comparing scanned text with
        /// StringsNullTrimMatchIgnoreCase.
        /// </summary>
        private StagedCylinderScanViewModel _TryGetDuplicateMfgSerial(string barcode)
        {
            return this.mScanViewModels.FirstOrDefault(viewModels => !viewModels.IsMatched && viewModels.IsScanMfgSerialNumber && viewModels.Barcode.StringsNullTrimMatchIgnoreCase(barcode));
        }

        /// <summary>
        /// Checks against serial-number rows in MFG serial mode and against tag-ID rows in tag
        /// mode.
        /// </summary>
        private StagedCylinderScanViewModel _TryGetDuplicateScan(string barcode)
        {
            return this.SearchMode != CylinderSearchModeType.TagId ? this._TryGetDuplicateMfgSerial(barcode) : this._TryGetDuplicateTagId(barcode);
        }

        private StagedCylinderScanViewModel _TryGetDuplicateTagId(string barcode, Guid? id = null)
        {
            // Ship mode sorts ascending by ShipOrReturn and Return mode descending, so each mode
            // searches the two groups in opposite order. FirstOrDefault then takes the hit from
            // the first group that has one.
            IOrderedEnumerable<StagedCylinderScanViewModel> scans = (this.mPageMode == ShipOrReturn.Ship
                    ? this.mScanViewModels.OrderBy(scan => scan.ShipOrReturn)
                    : this.mScanViewModels.OrderByDescending(scan => scan.ShipOrReturn));
            // Without an id, the barcode matches an unmatched tag-ID row by scanned text or a
            // matched row by its cylinder barcode. With an id, any row except that one matches
            // when its Barcode matches.
            return (!id.HasValue
                    ? scans.FirstOrDefault(viewModels => !viewModels.IsMatched && !viewModels.IsScanMfgSerialNumber && viewModels.Barcode.StringsNullTrimMatchIgnoreCase(barcode) ||
                        viewModels.IsMatched && viewModels.Cylinder != null && viewModels.Cylinder.Barcode.StringsNullTrimMatchIgnoreCase(barcode))  // for positive or negative exchange,  return Staged Ships before Staged Returns
                    : scans.FirstOrDefault(viewModel => viewModel.Id != id && viewModel.Barcode.Matches(barcode)));
        }
    }
}
#pragma warning restore IDE1006 // Naming Styles
