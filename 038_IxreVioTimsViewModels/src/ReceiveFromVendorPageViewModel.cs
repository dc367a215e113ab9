/*
 * Drives a mobile page for receiving gas cylinders from a vendor, in a tagged or an untagged
 * sub-mode read from local settings. The user fills in vendor, location, item, lot, dates, volume,
 * quantity and workflow state, either by typing and verifying, by scanning, or by picking on
 * another page whose result comes back through Refresh. Each input is a ValidatableObject tracked
 * in mValidatables, and lookup or rule failures are kept per field in the Errors dictionary;
 * saving or scanning is allowed only when both are clean. Untagged mode saves through
 * CylinderManager and keeps a local history list, while tagged mode hands the built Cylinder to
 * the tag scanning page. Initialize must run before the other members, since it creates
 * mValidatables, the validatable fields, Errors and the lot state they all read. Commands take an
 * ActionLockCoordinator lock, and the lock is released by the command itself or, once a navigation
 * has started, left held.
 */
using System;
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
using IxreVio.MobileCore.ViewModels.Validation;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// ListItems holds the history rows shown in the history tab; in untagged mode they are loaded
    /// from ReceiveFromVendorDataAccess and grow by one per successful save.
    /// </summary>
    public class ReceiveFromVendorPageViewModel : BaseListPageHelperViewModel<ReceiveFromVendorViewModel, ViewModelHelper>
    {
        #region Fields
        private bool mIsFirstInitialize = true;

        /// <summary>
        /// These dependencies are reached only through the protected accessors after the property
        /// region, so each is resolved on first use rather than at construction.
        /// </summary>
        private readonly LazyDependency<ICylinderManager> mCylinderManager = new LazyDependency<ICylinderManager>();
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
        private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();
        private readonly LazyDependency<IPayablesManager> mPayablesManager = new LazyDependency<IPayablesManager>();
        private readonly LazyDependency<IReceiveFromVendorDataAccess> mReceiveFromVendorDataAccess = new LazyDependency<IReceiveFromVendorDataAccess>();

        private TimsRelayCommand mCancelCommand;
        /// <summary>
        /// Last value computed by _CanSaveOrScanCylinders, exposed through CanSaveOrScanCylinders
        /// so the view can bind to it in tagged mode.
        /// </summary>
        private bool mCanSaveOrScanCylinders;
        private TimsRelayCommand<object> mDatePickerCommand;
        /// <summary>
        /// Written both by the DateTime setter and directly by _CalculateThePickerDate; the direct
        /// write skips SetDatesFromDateTime.
        /// </summary>
        private DateTime mDateTime;
        private TimsRelayCommand<object> mDisplayErrorCommand;
        private bool mIsLotExpirationDateRequired;
        private bool mIsShelfLifeRequired;
        private string mItemDescription;
        /// <summary>
        /// Location used for item and lot lookups: the resolved default, or the first location of
        /// the loaded item.
        /// </summary>
        private Location mLocation;
        private EntryOrHistoryModeType mPageMode;
        private string mQuantity;
        /// <summary>
        /// Location picked on the favorites page; _ToCylinder uses it instead of mLocation whenever
        /// IsLocationRequired is true.
        /// </summary>
        private Location mReceivingLocation;
        private TimsRelayCommand mSaveCommand;
        private TimsRelayCommand<object> mScanBarcodeCommand;
        private TimsRelayCommand mScanCylindersCommand;
        private TimsRelayCommand<object> mSearchCommand;
        private RelayCommand<object> mTabCommand;
        private string mVendorName;
        private TimsRelayCommand<object> mVerifyCommand;
        private string mVolume;
        private CylinderWorkflowState mWorkFlowState;

        /// <summary>
        /// Which date field the picker is editing; set by DatePickerCommand and read by
        /// _CalculateThePickerDate and SetDatesFromDateTime.
        /// </summary>
        protected CylinderFieldType DateType;
        /// <summary>
        /// Parsed shelf-life date last accepted by _ValidateFormatShelfLifeDate; this, not the text
        /// field, is what _ToCylinder sends.
        /// </summary>
        private DateTime mSavedShelfLifeDate;

        private Inventory mItem;
        /// <summary>
        /// Errors for these fields are dropped by _HandleErrors; Initialize fills it with Quantity
        /// and Volume in tagged mode.
        /// </summary>
        public List<CylinderFieldType> FieldTypesToIgnore;
        /// <summary>
        /// Workflow states offered on the picker page, limited by Initialize to filled, empty and
        /// other status types.
        /// </summary>
        private List<CylinderWorkflowState> mValidWorkflowStates;
        /// <summary>
        /// Fields that must all report IsValid before saving or scanning; Initialize rebuilds it,
        /// and the lot, shelf-life, volume and location helpers add or remove entries as
        /// requirements change.
        /// </summary>
        private List<IValidatable> mValidatables;

        /// <summary>
        /// Lot being recorded; replaced by an empty response on Initialize and on every item load,
        /// and filled by LoadLot and the expiration-date validation.
        /// </summary>
        private LotTrackingInformationResponse mGasLot;
        private Vendor mVendor;
        #endregion

        #region Properties
        public bool AllowLocationEntry => StaticConfiguration.Application.DoAllowLocationEntry;

        public BarcodeScanType BarcodeScanType { get; set; }

        /// <summary>
        /// Lets the view ask for the picker's starting date at the moment it opens, based on the
        /// field named by DateType.
        /// </summary>
        public Func<DateTime> CalculatePickerDate => _CalculateThePickerDate;

        public TimsRelayCommand CancelCommand =>
            mCancelCommand ?? (mCancelCommand = new TimsRelayCommand(() =>
            {
                // Cancel resets the page by running the full Initialize, which clears vendor,
                // location, search text and errors; the lock is released after a delay.
                ActionLockCoordinator.LockExecuteUnlockDelay(() =>
                {
                    Initialize();
                }, BuildActionUri(mCancelCommand.Name));
            }));

        public bool CanSaveOrScanCylinders
        {
            get { return mCanSaveOrScanCylinders; }
            set { Set(ref mCanSaveOrScanCylinders, value); }
        }

        public Action ChangePageModeExternalAction { get; set; }

        public TimsRelayCommand<object> DatePickerCommand =>
            mDatePickerCommand ?? (mDatePickerCommand = new TimsRelayCommand<object>(dateType =>
            {
                ActionLockCoordinator.LockExecuteUnlockDelay(() =>
                {
                    // Only records which field the picker serves; the chosen date arrives later
                    // through the DateTime setter.
                    DateType = (CylinderFieldType)dateType;
                }, BuildActionUri(mDatePickerCommand.Name));
            }));

        public DateTime DateTime
        {
            get { return mDateTime; }
            set
            {
                // The value is stored first so SetDatesFromDateTime can copy it into the field
                // selected by DateType.
                Set(ref mDateTime, value);
                SetDatesFromDateTime();
            }
        }

        public TimsRelayCommand<object> DisplayErrorCommand =>
            mDisplayErrorCommand ?? (mDisplayErrorCommand = new TimsRelayCommand<object>(errorType =>
            {
                // The dialog appears only when the tapped field has an entry in Errors; the lock
                // is released with a delay in both cases.
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mDisplayErrorCommand.Name), true))
                {
                    if (Errors.TryGetValue((CylinderFieldType) errorType, out var errorInfo))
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

        public Dictionary<CylinderFieldType, ErrorInfo> Errors { get; set; }

        public string FakeCount => string.Empty;

        /// <summary>
        /// Counts the finalized list kept by the base class, so it changes only after
        /// FinalizeListItems runs.
        /// </summary>
        public string HistoryCount => FinalizedItemList.Count().ToString();

        public bool IsItemRequired
        {
            // Untagged mode always needs an item; tagged mode needs one only when the
            // configuration flag asks for it.
            get { return IsUntaggedMode || StaticConfiguration.Cylinder.IsItemRequiredInFromVendorMode; }
        }

        public bool IsLocationRequired
        {
            // Within tagged mode this is the opposite of IsItemRequired, so exactly one of item or
            // receiving location is demanded there; untagged mode never requires the receiving
            // location.
            get { return IsTaggedMode && !StaticConfiguration.Cylinder.IsItemRequiredInFromVendorMode; }
        }

        public bool IsLotExpirationDateRequired
        {
            get { return mIsLotExpirationDateRequired; }
            set { Set(ref mIsLotExpirationDateRequired, value); }
        }

        public bool IsShelfLifeRequired
        {
            // Reports false outside tagged mode even when the stored flag is true, while the
            // setter compares against the stored flag.
            get { return mIsShelfLifeRequired && IsTaggedMode; }
            set
            {
                // The change is measured before Set so the rule rebuild below runs only when the
                // stored flag really flips.
                var isChanged = mIsShelfLifeRequired != value;
                Set(ref mIsShelfLifeRequired, value);
                if (isChanged)
                {
                    // ShelfLifeDate leaves mValidatables and loses all rules; the non-blank and
                    // future-date rules come back only when shelf life is now required, and
                    // Validate re-evaluates the value under the new rule set.
                    mValidatables.Remove(ShelfLifeDate);
                    ShelfLifeDate.ValidationRules.Clear();

                    if (mIsShelfLifeRequired)
                    {
                        ShelfLifeDate.ValidationRules.Add(new IsDateNonBlankValidRule<string>());
                        ShelfLifeDate.ValidationRules.Add(new IsFutureDateValidRule<string>(MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ShelfLifeDateFormats));
                    }

                    ShelfLifeDate.Validate();
                }
            }
        }

        /// <summary>
        /// Read from local settings on every access, so a sub-mode change affects all mode checks
        /// from the next call on.
        /// </summary>
        public bool IsTaggedMode => ViewModelHelper.LocalSettings.ApplicationSubModeType == ApplicationSubModeType.ReceivingFromVendorTagged;

        public bool IsUntaggedMode => ViewModelHelper.LocalSettings.ApplicationSubModeType == ApplicationSubModeType.ReceivingFromVendorUntagged;

        public bool IsUsingCameraAsScanner => ViewModelHelper.IsUsingCameraAsScanner;

        /// <summary>
        /// Passes true, so volume is demanded on screen only in untagged mode.
        /// </summary>
        public bool IsVolumeRequired => _IsVolumeRequired(true);

        public string ItemDescription
        {
            get { return mItemDescription; }
            set { Set(ref mItemDescription, value); }
        }

        /// <summary>
        /// Joins LocationCode and Description with " - ", or shows an empty string while no
        /// location is set.
        /// </summary>
        public string Location => mLocation != null
            ? mLocation.LocationCode.NullTrim() + " - " + mLocation.Description.NullTrim()
            : string.Empty;

        public ValidatableObject<string> LotExpirationDate { get; set; }

        public ValidatableObject<string> LotNumber { get; set; }

        public EntryOrHistoryModeType PageMode
        {
            get { return mPageMode; }
            set
            {
                // The external action runs before the new value is stored, so it still sees the
                // old PageMode.
                ChangePageModeExternalAction?.Invoke();
                Set(nameof(PageMode), ref mPageMode, value);
            }
        }

        public string Quantity
        {
            get { return mQuantity; }
            set { Set(nameof(Quantity), ref mQuantity, value); }
        }

        public ValidatableObject<string> ReceivingLocation { get; set; }

        /// <summary>
        /// Item searches and validation are told never to demand quantity-controlled items, and to
        /// demand tag-id items only in tagged mode.
        /// </summary>
        public bool RequireQuantityControlledItem => false;

        public bool RequireTagIdItem => IsTaggedMode;

        public TimsRelayCommand SaveCommand
        {
            get
            {
                // CanExecute is _CanSaveOrScanCylinders, so the button reflects Errors and
                // mValidatables each time RaiseCanExecuteChanged is called.
                return mSaveCommand ??
                       (mSaveCommand = new TimsRelayCommand(async () =>
                       {
                           if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name), true))
                           {
                               var isSaved = await _Save();
                               // The lock is released right after _Save finishes, whether or not
                               // it succeeded.
                               ActionLockCoordinator.UnlockAction(this.BuildActionUri(mSaveCommand.Name));

                               if (isSaved)
                               {
                                   // On success the item inputs are cleared while the vendor
                                   // fields keep their values; mItem is cleared before _Initialize
                                   // so the lot rules it rebuilds see no lot-tracked item.
                                   SearchText.Value = string.Empty;
                                   mItem = null;
                                   LotNumber.Value = string.Empty;
                                   mVolume = string.Empty;
                                   Quantity = string.Empty;

                                   // The text is emptied before the flag is turned off, so the
                                   // rule rebuild in the setter validates an empty value.
                                   ShelfLifeDate.Value = string.Empty;
                                   IsShelfLifeRequired = false;

                                   _Initialize();

                                   RaisePropertyChanged(() => SearchText);
                                   RaisePropertyChanged(() => Volume);
                                   // With mItem now null this records no quantity error, removing
                                   // any Quantity entry _Initialize just added.
                                   ValidateQuantity();

                                   FinalizeListItems();
                                   RaisePropertyChanged(() => HistoryCount);
                               }
                           }
                       }, _CanSaveOrScanCylinders));
            }
        }

        public TimsRelayCommand<object> ScanBarcodeCommand
        {
            get
            {
                return mScanBarcodeCommand ?? (mScanBarcodeCommand = new TimsRelayCommand<object>(fieldType =>
                {
                    // The lock taken here is released inside ExecuteScanBarcode only when a
                    // validation dialog replaces the navigation.
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mScanBarcodeCommand.Name), true))
                    {
                        ExecuteScanBarcode((CylinderFieldType) fieldType);
                    }
                }));
            }
        }

        public TimsRelayCommand ScanCylindersCommand
        {
            get
            {
                return mScanCylindersCommand ??
                       (mScanCylindersCommand = new TimsRelayCommand(() =>
                       {
                           // Recomputes the flag: in tagged mode no Save button re-queries it
                           // after the vendor and item are loaded.
                           if (_CanSaveOrScanCylinders())
                           {
                               if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mScanCylindersCommand.Name), true))
                               {
                                   // Hands a snapshot of the current inputs, built by _ToCylinder,
                                   // to the tag scanning page.
                                   NavigateForward(DestinationMappings.TagScanningMasterPage, _ToCylinder());
                               }
                           }
                       }));
            }
        }

        public override string SearchBarPlaceholderText => "Filter history";

        public TimsRelayCommand<object> SearchCommand
        {
            get
            {
                return mSearchCommand ?? (mSearchCommand = new TimsRelayCommand<object>(async fieldType =>
                           {
                               // Searches react only on the entry tab; on the history tab the
                               // command does nothing and takes no lock.
                               if (PageMode == EntryOrHistoryModeType.Entry)
                               {
                                   if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name), true))
                                   {
                                       var isActionStarted = false;

                                       switch ((CylinderFieldType) fieldType)
                                       {
                                           case CylinderFieldType.ReceivingLocation:
                                               isActionStarted = true;
                                               NavigateForward(DestinationMappings.LocationFavoritesListPage, mReceivingLocation);
                                               break;
                                           case CylinderFieldType.SupplierPart:
                                               // Item searches are scoped to a location, so a
                                               // dialog replaces the navigation while mLocation is
                                               // null.
                                               if (mLocation == null)
                                               {
                                                   DialogManager.Show(new DialogMessage
                                                   {
                                                       ButtonAcceptText = "OK",
                                                       Message = "Non-blank location required",
                                                       Title = "Location Validation",
                                                   });
                                               }
                                               else
                                               {
                                                   isActionStarted = true;
                                                   NavigateForward(DestinationMappings.InventoryListPage,
                                                       new LocationModel
                                                       {
                                                           Location = mLocation.LocationCode,
                                                           RequireTagIdItems = RequireTagIdItem,
                                                           RequireQuantityControlledItem = RequireQuantityControlledItem,
                                                           FilterText = SearchText.Value.NullTrim()
                                                       });
                                               }

                                               break;
                                           case CylinderFieldType.Vendor:
                                               isActionStarted = true;

                                               // The typed vendor number becomes the list filter,
                                               // and the chosen vendor returns through Refresh to
                                               // _LoadVendor.
                                               NavigateForward(DestinationMappings.VendorListPage,
                                                   new VendorListPageModel
                                                   {
                                                       FilterText = VendorNumber.Value
                                                   });
                                               break;
                                           case CylinderFieldType.WorkFlowState:
                                               isActionStarted = true;

                                               // Passes the allowed states with the current state's
                                               // State value, which is null when no state is chosen
                                               // yet.
                                               NavigateForward(DestinationMappings.WorkflowStatesPage, new Tuple<List<CylinderWorkflowState>, string>(mValidWorkflowStates, mWorkFlowState?.State));
                                               break;
                                       }

                                       // A field type that starts no navigation, or a missing
                                       // location, releases the lock after a delay.
                                       if (!isActionStarted)
                                       {
                                           ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSearchCommand.Name));
                                       }
                                   }
                               }
                           }));
            }
        }

        public ValidatableObject<string> SearchText { get; set; }

        public ValidatableObject<string> ShelfLifeDate { get; set; }

        public RelayCommand<object> TabCommand
        {
            get
            {
                return mTabCommand ??
                       (mTabCommand = new RelayCommand<object>(newMode =>
                       {
                           // Assigning only on a real change keeps ChangePageModeExternalAction
                           // from firing when the current tab is tapped again.
                           var newModeEnum = (EntryOrHistoryModeType) newMode;
                           if (newModeEnum != PageMode)
                           {
                               PageMode = newModeEnum;
                           }
                       }, newMode => true));
            }
        }

        public string VendorName
        {
            get { return mVendorName; }
            set { Set(ref mVendorName, value); }
        }

        public ValidatableObject<string> VendorNumber { get; set; }

        public TimsRelayCommand<object> VerifyCommand =>
            mVerifyCommand ?? (mVerifyCommand = new TimsRelayCommand<object>(async fieldType =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mVerifyCommand.Name), true))
                {
                    // The verification runs to completion, including any dialogs or lookups it
                    // awaits, before the lock is released with a delay.
                    await Verify((CylinderFieldType) fieldType);

                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mVerifyCommand.Name));
                }
            }));

        public ValidatableObject<string> Volume { get; set; }

        /// <summary>
        /// Shows the chosen state's ToString form, or an empty string until a state is loaded.
        /// </summary>
        public string WorkFlowState => mWorkFlowState == null
            ? string.Empty
            : mWorkFlowState.ToString();
        #endregion

        protected ICylinderManager CylinderManager => mCylinderManager.Value;

        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;

        protected IPayablesManager PayablesManager => mPayablesManager.Value;

        protected IReceiveFromVendorDataAccess ReceiveFromVendorDataAccess => mReceiveFromVendorDataAccess.Value;

        public void _SetPageTitle()
        {
            // The title joins "From Vendor | " with the description of the current sub-mode, so it
            // must be reset when the mode changes.
            PageTitle = "From Vendor | " + ViewModelHelper.LocalSettings.ApplicationSubModeType.ToDescription();
        }

        public virtual void ExecuteScanBarcode(CylinderFieldType fieldType)
        {
            // Stays true when a scanning page opens; it turns false only where a validation dialog
            // is shown instead.
            var isActionStarted = true;

            switch (fieldType)
            {
                case CylinderFieldType.LotNumber:
                    if (mLocation != null && mItem != null)
                    {
                        // The scan type is kept on the view model so LoadScanResult knows how to
                        // cast the result when the scanning page returns.
                        BarcodeScanType = BarcodeScanType.GasLotNumber;
                        var scanningPageData = new ScanningPageModel
                        {
                            BarcodeScanType = BarcodeScanType.GasLotNumber,
                            Location = mLocation.LocationCode,
                            Supplier = mItem.Supplier,
                            Part = mItem.Part
                        };
                        NavigateForward(DestinationMappings.ScanningPage, scanningPageData);
                    }
                    else
                    {
                        DialogManager.Show(new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Message = "Verified item and location required before scanning a lot number",
                            Title = "Item Validation"
                        });
                        isActionStarted = false;
                    }
                    break;
                case CylinderFieldType.SupplierPart:
                    if (mLocation == null)
                    {
                        DialogManager.Show(new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Message = "Non-blank location required",
                            Title = "Location Validation"
                        });

                        isActionStarted = false;
                    }
                    else
                    {
                        // Item scans carry the same tag-id and quantity-control filters as typed
                        // item searches.
                        BarcodeScanType = BarcodeScanType.Item;
                        var scanningPageData = new ScanningPageModel
                        {
                            BarcodeScanType = BarcodeScanType.Item,
                            Location = mLocation.LocationCode,
                            RequireTagIdItem = RequireTagIdItem,
                            RequireQuantityControlledItem = RequireQuantityControlledItem
                        };

                        NavigateForward(DestinationMappings.ScanningPage, scanningPageData);
                    }

                    break;
            }

            if (!isActionStarted)
            {
                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mScanBarcodeCommand.Name));
            }
        }

        public void Initialize()
        {
            // mValidatables is recreated first because each _Initialize helper below adds its
            // field to it.
            mValidatables = new List<IValidatable>();
            _InitializeVendor();
            _InitializeReceivingLocation();
            _InitializeSearchText();
            _InitializeVolume();

            // The lot and shelf-life objects are created only on the first appearance; later calls
            // keep the same objects, and _Initialize needs LotNumber and LotExpirationDate to
            // exist.
            if (IsInitialPageAppearance)
            {
                LotNumber = new ValidatableObject<string>();
                LotExpirationDate = new ValidatableObject<string>();
                LotExpirationDate = new ValidatableObject<string>();
                ShelfLifeDate = new ValidatableObject<string>();
            }

            ShowMenuIcon = true;

            _SetPageTitle();

            // Rebuilt on each call so a sub-mode switch changes which field errors are dropped.
            FieldTypesToIgnore = new List<CylinderFieldType>();
            if (IsTaggedMode)
            {
                FieldTypesToIgnore.Add(CylinderFieldType.Quantity);
                FieldTypesToIgnore.Add(CylinderFieldType.Volume);
            }

            // Errors and the lot are reset before _Initialize, which rebuilds both again.
            Errors = new Dictionary<CylinderFieldType, ErrorInfo>();
            mGasLot = new LotTrackingInformationResponse();

            mValidWorkflowStates = StaticConfiguration.Cylinder.CylinderWorkflowStates.Where(
                cylinderWorkflowState =>
                    cylinderWorkflowState.StatusType == CylinderStatusType.FilledInventory ||
                    cylinderWorkflowState.StatusType == CylinderStatusType.EmptyInventory ||
                    cylinderWorkflowState.StatusType == CylinderStatusType.Other).ToList();
            _Initialize();

            if (IsUntaggedMode)
            {
                // Untagged history comes from the local store, each record wrapped in a
                // ReceiveFromVendorViewModel.
                var receiveFromVendors = ReceiveFromVendorDataAccess.SelectAll();
                // Cleared first, so a repeated Initialize reloads the stored records instead of
                // adding them to ListItems again.
                ListItems.Clear();
                ListItems.AddRange(
                    receiveFromVendors.Select(receiveFromVendor => new ReceiveFromVendorViewModel(receiveFromVendor)).ToList());
            }

            FinalizeListItems();
        }

        public void LoadLocation(Location location)
        {
            // The location must not be null, since its ToString is displayed; marking the field as
            // externally validated stands in for a lookup.
            mReceivingLocation = location;
            ReceivingLocation.Value = location.ToString();
            ReceivingLocation.ValidatedExternally = true;
        }

        public void LoadLot(LotTrackingInformationResponse lot)
        {
            mGasLot = lot;
            LotNumber.Value = mGasLot.LotNumber;

            // Dates are shown with the "d" short date format of the current culture.
            if (lot.ExpirationDate.HasValue)
            {
                LotExpirationDate.Value = lot.ExpirationDate.Value.ToString("d");

                // Shelf life is copied from the lot only when it is required and expanded lot
                // tracking is enabled.
                if (IsShelfLifeRequired && StaticConfiguration.Order.IsExpandedLotTrackingEnabled)
                {
                    // Default shelf life to lot's expiration date
                    ShelfLifeDate.Value = LotExpirationDate.Value;

                    _ValidateFormatShelfLifeDate();
                }
            }
            else
            {
                LotExpirationDate.Value = string.Empty;
            }

            // Recomputes the lot rules: with expanded tracking and a non-empty lot number the
            // expiration becomes required and is reformatted into mGasLot; otherwise the
            // expiration text set above is cleared again.
            _UpdateLotDependentFields();

            /* Since lots are hierarchical, the scanned one could end up being different from the one actually being
             recorded, which is why the external verification property is handled here instead of in the initialization */
            LotNumber.ValidatedExternally = true;
        }

        public virtual void LoadScanResult(ScanResult scanResult)
        {
            // Failed scans are ignored, and the result is cast by the BarcodeScanType stored when
            // the scan began.
            if (scanResult.IsSuccess)
            {
                switch (BarcodeScanType)
                {
                    case BarcodeScanType.Item:
                        var item = (Inventory)scanResult.Result;
                        _LoadItem(item);
                        break;

                    case BarcodeScanType.GasLotNumber:
                        var lot = (LotTrackingInformationResponse)scanResult.Result;
                        LoadLot(lot);
                        break;
                }
            }
        }

        public override void Refresh(object data)
        {
            base.Refresh(data);

            // Results returned from other pages are dispatched by their runtime type; any other
            // data is only passed to the base Refresh.
            if (data is Location locationData)
            {
                LoadLocation(locationData);
            }
            else if (data is Vendor vendor)
            {
                _LoadVendor(vendor);
            }
            else if (data is Inventory itemData)
            {
                _LoadItem(itemData);
            }
            else if (data is CylinderWorkflowState cylinderWorkflowStateData)
            {
                _LoadWorkflowState(cylinderWorkflowStateData);
            }
            else if (data is ScanResult scanResult)
            {
                LoadScanResult(scanResult);
            }
        }

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            Messenger.Register<ChangeAttachTagsModeMessage>(this, message =>
            {
                // Workaround to refresh title bar properly
                ThreadCoordinator.BeginInvokeOnMainThread(_SetPageTitle);

                // Running Cancel reinitializes the page so validators, ignored fields and history
                // match the new sub-mode.
                CancelCommand.Execute(null);
            });
        }

        public void SaveVolume()
        {
            // A null error passed to _HandleErrors clears any existing Volume error, so this also
            // runs when volume is not required.
            ErrorInfo volumeError = null;
            if (IsVolumeRequired)
            {
                // mItem is non-null here, because both clauses of _IsVolumeRequired need an item;
                // the value is converted with the item's volume decimals and shown in general "G"
                // format.
                var volumeViolation = MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ValidateVolume(mVolume);
                if (volumeViolation == null)
                {
                    var volumeValue = mVolume.ToDecimal(Convert.ToInt32(mItem.DecimalsInVolume));
                    Volume.Value = volumeValue.ToString("G");
                }
                else
                {
                    volumeError = new ErrorInfo("Volume Validation", volumeViolation.ViolationMessage);
                }
            }

            _HandleErrors(new[] { CylinderFieldType.Volume }, new[] { volumeError });
        }

        public void SetDatesFromDateTime()
        {
            // DateTime.MinValue marks an unset picker value, and then no field is written.
            if (mDateTime != DateTime.MinValue)
            {
                switch (DateType)
                {
                    case CylinderFieldType.LotNumberExpirationDate:
                        LotExpirationDate.Value = DateTime.ToString("d");
                        _ValidateFormatLotExpirationDate();
                        break;
                    case CylinderFieldType.ShelfLifeDate:
                        ShelfLifeDate.Value = DateTime.ToString("d");
                        _ValidateFormatShelfLifeDate();
                        break;
                    // Other date types leave every field unchanged.
                    default:
                        break;
                }
            }
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            Messenger.Unregister<ChangeAttachTagsModeMessage>(this);
        }

        public void ValidateQuantity()
        {
            // Sanitize value
            if (decimal.TryParse(Quantity, out var quantityValue))
            {
                // Rounds half away from zero: "2.5" becomes "3" and "-2.5" becomes "-3"; the text
                // is replaced only when it differs from its rounded form, which also raises the
                // property change.
                var roundedQuantityValue = Math.Round(quantityValue, 0, MidpointRounding.AwayFromZero).ToString();
                if (!Quantity.Matches(roundedQuantityValue))
                {
                    Quantity = roundedQuantityValue;
                }
            }

            ErrorInfo quantityError = null;

            // Without an item no quantity error is recorded. With one, zero or non-integer text
            // records the invalid-quantity error, and any other integer recomputes volume as
            // quantity times SpecialFactor, e.g. 3 × 1.5 = 4.5, shown with the item's volume
            // decimals.
            if (mItem != null)
            {
                if (int.TryParse(mQuantity, out var quantity) && quantity != 0)
                {
                    var displayVolume = Convert.ToInt32(mQuantity) * mItem.SpecialFactor;
                    Volume.Value = displayVolume.ToStringUsingDecimalPlaces(Convert.ToInt32(mItem.DecimalsInVolume));
                    SaveVolume();
                }
                else
                {
                    quantityError = ErrorInfo.ToInvalidQuantity();
                }
            }

            _HandleErrors(new[] { CylinderFieldType.Quantity }, new[] { quantityError });
        }

        /// <summary>
        /// Always returns a new empty Result; callers see the outcome only through Errors, the
        /// validatable fields and the loaded state.
        /// </summary>
        public async Task<Result> Verify(CylinderFieldType fieldType)
        {
            switch (fieldType)
            {
                case CylinderFieldType.Quantity:
                    ValidateQuantity();
                    break;
                case CylinderFieldType.ShelfLifeDate:
                    _ValidateFormatShelfLifeDate();
                    break;
                case CylinderFieldType.LotNumberExpirationDate:
                    _ValidateFormatLotExpirationDate();
                    break;
                case CylinderFieldType.LotNumber:
                    // Lot verification waits until no item error exists and a lot number has been
                    // typed.
                    if (!Errors.ContainsKey(CylinderFieldType.SupplierPart) && !string.IsNullOrWhiteSpace(LotNumber.Value))
                    {
                        if (StaticConfiguration.Order.IsExpandedLotTrackingEnabled)
                        {
                            // The lookup is scoped to the item, so without one the lot waits for
                            // _LoadItem to verify it against the item once it is loaded.
                            if (mItem != null)
                            {
                                var retrieveResult = await _TryRetrieveGasLotNumber();
                                _HandleRetrieveGasLotNumberResult(retrieveResult);
                            }
                        }
                        else
                        {
                            // Without expanded lot tracking the typed number is taken as-is, with
                            // no lookup.
                            mGasLot.LotNumber = LotNumber.Value;
                            LoadLot(mGasLot);
                        }
                    }
                    break;
                case CylinderFieldType.Vendor:

                    // A blank vendor number triggers no search; the non-blank rule on VendorNumber
                    // reports it instead.
                    if (!string.IsNullOrWhiteSpace(VendorNumber.Value))
                    {
                        var searchResult = await _SearchVendors();
                        _HandleSearchVendorsResult(searchResult);
                    }
                    break;
                case CylinderFieldType.SupplierPart:

                    /* Search text has one error when location is invalid as it's being used as an indicator that the
                    search should/shouldn't be triggered. */
                    if (SearchText.Errors.Count <= 1)
                    {
                        var result = await _TryRetrieveItem();
                        _HandleRetrieveInventoryResult(result);
                    }
                    break;
                default:
                    break;
            }

            return new Result();
        }
        #region Helper methods
        /// <summary>
        /// Asks CylinderManager for a starting date based on the current field text, passing the
        /// shelf-life requirement for that field. Any other DateType returns the last mDateTime
        /// unchanged.
        /// </summary>
        private DateTime _CalculateThePickerDate()
        {
            switch (DateType)
            {
                case CylinderFieldType.LotNumberExpirationDate:
                    mDateTime = CylinderManager.CalculateDatePickerInitialValue(CylinderFieldType.LotNumberExpirationDate,
                        LotExpirationDate.Value);
                    break;
                case CylinderFieldType.ShelfLifeDate:
                    mDateTime = CylinderManager.CalculateDatePickerInitialValue(CylinderFieldType.ShelfLifeDate,
                        ShelfLifeDate.Value, IsShelfLifeRequired);
                    break;
            }

            return mDateTime;
        }

        private bool _CanSaveOrScanCylinders()
        {
            // Saving or scanning needs an empty Errors dictionary and every tracked field valid;
            // the result is also pushed into CanSaveOrScanCylinders for the view.
            CanSaveOrScanCylinders = !Errors.Any() && mValidatables.All(validatable => validatable.IsValid);

            return CanSaveOrScanCylinders;
        }

        /// <summary>
        /// Both arrays are read pairwise by index and must have equal lengths. For each field the
        /// old error is removed, and the new one is added unless it is null or the field is
        /// ignored.
        /// </summary>
        private void _HandleErrors(CylinderFieldType[] cylinderFieldTypes, ErrorInfo[] errorInfos)
        {
            var hasError = false;

            for (var i = 0; i < cylinderFieldTypes.Length; i++)
            {
                var cylinderFieldType = cylinderFieldTypes[i];

                var previousErrorsCount = Errors.Count;
                Errors.Remove(cylinderFieldType);

                if (errorInfos[i] != null && !FieldTypesToIgnore.Contains(cylinderFieldType))
                {
                    Errors.Add(cylinderFieldType, errorInfos[i]);
                }

                // Only a change in count marks a change: replacing an existing Quantity error with
                // another keeps the count at 1, so no notification is raised.
                if (Errors.Count != previousErrorsCount)
                {
                    hasError = true;
                }
            }

            if (hasError)
            {
                RaisePropertyChanged(() => Errors);

                // Untagged mode requeries the Save button; tagged mode recomputes the flag bound
                // to the scan action.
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

        private void _HandleRetrieveGasLotNumberResult(Result<Lot> retrieveResult)
        {
            // The result is examined only when TryHandleApiResult returns false.
            if (!TryHandleApiResult(retrieveResult, NavigateForward))
            {
                // A missing lot, or one reported NotOnFile, clears the expiration and asks whether
                // to add the number; for lot "L1" the message reads "Lot number L1 not on file for
                // item. Add it to the Lot Number File?".
                if (retrieveResult.Value == null || retrieveResult.ValidationFailureType == ValidationFailureType.NotOnFile)
                {
                    LotExpirationDate.Value = string.Empty;
                    _ValidateFormatLotExpirationDate();

                    DialogManager.Show(new DialogQuestion
                    {
                        IsYesNoAlert = true,
                        Message = "Lot number !X! not on file for item. Add it to the Lot Number File?".Replace("!X!",
                            LotNumber.Value),
                        Title = "Lot Number",
                        DeclineAction = () =>
                        {
                            // Declining clears the lot number on the main thread and moves focus
                            // back to the lot field.
                            ThreadCoordinator.BeginInvokeOnMainThread(() =>
                            {
                                LotNumber.Value = string.Empty;
                            });

                            SendMessageOnUiThread(new FocusMessage { FieldType = (int)CylinderFieldType.LotNumber });
                        },
                        AcceptAction = () =>
                        {
                            // Accepting records the lot with no expiration; if the expiration is
                            // then required, the picker is pointed at that field and the field
                            // gets focus.
                            LoadLot(new LotTrackingInformationResponse
                            {
                                LotNumber = LotNumber.Value,
                                ExpirationDate = null
                            });

                            if (IsLotExpirationDateRequired)
                            {
                                DatePickerCommand.Execute(CylinderFieldType.LotNumberExpirationDate);
                                SendMessageOnUiThread(new FocusMessage { FieldType = (int)CylinderFieldType.LotNumberExpirationDate });
                            }
                        }
                    });
                }
                else
                {
                    // A lot found on file is loaded with the expiration date returned by the
                    // lookup.
                    LoadLot(new LotTrackingInformationResponse
                    {
                        LotNumber = LotNumber.Value,
                        ExpirationDate = retrieveResult.Value.ExpirationDate
                    });
                }
            }
        }

        private void _HandleRetrieveInventoryResult(Result<List<Inventory>> searchResult)
        {
            if (!TryHandleApiResult(searchResult, NavigateForward))
            {
                // A null result list is treated as empty before the multiple-match hierarchy is
                // applied, and the result is checked against the tag-id and quantity-control
                // requirements.
                searchResult.Value =
                    InventoryManager.ApplyMultipleMatchInventoryHierarchy(searchResult.Value ??
                                                                          new List<Inventory>());

                var validationResult =
                    CylinderValidationEngine.ValidateInventorySearchResults(searchResult.Value, RequireTagIdItem,
                        RequireQuantityControlledItem);

                if (!validationResult.Item1)
                {
                    // A rejected search clears the item and its description before showing the
                    // validation message.
                    mItem = null;
                    ItemDescription = string.Empty;

                    DialogManager.Show(new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = validationResult.Item2,
                        Title = "Item"
                    });
                }
                else
                {
                    // Action started through CanExecute can conflict with state reset in certain scenarios.
                    ActionLockCoordinator.UnlockAction(this.BuildActionUri(mVerifyCommand.Name));
                    _LoadItem(searchResult.Value.First());
                }
            }
        }

        private void _HandleSearchVendorsResult(Result<List<Vendor>> searchResult)
        {
            if (!TryHandleApiResult(searchResult, NavigateForward))
            {
                // The first vendor returned is taken; an empty or null list clears mVendor and
                // shows a not-found dialog.
                if (searchResult.Value != null && searchResult.Value.Any())
                {
                    _LoadVendor(searchResult.Value.First());
                }
                else
                {
                    mVendor = null;

                    DialogManager.Show(new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = "Vendor not found",
                        Title = "Vendor Search"
                    });
                }
            }
        }

        private void _Initialize()
        {
            // Resets the lookup location to the configured default, which also refreshes item
            // fields when an item is required.
            _SetLocation(InventoryManager.ResolveCylinderDefaultLocation());

            Errors = new Dictionary<CylinderFieldType, ErrorInfo>();
            // Startup errors are gathered here and applied in a single _HandleErrors call: tagged
            // mode without a default state gets a WorkFlowState error, and untagged mode always
            // gets a Quantity error.
            var errors = new Dictionary<CylinderFieldType, ErrorInfo>();

            if (StaticConfiguration.Cylinder.DefaultRecieveFromVendorState != null)
            {
                _LoadWorkflowState(StaticConfiguration.Cylinder.DefaultRecieveFromVendorState);
            }
            else if (IsTaggedMode)
            {
                errors.Add(CylinderFieldType.WorkFlowState,
                    ErrorInfo.ToInvalidWorkFlowState());
            }

            _UpdateLotDependentFields();
            if (IsUntaggedMode)
            {
                errors.Add(CylinderFieldType.Quantity, ErrorInfo.ToInvalidQuantity());
            }

            _HandleErrors(errors.Select(error => error.Key).ToArray(), errors.Select(error => error.Value).ToArray());
        }

        private void _InitializeReceivingLocation()
        {
            // The object and its rules are built once; later calls only clear the value and decide
            // whether it is tracked.
            if (ReceivingLocation == null)
            {
                ReceivingLocation = new ValidatableObject<string>();
                ReceivingLocation.ValidationRules.Add(new IsNonBlankValidRule<string>());
                ReceivingLocation.RequiresExternalValidation = true;
            }

            ReceivingLocation.Value = string.Empty;

            // The receiving location is tracked only while IsLocationRequired, so it blocks saving
            // only in tagged mode without a required item.
            if (IsLocationRequired)
            {
                mValidatables.Add(ReceivingLocation);
            }
            else
            {
                mValidatables.Remove(ReceivingLocation);
            }
        }

        private void _InitializeSearchText()
        {
            if (SearchText == null)
            {
                // Built once with non-blank and length rules; each validation also refreshes the
                // item description through _UpdateItemFields.
                SearchText = new ValidatableObject<string>();
                SearchText.ValidationRules.Add(new IsNonBlankValidRule<string>());
                SearchText.ValidationRules.Add(new IsLengthValidRule<string>(3, null));
                SearchText.OnValidate = () =>
                {
                    _UpdateItemFields();
                };
                SearchText.RequiresExternalValidation = true;
            }

            // Required status is decided on each call, because Initialize rebuilds mValidatables.
            if (IsItemRequired)
            {
                mValidatables.Add(SearchText);
            }

            SearchText.Value = string.Empty;
        }

        private void _InitializeVendor()
        {
            if (VendorNumber == null)
            {
                VendorNumber = new ValidatableObject<string>();
                VendorNumber.ValidationRules.Add(new IsNonBlankValidRule<string>());
                // An invalid vendor number clears the shown vendor name.
                VendorNumber.OnValidate = () =>
                {
                    if (!VendorNumber.IsValid)
                    {
                        VendorName = string.Empty;
                    }
                };
                VendorNumber.RequiresExternalValidation = true;
            }

            // Added on each call, because Initialize rebuilds mValidatables.
            mValidatables.Add(VendorNumber);

            VendorNumber.Value = string.Empty;
        }

        private void _InitializeVolume()
        {
            if (Volume == null)
            {
                Volume = new ValidatableObject<string>();
            }

            // Volume leaves mValidatables and loses its rules, so they can be rebuilt for the
            // current item.
            mValidatables.Remove(Volume);
            Volume.ValidationRules.Clear();

            // When volume is required, the length rule uses the item's volume decimals, or 0 with
            // no item.
            if (_IsVolumeRequired(true))
            {
                mValidatables.Add(Volume);
                Volume.ValidationRules.Add(new IsNonBlankValidRule<string>());
                Volume.ValidationRules.Add(new IsValidVolumeLength<string>(mItem != null
                    ? mItem.DecimalsInVolume
                    : 0));
                Volume.Validate();
            }
        }

        private bool _IsLotEntryRequired()
        {
            // Lot entry is required only for a loaded, lot-tracked item.
            return mItem?.IsLotTracked ?? false;
        }

        private bool _IsVolumeRequired(bool respectUntaggedMode)
        {
            // Volume is required when a configuration flag enables it and the item matches: volume
            // counted in quantity, or a variable-volume gas; with no item both clauses are false.
            var isVolumeRequired =
                (StaticConfiguration.Cylinder.DoRespectVolumeInQuantity && (mItem != null && mItem.IsVolumeInQuantity)) ||
                (StaticConfiguration.Cylinder.DoEnterVolumeForVariableVolumeGases && (mItem?.IsVariableVolumeGas ?? false));

            // _ToCylinder passes false, so tagged cylinders carry the item's volume requirement
            // even though the page does not ask for volume.
            return respectUntaggedMode ? (IsUntaggedMode && isVolumeRequired) : isVolumeRequired;
        }

        private void _LoadItem(Inventory item)
        {
            mItem = item;
            // A new item starts with an empty lot, so a lot verified for a previous item is not
            // reused.
            mGasLot = new LotTrackingInformationResponse();

            SearchText.Value =
                DataFormatter.FormatSupplierPart(item.Supplier, item.Part);
            SearchText.ValidatedExternally = true;
            // The item must have at least one location; the lookup location switches to the first
            // one.
            _SetLocation(LocationDataAccess.Select(item.Locations[0].Location));

            ItemDescription = item.Description;

            _UpdateLotDependentFields();
            // _UpdateLotDependentFields may already have added LotNumber, so it is removed first
            // to keep a single entry before it is re-added.
            mValidatables.Remove(LotNumber);

            if (_IsLotEntryRequired())
            {
                mValidatables.Add(LotNumber);
                LotNumber.Validate();

                // A lot number typed before the item existed is verified now against this item.
                if (!string.IsNullOrWhiteSpace(LotNumber.Value))
                {
                    VerifyCommand.Execute(CylinderFieldType.LotNumber);
                }
            }

            // Goes through the setter, so the shelf-life rules are rebuilt when the requirement
            // changes.
            IsShelfLifeRequired = mItem.IsShelfLifeRequired;
            _ValidateFormatShelfLifeDate();

            _InitializeVolume();

            // Untagged mode starts with an empty volume and rechecks any quantity already typed;
            // tagged mode shows the item's SpecialFactor as the volume.
            if (IsUntaggedMode)
            {
                RaisePropertyChanged(() => IsVolumeRequired);

                Volume.Value = string.Empty;
                SaveVolume();
                mItem.IsShelfLifeRequired = false;

                // Triggered on entry if quantity has been previously validated
                ValidateQuantity();
            }
            else
            {
                Volume.Value = item.SpecialFactor.ToStringUsingDecimalPlaces(item.DecimalsInVolume);
                SaveVolume();
            }

            SaveCommand.RaiseCanExecuteChanged();
        }

        private void _LoadVendor(Vendor vendor)
        {
            mVendor = vendor;

            // The vendor number field shows the loaded vendor's number, not the typed text.
            VendorNumber.Value = vendor.VendorNumber.NullTrim();
            VendorName = vendor.VendorName.NullTrim();

            /* Since vendors are hierarchical, the scanned one could end up being different from the one actually
             being recorded, which is why the external verification property is handled here instead of in the
             initialization. */
            VendorNumber.ValidatedExternally = true;
        }

        private void _LoadWorkflowState(CylinderWorkflowState state)
        {
            mWorkFlowState = state;
            // Passing a null error clears any WorkFlowState error.
            _HandleErrors(new[] { CylinderFieldType.WorkFlowState }, new ErrorInfo[] { null });
            RaisePropertyChanged(() => WorkFlowState);
        }

        private async Task<bool> _Save()
        {
            var success = false;
            var intQuantity = Convert.ToInt32(Quantity);
            var cylinder = _ToCylinder();
            // The receive call is started before the loading dialog appears and awaited
            // afterwards.
            var predtask01 = CylinderManager.ReceiveFromVendor(cylinder, intQuantity);
            UserDialogs.ShowLoading("Receiving cylinder...");

            var result = await predtask01;

            if (result.Success)
            {
                // A successful receive is written to local history and shown in the list even when
                // the later replenish step fails.
                var receiveFromVendor = new ReceiveFromVendor
                {
                    Id = Guid.NewGuid(),
                    Supplier = cylinder.Supplier,
                    Part = cylinder.Part,
                    Location = cylinder.Location,
                    Quantity = intQuantity,
                    TransactionDateTime = DateTime.Now,
                    VendorCode = VendorNumber.Value,
                    VendorName = VendorName
                };

                ReceiveFromVendorDataAccess.Save(receiveFromVendor);
                ListItems.Add(new ReceiveFromVendorViewModel(receiveFromVendor));

                // When configured, inventory is replenished at the item's first inventory location
                // with the same quantity and the current volume.
                if (StaticConfiguration.Cylinder.DoUpdateInventoryFromRFRecv)
                {
                    var predtask02 = await CylinderManager.ReplenishQuantities(new List<ReplenishQuantity>
                    {
                        new ReplenishQuantity
                        {
                            InventoryLocationId = mItem.Locations.First().InventoryLocationId,
                            Quantity = Convert.ToInt32(Quantity),
                            Volume = Convert.ToDecimal(Volume.Value)
                        }
                    }, InventoryAuditTransactionType.TePReceive);

                    // The loading dialog is hidden on every path, and the method returns true only
                    // when the receive and, if configured, the replenish both succeed.
                    UserDialogs.HideLoading();
                    if (predtask02.Success)
                    {
                        success = true;
                    }
                    else
                    {
                        DialogManager.Show(new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Message = $"Replenish quantities error: {predtask02.Message}",
                            Title = "Error Replenishing Quantities"
                        });
                    }
                }
                else
                {
                    success = true;
                    UserDialogs.HideLoading();
                }

                FinalizeListItems();
            }
            else
            {
                UserDialogs.HideLoading();
                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Message = $"Fill cylinder error: {result.Message}",
                    Title = "Error Filling Cylinder"
                });
            }

            return success;
        }

        private async Task<Result<List<Vendor>>> _SearchVendors()
        {
            // The search uses the formatted vendor number, and the formatted text is written back
            // to the field on the main thread.
            var formattedVendorNumber = DataFormatter.FormatVendor(VendorNumber.Value);
            var predtask01 = PayablesManager.SearchVendors(new Vendor
            {
                VendorNumber = formattedVendorNumber
            });

            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                VendorNumber.Value = formattedVendorNumber;
            });

            // The loading dialog covers only the wait for the search result.
            UserDialogs.ShowLoading("Searching for vendor...");
            Result<List<Vendor>> predtask02 = await predtask01;
            UserDialogs.HideLoading();
            return predtask02;
        }

        private void _SetLocation(Location location)
        {
            mLocation = location;

            // With an item required, the description is recomputed so it clears when the loaded
            // item's location no longer matches.
            if (IsItemRequired)
            {
                _UpdateItemFields();
            }

            RaisePropertyChanged(() => Location);
        }

        private Cylinder _ToCylinder()
        {
            // When the receiving location is required, its id and code are used. Otherwise the id
            // comes from the item's first inventory location, null with no item or no locations,
            // and the code from mLocation.
            return new Cylinder
            {
                InventoryLocationId = IsLocationRequired
                    ? mReceivingLocation.LocationId
                    : mItem != null && mItem.Locations.HasData()
                        ? mItem.Locations.First().InventoryLocationId
                        : (Guid?)null,
                Location = IsLocationRequired ? mReceivingLocation.LocationCode : mLocation.LocationCode,
                LotExpirationDate = IsLotExpirationDateRequired ? mGasLot.ExpirationDate : (DateTime?)null,
                GasLotNumber = LotNumber.Value.NullTrim(),
                Part = mItem?.Part,
                IsShelfLifeRequired = mItem?.IsShelfLifeRequired ?? false,
                ShelfLifeExpirationDate = mSavedShelfLifeDate,
                Supplier = mItem?.Supplier,
                Vendor = mVendor,
                CylinderVolume = Convert.ToDecimal(Volume.Value),
                WorkflowState = mWorkFlowState,
                IsVolumeRequired = _IsVolumeRequired(false)
            };
        }

        /// <summary>
        /// The lot lookup is scoped to the item's supplier and part and to the current location,
        /// with a progress message while it runs.
        /// </summary>
        private async Task<Result<Lot>> _TryRetrieveGasLotNumber()
        {
            return await DialogManager.AwaitTask(() =>
                    InventoryManager.SearchLot(mItem.Supplier, mItem.Part, mLocation.LocationCode, LotNumber.Value),
                "Searching for lot number...");
        }

        private async Task<Result<List<Inventory>>> _TryRetrieveItem()
        {
            // Searches the current location for items matching the search text, allowing multiple
            // matches.
            return await DialogManager.AwaitTask(() =>
                    InventoryManager.SearchInventoryLocations(new Inventory
                    {
                        SearchText = SearchText.Value,
                        Locations = new List<InventoryLocation>
                        {
                            new InventoryLocation
                            {
                                Location = mLocation.LocationCode
                            }
                        },
                        RetrieveMatchingInventoryType = RetrieveMatchingInventoryType.MultipleMatch
                    }),
                "Searching for item...");
        }

        private void _UpdateItemFields()
        {
            // The description is shown only for a loaded item whose first location matches the
            // current location and whose search text is valid.
            if (mItem != null && mItem.Locations.HasData() && SearchText.IsValid &&
                mItem.Locations[0].Location.Matches(mLocation.LocationCode))
            {
                ItemDescription = mItem.Description;

                // Without expanded lot tracking, the lot field follows the item: it shows
                // mGasLot's number on a match and is cleared otherwise.
                if (!StaticConfiguration.Order.IsExpandedLotTrackingEnabled && LotNumber != null)
                {
                    LotNumber.Value = mGasLot.LotNumber;
                }
            }
            else
            {
                ItemDescription = string.Empty;

                if (!StaticConfiguration.Order.IsExpandedLotTrackingEnabled && LotNumber != null)
                {
                    LotNumber.Value = string.Empty;
                }
            }
        }

        private void _UpdateLotDependentFields()
        {
            // Both lot fields lose their rules and tracking first, so requirements from a previous
            // item do not linger.
            mValidatables.Remove(LotNumber);
            LotNumber.ValidationRules.Clear();
            LotNumber.RequiresExternalValidation = false;

            mValidatables.Remove(LotExpirationDate);
            LotExpirationDate.ValidationRules.Clear();
            LotExpirationDate.RequiresExternalValidation = false;

            // The expiration is required only with expanded tracking and a non-empty lot number;
            // for example, lot "L1" requires it, while an empty lot clears the expiration text.
            IsLotExpirationDateRequired = StaticConfiguration.Order.IsExpandedLotTrackingEnabled &&
                                          !string.IsNullOrEmpty(LotNumber.Value);

            if (_IsLotEntryRequired())
            {
                LotNumber.ValidationRules.Add(new IsNonBlankValidRule<string>());
                LotNumber.RequiresExternalValidation = true;
                mValidatables.Add(LotNumber);
            }

            LotNumber.Validate();

            if (IsLotExpirationDateRequired)
            {
                LotExpirationDate.ValidationRules.Add(new IsDateNonBlankValidRule<string>());
                LotExpirationDate.ValidationRules.Add(
                    new IsDateValidRule<string>(MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.LotExpirationDateFormats));
                mValidatables.Add(LotExpirationDate);

                // Existing expiration text is reformatted into mGasLot as soon as the field
                // becomes required.
                _ValidateFormatLotExpirationDate();
            }
            else
            {
                LotExpirationDate.Value = string.Empty;
            }

            LotExpirationDate.Validate();

            SaveCommand.RaiseCanExecuteChanged();
        }

        private void _ValidateFormatLotExpirationDate()
        {
            // Only a value that passes the rules is parsed with the lot expiration formats,
            // reformatted with "d" and stored in mGasLot.
            if (LotExpirationDate.IsValid)
            {
                LotExpirationDate.Value.TryParseDate(MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.LotExpirationDateFormats, out var date);
                LotExpirationDate.Value = date.ToString("d");

                mGasLot.ExpirationDate = date;

                // An item that needs shelf life takes the lot expiration as its shelf-life date.
                if (mItem?.IsShelfLifeRequired ?? false)
                {
                    ShelfLifeDate.Value = LotExpirationDate.Value;
                    _ValidateFormatShelfLifeDate();
                }

                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        private void _ValidateFormatShelfLifeDate()
        {
            // A valid value is parsed with the shelf-life formats, kept in mSavedShelfLifeDate and
            // redisplayed in short date form; the Save button is requeried in every case.
            if (ShelfLifeDate.IsValid)
            {
                ShelfLifeDate.Value.TryParseDate(MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ShelfLifeDateFormats, out var date);
                mSavedShelfLifeDate = date;

                ShelfLifeDate.Value = date.ToString("d");
            }

            SaveCommand.RaiseCanExecuteChanged();
        }

        protected override List<ReceiveFromVendorViewModel> GetFilteredListItems()
        {
            // A row matches when the filter text appears, ignoring case, in its
            // supplier-part-location, quantity, time or vendor column.
            return ListItems.Where(
                    item =>
                        item.SupplierPartLocation.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) ||
                        item.Quantity.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) ||
                        item.Time.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) ||
                        item.Vendor.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase))
                .ToList();
        }
        #endregion
    }
}
