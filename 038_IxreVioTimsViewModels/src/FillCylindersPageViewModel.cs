/*
 * Runs the cylinder-fill page in one of two sub-modes read from local settings: tagged fill, where
 * the user scans tags on a separate page, and untagged fill, where a quantity is typed in and
 * saved here. Refresh sends incoming data to a loader by its type, and LoadItem resets the lot,
 * shelf life, workflow state, volume and quantity for a new item and stores it in mItem.
 * ValidateQuantity, the scan command and _Save all read mItem later. Every field error passes
 * through the HandleError override, which re-checks whether save or scan is allowed when the error
 * count changes. Save fills the cylinder, adds an entry to the history list view model,
 * replenishes quantities and then clears the entry fields for the next cylinder at the same
 * locations.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.ViewModels
{
    public class FillCylindersPageViewModel : BaseCylinderPageViewModel
    {
        #region Fields

        /// <summary>
        /// Inventory item last taken by the new-item branch of LoadItem. Its locations, gas mix,
        /// fill volume and special factor drive the volume calculation, the scan setup and
        /// replenishment. It stays null until such an item is loaded.
        /// </summary>
        private Inventory mItem;

        #endregion

        #region Properties

        #region Command Properties

        #region CancelCommand

        private TimsRelayCommand mCancelCommand;

        /// <summary>
        /// Created on first use. The action lock, keyed on the command name, makes a second tap do
        /// nothing while the first is still running. The command sends a ChangeModeMessage for the
        /// current application mode with the detail page reset, then releases the lock at once, not
        /// through the delayed release used by SaveCommand.
        /// </summary>
        public TimsRelayCommand CancelCommand
        {
            get
            {
                return mCancelCommand ?? (mCancelCommand =
                    new TimsRelayCommand(() =>
                        {
                            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mCancelCommand.Name), true))
                            {
                                SendMessageOnUiThread(new ChangeModeMessage
                                                      {
                                                          Mode = ViewModelHelper.LocalSettings.ApplicationModeType, ResetDetailPage = true
                                                      });

                                ActionLockCoordinator.UnlockAction(BuildActionUri(mCancelCommand.Name));
                            }
                        }));
            }
        }

        #endregion

        #region CanSaveOrScanCylinders

        /// <summary>
        /// Cached result of the last error check. _CanSaveOrScanCylinders writes it, and
        /// ScanCylindersCommand reads it as its gate.
        /// </summary>
        private bool mCanSaveOrScanCylinders;

        public bool CanSaveOrScanCylinders
        {
            get
            {
                return mCanSaveOrScanCylinders;
            }
            set
            {
                Set(ref mCanSaveOrScanCylinders, value);
            }
        }

        #endregion

        #region PageModeAction

        /// <summary>
        /// Invoked by the PageMode setter before the new value is stored, so any read of PageMode
        /// inside the callback still sees the previous mode.
        /// </summary>
        public Action ChangePageModeExternalAction { get; set; }

        #endregion

        #region FakeCount

        public string FakeCount
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion

        #region FillCylindersListPageViewModel

        public FillCylindersListPageViewModel FillCylindersListPageViewModel { get; set; }

        #endregion

        #region HistoryCount

        /// <summary>
        /// Count of finalized fills in the history list view model, as text. SaveCommand raises its
        /// change notification after each successful save.
        /// </summary>
        public string HistoryCount
        {
            get
            {
                return FillCylindersListPageViewModel.FinalizedItemList.Count().ToString();
            }
        }

        #endregion

        #region IsShelfLifeRequired

        /// <summary>
        /// Shelf life is required only when the base rule requires it and the page is in tagged
        /// mode.
        /// </summary>
        public override bool IsShelfLifeRequired
        {
            get
            {
                return base.IsShelfLifeRequired && IsTaggedMode;
            }
        }

        #endregion

        #region IsTaggedFillMenuMode

        public bool IsTaggedMode
        {
            get
            {
                return ViewModelHelper.LocalSettings.ApplicationSubModeType == ApplicationSubModeType.FillCylindersTagged;
            }
        }

        #endregion

        #region IsUntaggedMode

        public bool IsUntaggedMode
        {
            get
            {
                return ViewModelHelper.LocalSettings.ApplicationSubModeType ==
                       ApplicationSubModeType.FillCylindersUntagged;
            }
        }

        #endregion

        #region IsVolumeRequired

        /// <summary>
        /// Volume is required here only in untagged mode. ScanCylindersCommand reads
        /// base.IsVolumeRequired directly, so the tagged scan flow gets the base rule without this
        /// restriction.
        /// </summary>
        public override bool IsVolumeRequired
        {
            get
            {
                return IsUntaggedMode && base.IsVolumeRequired;
            }
        }

        #endregion

        #region PageMode

        private EntryOrHistoryModeType mPageMode;

        public EntryOrHistoryModeType PageMode
        {
            get
            {
                return mPageMode;
            }
            set
            {
                // Runs on every assignment, even when the value does not change, and before the
                // change notification is raised.
                if (ChangePageModeExternalAction != null)
                {
                    ChangePageModeExternalAction();
                }
                Set("PageMode", ref mPageMode, value);
            }
        }
        #endregion

        #region Quantity

        private string mQuantity;

        public string Quantity
        {
            get
            {
                return mQuantity;
            }
            set
            {
                Set("Quantity", ref mQuantity, value);
            }
        }

        #endregion

        #region RequireProductIntoCommodityItem

        /// <summary>
        /// When DoWriteFillActivity is configured, quantity is not required in either mode.
        /// </summary>
        public override bool RequireQuantityControlledItem
        {
            get
            {
                // BUG 121510 - quantity shouldn't be required in tagged mode, but should be required in
                // untagged mode (i.e. we didn't scan a tag yet which defines the quantity)
                return !IsTaggedMode && !StaticConfiguration.Cylinder.DoWriteFillActivity;
            }
        }

        #endregion

        #region RequireTagIdItem

        /// <summary>
        /// A tag id is demanded only in tagged mode.
        /// </summary>
        public override bool RequireTagIdItem
        {
            get
            {
                return IsTaggedMode;
            }
        }

        #endregion

        #region SaveCommand

        private TimsRelayCommand mSaveCommand;

        public TimsRelayCommand SaveCommand
        {
            get
            {
                // CanExecute is _CanSaveOrScanCylinders, so each query also refreshes
                // CanSaveOrScanCylinders. The action lock stops a second save from starting while
                // an awaited save is still in progress.
                return mSaveCommand ?? (mSaveCommand =
                    new TimsRelayCommand(async () =>
                        {
                            // We are locking the command to avoid saving one cylinder multiple times if the save logic is called before a request has finished.
                            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name), true))
                            {
                                if (await _Save())
                                {
                                    // The backing field is set without a notification here. The
                                    // RaisePropertyChanged for Quantity below publishes the
                                    // cleared value once the reload has run.
                                    mQuantity  = String.Empty;
                                    Volume = String.Empty;
                                    // A new Inventory that carries only the previous item's
                                    // locations keeps the same locations for the next cylinder and
                                    // drops supplier and part. LoadItem reads Locations[0], so the
                                    // list must not be empty.
                                    LoadItem(new Inventory { Locations = mItem.Locations });
                                    SearchText = String.Empty;
                                    RaisePropertyChanged(() => Quantity);
                                    RaisePropertyChanged(() => HistoryCount);
                                }

                                // Runs whether the save succeeded or failed. It uses the delayed
                                // release, unlike CancelCommand's immediate unlock.
                                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSaveCommand.Name));
                            }
                        }, _CanSaveOrScanCylinders));
            }
        }

        #endregion

        #region ScanCylindersCommand

        private TimsRelayCommand mScanCylindersCommand;

        public TimsRelayCommand ScanCylindersCommand
        {
            get
            {
                // Gated by the cached no-errors flag and then by the action lock. The command
                // copies the item's fill volume (only when a gas mix is set), the first location
                // id and the base volume requirement onto the cylinder, then navigates to the tag
                // scanning page with it. The lock is not released here.
                return mScanCylindersCommand ?? (mScanCylindersCommand =
                    new TimsRelayCommand(() =>
                        {
                            // Reads the cached flag and does not re-run the error check. In tagged
                            // mode, HandleError keeps this flag current.
                            if (CanSaveOrScanCylinders)
                            {
                                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mScanCylindersCommand.Name), true))
                                {
                                    if (mItem.GasMixID.HasValue)
                                    {
                                        CylinderViewModel.Cylinder.CylinderFillVolume = mItem.CylinderFillVolume;
                                    }
                                    CylinderViewModel.Cylinder.InventoryLocationId = mItem.Locations.First().InventoryLocationId;
                                    CylinderViewModel.Cylinder.IsVolumeRequired    = base.IsVolumeRequired;

                                    if (CylinderViewModel.Cylinder.IsVolumeRequired)
                                    {
                                        // When volume is required, any earlier volume on the
                                        // cylinder is reset to zero before scanning.
                                        CylinderViewModel.Cylinder.CylinderVolume = decimal.Zero;
                                    }

                                    NavigateForward(DestinationMappings.TagScanningMasterPage, CylinderViewModel.Cylinder);
                                }
                            }
                        }));
            }
        }

        #endregion

        #region TabCommand

        /// <summary>
        /// The parameter is unboxed to EntryOrHistoryModeType. A null parameter throws
        /// NullReferenceException, and an unrelated type throws InvalidCastException. PageMode is
        /// assigned only on a real change, so the external page-mode action runs only when the tab
        /// actually switches.
        /// </summary>
        public RelayCommand<object> TabCommand
        {
            get
            {
                return mTabCommand ?? (mTabCommand =
                    new RelayCommand<object>(newMode =>
                        {
                            EntryOrHistoryModeType mode = (EntryOrHistoryModeType)newMode;
                            if (mode != PageMode)
                            {
                                PageMode = mode;
                            }
                        },
                        (newMode) =>
                        {
                            return true;
                        }));
            }
        }

        private RelayCommand<object> mTabCommand;

        #endregion

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// The order matters. The base sets up first, and the supplier/part error is recorded next
        /// so save and scan start disabled. Workflow states are then limited to FilledInventory and
        /// the configured default fill state is applied. Untagged mode also gets the quantity error
        /// and the history view model before the title is set.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            ShowMenuIcon = true;

            HandleError(CylinderFieldType.SupplierPart, ErrorInfo.ToInvalidItem(SearchText, Location));

            ValidWorkflowStates = ValidWorkflowStates.Where(state => state.StatusType == CylinderStatusType.FilledInventory).ToList();

            CylinderWorkflowState defaultState = StaticConfiguration.Cylinder.DefaultRfFillState;
            if (defaultState != null)
            {
                LoadWorkflowState(defaultState);
            }

            // Set quantity error as required by BUG 121510 because quantity isn't required
            // until after we scan an item with a tag
            if (IsUntaggedMode)
            {
                HandleError(CylinderFieldType.Quantity, ErrorInfo.ToInvalidQuantity());
            }

            if (IsUntaggedMode)
            {
                // Created only in untagged mode. _SetPageTitle, which runs next, writes into this
                // object in that mode.
                FillCylindersListPageViewModel = new FillCylindersListPageViewModel();
            }

            _SetPageTitle();
        }


        /// <summary>
        /// Lot entry is required when configuration demands it or when the base rule does.
        /// </summary>
        public override bool IsLotEntryRequired()
        {
            return StaticConfiguration.Cylinder.DoRequireLotNumber || base.IsLotEntryRequired();
        }

        /// <summary>
        /// When IsNewItem reports a new supplier, part and first location, the method resets the
        /// page for that item. Otherwise it only rewrites the search text and clears the
        /// supplier/part error. Locations must hold at least one entry, or the index throws.
        /// </summary>
        public override void LoadItem(Inventory item)
        {
            if (CylinderViewModel.IsNewItem(item.Supplier, item.Part, item.Locations[0].Location))
            {
                // Captured before base.LoadItem so the previous lot can be put back when
                // DoRetainRfFillLotNumbers is set.
                string lastLot = LotNumber;

                // BR Filling cylinders should not be run through the QC Shelf Life report.
                if (IsUntaggedMode)
                {
                    item.IsShelfLifeRequired = false;
                }

                // shelf life from database is advisory, TIMS provides user option to set shelf life
                if (!item.IsShelfLifeRequired)
                {
                    ShelfLifeDate.Value = string.Empty;
                    HandleError(CylinderFieldType.ShelfLifeDate, null);
                }

                // Captured before base.LoadItem, which may change the view model's workflow state.
                CylinderWorkflowState currentState = CylinderViewModel.WorkflowState;

                base.LoadItem(item);

                mItem = item;

                ValidWorkflowStates = ValidWorkflowStates.Where(state => state.StatusType == CylinderStatusType.FilledInventory).ToList();
                // The captured state counts as valid only if a FilledInventory state matches both
                // its code and its description through Matches. A null captured state is never
                // valid.
                bool anyValidState = currentState != null && ValidWorkflowStates.Any(state => state.State.Matches(currentState.State) &&
                                                                                              state.Description.Matches(currentState.Description));
                if (IsUntaggedMode)
                {
                    // Untagged mode always loads a state, valid or not: the captured one, or if
                    // none was captured a new state with description "FILL" and code "DF".
                    LoadWorkflowState(currentState ?? new CylinderWorkflowState { Description = "FILL", State = "DF" } );
                }
                else if (anyValidState)
                {
                    // advisory tag workflow state overrides current state
                    LoadWorkflowState(currentState);
                }
                else
                {
                    // Tagged mode with no matching state blanks the displayed state and still lets
                    // the fill go ahead.
                    WorkFlowState = String.Empty;

                    // don't want to prevent filling antyhing just because there is no current workflow state
                }

                if (IsUntaggedMode)
                {
                    // clear existing volume/quantity values before setting them again (to either blank or zero)
                    Volume = String.Empty;
                    // With Volume blanked, CoerceVolume brings it back to a blank or zero value.
                    CoerceVolume();

                    CylinderViewModel.Cylinder.IsShelfLifeRequired = false;

                    // don't save quantity and verify it until after we coalesce the item volume and verify that as well
                    Quantity = String.Empty;
                    // Quantity is empty and mItem is now set, so both parses fail and an
                    // invalid-quantity error is recorded. Save stays disabled until a number is
                    // entered.
                    ValidateQuantity();
                }

                LotNumber = StaticConfiguration.Cylinder.DoRetainRfFillLotNumbers ? lastLot : String.Empty;

                // fire off verify if we have a valid lot number to apply
                // lot number change will coalesce shelf life or shelf life validation
                // validate and apply will prompt for null shelf life even if no shelf life required
                if (!string.IsNullOrEmpty(LotNumber))
                {
                    // Shelf life is cleared so that lot verification can fill it in. When shelf
                    // life is required it is first validated in its empty state.
                    ShelfLifeDate.Value = string.Empty;
                    if (IsShelfLifeRequired)
                    {
                        ValidateAndFormatShelfLifeDate();
                    }

                    // Goes through the Verify override, which hands LotNumber on to the base
                    // verification.
                    VerifyCommand.Execute(CylinderFieldType.LotNumber);
                }
                else if (IsShelfLifeRequired) // otherwise validate/coalesce shelf life directly
                {
                    ValidateAndFormatShelfLifeDate();
                }
            }
            else
            {
                // returns me to the same place
                SearchText = DataFormatter.FormatSupplierPart(item.Supplier, item.Part);
                // Clearing the supplier/part error can change the error count and so re-enable
                // save or scan.
                HandleError(CylinderFieldType.SupplierPart, null);
            }
        }

        /// <summary>
        /// The base refresh runs first. The data is then matched by type in a fixed order (workflow
        /// state, inventory item, scan result, location), the first match wins, and null or other
        /// types get only the base refresh.
        /// </summary>
        public override void Refresh(object data)
        {
            base.Refresh(data);
            
            CylinderWorkflowState workflowState = data as CylinderWorkflowState;
            if (workflowState != null)
            {
                LoadWorkflowState(workflowState);
                return;
            }

            Inventory cylinder = data as Inventory;
            if (cylinder != null)
            {
                LoadItem(cylinder);
                return;
            }

            ScanResult scanResult = data as ScanResult;
            if (scanResult != null)
            {
                LoadScanResult(scanResult);
                return;
            }

            Location location = data as Location;
            if (location != null)
            {
                SetLocation(location, true);
                return;
            }
        }

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            // The title update is posted to the main thread, while CancelCommand runs at once on
            // the messenger's thread without waiting for that update.
            Messenger.Register<ChangeAttachTagsModeMessage>(this, message =>
                {
                    ThreadCoordinator.BeginInvokeOnMainThread(_SetPageTitle);
                    CancelCommand.Execute(null);
                });
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();
            // Undoes the registration made in RegisterMessages for this instance.
            Messenger.Unregister<ChangeAttachTagsModeMessage>(this);
        }

        /// <summary>
        /// Normalizes Quantity to a whole number, then derives the volume from the item. For
        /// example, "2.5" parses to 2.5, rounds away from zero to "3" and is written back. Three
        /// times a gas-mix fill volume of 40 then gives a volume of 120. Zero, a parse failure or a
        /// non-integer string yields an invalid-quantity error. When mItem is null, any earlier
        /// quantity error is cleared.
        /// </summary>
        public void ValidateQuantity()
        {
            ErrorInfo errorInfo = null;

            decimal quantity;
            if (decimal.TryParse(Quantity, out quantity))
            {
                // why are we parsing it into a decimal if we need no decimal places?
                // just because by doing so we can strip out non-digit characters from the string
                string roundedQuantity = Math.Round(quantity, 0, MidpointRounding.AwayFromZero).ToString();
                // Quantity is rewritten only when it differs from the rounded text, which avoids a
                // redundant change notification.
                if (!Quantity.Matches(roundedQuantity))
                {
                    Quantity = roundedQuantity;
                }
            }

            // set volume field based on quantity
            if (mItem != null)
            {
                int intQuantity;
                if (Int32.TryParse(mQuantity, out intQuantity) && intQuantity != 0)
                {
                    // The multiplier is the fill volume when a gas mix is set and its fill volume
                    // is non-zero, and the special factor otherwise. Convert.ToInt32 re-parses the
                    // same string that TryParse accepted.
                    decimal itemVolume = Convert.ToInt32(mQuantity) * ( mItem.GasMixID != null && mItem.CylinderFillVolume != 0
                                                                ? mItem.CylinderFillVolume
                                                                : mItem.SpecialFactor);

                    Volume = itemVolume.ToStringUsingDecimalPlaces(Convert.ToInt32(CylinderViewModel.DecimalsInVolume));

                    CoerceVolume();

                    // The unformatted value is stored on the cylinder view model. _Save later
                    // sends it as the replenishment volume.
                    CylinderViewModel.CylinderVolume = itemVolume;
                }
                else
                {
                    errorInfo = ErrorInfo.ToInvalidQuantity();
                }
            }

            // A null errorInfo clears any earlier quantity error.
            HandleError(CylinderFieldType.Quantity, errorInfo);
        }

        /// <summary>
        /// Lot entry is allowed whatever the workflow state.
        /// </summary>
        public override bool WorkFlowAllowsLot()
        {
            return true;
        }

        #region Private

        /// <summary>
        /// Updating the property each time CanExecute is queried keeps the bound flag and
        /// ScanCylindersCommand in step with the error list.
        /// </summary>
        private bool _CanSaveOrScanCylinders()
        {
            CanSaveOrScanCylinders = !Errors.Any();
            return CanSaveOrScanCylinders;
        }

        /// <summary>
        /// Returns true only when both the fill and the replenishment succeed. The loading
        /// indicator is hidden on each path before any error dialog appears. Convert.ToInt32 throws
        /// on text that is not an integer, so the quantity error gating must keep such input from
        /// reaching this point.
        /// </summary>
        private async Task<bool> _Save()
        {
            bool success = false;
            UserDialogs.ShowLoading("Filling cylinder...");
            // The fill is sent with no workflow state on the cylinder view model.
            CylinderViewModel.WorkflowState = null;
            int intQuantity = Convert.ToInt32(Quantity);
            Result<Guid> fillResult = await CylinderManager.Fill(CylinderViewModel.Cylinder, intQuantity);
            if (fillResult.Success)
            {
                // The history entry is added as soon as the fill succeeds, so it stays even if
                // replenishment then fails. Its id and timestamp are created locally, using local
                // time.
                FillCylindersListPageViewModel.AddCylinderFill(new CylinderFill
                                                               {
                                                                   Id          = Guid.NewGuid(),
                                                                   Supplier    = CylinderViewModel.Cylinder.Supplier,
                                                                   Part        = CylinderViewModel.Cylinder.Part,
                                                                   Location    = CylinderViewModel.Cylinder.Location,
                                                                   Quantity    = intQuantity,
                                                                   TransactionDateTime = DateTime.Now
                                                               });

                // Replenishes the first location of the loaded item with the entered quantity and
                // the computed volume, recorded under the TePFill audit transaction type.
                var replenishResult = await CylinderManager.ReplenishQuantities(new List<ReplenishQuantity>
                                                                                {
                                                                                    new ReplenishQuantity
                                                                                    {
                                                                                        InventoryLocationId = mItem.Locations.First().InventoryLocationId,
                                                                                        Quantity            = Convert.ToInt32(Quantity),
                                                                                        Volume              = CylinderViewModel.CylinderVolume
                                                                                    }
                                                                                },
                                                                                InventoryAuditTransactionType.TePFill);
                UserDialogs.HideLoading();
                if (replenishResult.Success)
                {
                    success = true;
                }
                else
                {
                    DialogManager.Show(new DialogMessage
                                       {
                                           ButtonAcceptText = "OK", Message = "Replenish quantities error: " + replenishResult.Message, Title = "Error Replenishing Quantities"
                                       });
                }
            }
            else
            {
                UserDialogs.HideLoading();
                DialogManager.Show(new DialogMessage
                                   {
                                       ButtonAcceptText = "OK", Message = "Fill cylinder error: " + fillResult.Message, Title = "Error Filling Cylinder"
                                   });
            }

            return success;
        }

        /// <summary>
        /// The title is "Fill | " followed by the sub-mode description. It is copied to the history
        /// view model only in untagged mode, where Initialize creates that view model.
        /// </summary>
        private void _SetPageTitle()
        {
            PageTitle = "Fill | " + ViewModelHelper.LocalSettings.ApplicationSubModeType.ToDescription();

            if (IsUntaggedMode)
            {
                FillCylindersListPageViewModel.PageTitle = PageTitle;
            }
        }

        // monitor for errors and update SaveCommand's "CanExecute" status
        protected override void HandleError(CylinderFieldType cylinderFieldType, ErrorInfo errorInfo)
        {
            // Re-evaluation runs only when the error count changes. Untagged mode raises
            // CanExecuteChanged so that the bound UI re-queries _CanSaveOrScanCylinders, and
            // tagged mode calls it directly to refresh the flag the scan command reads.
            int oldErrorCount = Errors.Count;

            base.HandleError(cylinderFieldType, errorInfo);

            if (Errors.Count != oldErrorCount)
            {
                if (IsUntaggedMode)
                {
                    SaveCommand.RaiseCanExecuteChanged();
                }
                else
                {
                    _CanSaveOrScanCylinders();
                }
            }
        }

        /// <summary>
        /// Quantity is checked here, which also recalculates the volume, and every other field goes
        /// to the base verification. The method always returns a new default Result.
        /// </summary>
        protected override async Task<Result> Verify(CylinderFieldType fieldType)
        {
            // special Quantity handling - verifies quantity and updates volume
            if (fieldType == CylinderFieldType.Quantity)
            {
                ValidateQuantity();
            }
            else
            {
                base.Verify(fieldType);
            }

            return new Result();
        }

        #endregion

        #endregion
    }
}
