/*
 * Backs a cylinder data-entry page: it holds the entered values (item search text, location, lot
 * number and dates, manufacturer code and serial number, volume, workflow state) and validates
 * each one as it changes. Failures are kept per field in the Errors dictionary through
 * HandleError. Commands from the view pass an ActionLockCoordinator gate, then either navigate to
 * scanning, list or picker pages or call Verify. Verify runs service lookups behind a busy dialog
 * and hands each Result to a _Handle... method. Values coming back enter through the Load...
 * methods, which push them into the shared CylinderViewModel and refresh the lot-dependent flags.
 * Initialize must run before any setter, because setters read Errors, CylinderViewModel and the
 * date objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.Validation.Cylinder;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Validation;
using IxreVio.Tims.Models;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Abstract base for the cylinder pages. Subclasses can override the virtual requirement flags
    /// (IsManufacturerCodeRequired, RequireTagIdItem, RequireQuantityControlledItem,
    /// IsVolumeRequired, IsShelfLifeRequired) and the Load/Verify/Execute methods. They must supply
    /// SaveCommand, because ValidateAndFormatManufacturerDate calls RaiseCanExecuteChanged on it.
    /// </summary>
    public abstract class BaseCylinderPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        /// <summary>
        /// Services are held as LazyDependency wrappers and are only reached through their Value in
        /// the matching protected properties near the end of the class.
        /// </summary>
        private readonly LazyDependency<IConfigurationManager> mConfigurationManager = new LazyDependency<IConfigurationManager>();
        private readonly LazyDependency<ICylinderManager> mCylinderManager = new LazyDependency<ICylinderManager>();
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
        private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();
        private readonly LazyDependency<IReferenceDataManager> mReferenceDataManager = new LazyDependency<IReferenceDataManager>();
        private readonly LazyDependency<ITruckDataAccess> mTruckDataAccess = new LazyDependency<ITruckDataAccess>();

        private TimsRelayCommand<object> mDatePickerCommand;
        /// <summary>
        /// Shared by the DateTime property and CalculateThePickerDate. The latter writes this field
        /// directly, so computing the picker's start value does not trigger SetDatesFromDateTime.
        /// </summary>
        private DateTime mDateTime;
        private TimsRelayCommand<object> mDisplayErrorCommand;
        /// <summary>
        /// The next three flags are mirrored into CylinderViewModel by their setters, so the page
        /// and the cylinder model stay in step.
        /// </summary>
        private bool mIsExchange;
        private bool mIsLotExpirationDateRequired;
        private bool mIsLotNumberRequired;
        private bool mIsLotNumberVisible;
        /// <summary>
        /// Set in LoadCylinder from whether the loaded cylinder already had a manufacturer serial
        /// number, and set to true when a manufacturer search finds no cylinder.
        /// </summary>
        private bool mIsMfgVerified;
        private bool mIsPlus;
        private bool mIsStar;
        private bool mIsWorkflowDisabled;
        private string mItemDescription;
        private Location mLocation;
        private string mLotExpirationDate;
        private string mLotNumber;
        private string mManufacturerCode;
        private ValidatableObject<string> mManufacturersDate;
        private string mManufacturerSerialNumber;
        private ValidatableObject<string> mRetestDate;
        private TimsRelayCommand<object> mScanBarcodeCommand;
        private TimsRelayCommand<object> mSearchCommand;
        private string mSearchText;
        /// <summary>
        /// True between the first and second pass of the double-entry serial number check in
        /// Verify. While it is set, ManufacturerSerialNumber stores no error of its own, and
        /// scanned values go to VerifiedSerialNumber.
        /// </summary>
        private bool mSerialNumberNeedsVerification;
        private ValidatableObject<string> mShelfLifeDate;
        private string mVerifiedSerialNumber;
        private TimsRelayCommand<object> mVerifyCommand;
        private string mVolume;
        private string mWorkFlowState;
        /// <summary>
        /// Counts Verify passes for a changed manufacturer serial number when double entry is on.
        /// One means the first entry is waiting for confirmation, and the second pass resets it to
        /// zero.
        /// </summary>
        private int mVerifyCount;

        /// <summary>
        /// Names the date field the picker is serving. DatePickerCommand sets it, and both
        /// CalculateThePickerDate and SetDatesFromDateTime switch on it to choose which field to
        /// read or write.
        /// </summary>
        protected CylinderFieldType DateType;

        protected BaseCylinderPageViewModel()
        {
        }

        /// <summary>
        /// Read from static application configuration on each access; subclasses may override it.
        /// </summary>
        public virtual bool AllowLocationEntry
        {
            get { return StaticConfiguration.Application.DoAllowLocationEntry; }
        }

        public BarcodeScanType BarcodeScanType { get; set; }

        /// <summary>
        /// Exposes CalculateThePickerDate as a delegate, so the view can ask for the picker's
        /// initial date at the moment it opens, after DateType has been set.
        /// </summary>
        public Func<DateTime> CalculatePickerDate
        {
            get { return CalculateThePickerDate; }
        }

        /// <summary>
        /// Only distributor-owned or exchange-owned cylinders can be exchanged. LoadCylinder raises
        /// change notifications for this after loading, since it depends on
        /// CylinderViewModel.OwnershipType.
        /// </summary>
        public bool CanExchangeCylinder
        {
            get { return IsCylinderDistributorOwned || IsCylinderExchangeOwned; }
        }

        public CylinderViewModel CylinderViewModel { get; set; }

        public TimsRelayCommand<object> DatePickerCommand
        {
            get
            {
                // Created on first access. The command only records which date field the picker is
                // for. The chosen date comes back through the DateTime setter, which routes it by
                // DateType.
                return mDatePickerCommand
                       ?? (mDatePickerCommand = new TimsRelayCommand<object>(
                           dateType =>
                           {
                               // The body runs only when the coordinator lets the action execute.
                               // The delayed unlock then re-enables the command after two seconds,
                               // so repeated taps in between are ignored.
                               if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mDatePickerCommand.Name)))
                               {
                                   DateType = (CylinderFieldType) dateType;
                                   ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mDatePickerCommand.Name), new TimeSpan(0, 0, 2));
                               }
                           }));
            }
        }

        /// <summary>
        /// Setting a date copies it into the field named by DateType and validates it. For example,
        /// with DateType RetestDate, a picked date of 14 February is written as short-date text and
        /// then snapped to the first or last day of the month by ValidateAndFormatRetestDate.
        /// </summary>
        public DateTime DateTime
        {
            get { return mDateTime; }
            set
            {
                Set(ref mDateTime, value);
                SetDatesFromDateTime();
            }
        }

        public TimsRelayCommand<object> DisplayErrorCommand
        {
            get
            {
                // Shows the stored error for the field passed as the parameter. When no error is
                // stored for that field, nothing is shown, but the action is still unlocked with
                // the default delay.
                return mDisplayErrorCommand
                       ?? (mDisplayErrorCommand = new TimsRelayCommand<object>(
                           errorType =>
                           {
                               var fieldType = (CylinderFieldType) errorType;
                               if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mDisplayErrorCommand.Name)))
                               {
                                   ErrorInfo error;
                                   if (Errors.TryGetValue(fieldType, out error))
                                   {
                                       DialogManager.Show(new DialogMessage
                                                          {
                                                              ButtonAcceptText = "OK",
                                                              Message = error.Description,
                                                              Title = error.Title
                                                          });
                                   }
                                   ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mDisplayErrorCommand.Name));
                               }
                           },
                           "Command"));
            }
        }

        public ValidatableObject<string> DotNumber { get; set; }

        /// <summary>
        /// Keyed by field, with at most one error per field. Initialize and LoadCylinder replace it
        /// with an empty dictionary, and HandleError is the only writer apart from the direct
        /// removal in RefreshLotDependentInformation.
        /// </summary>
        public Dictionary<CylinderFieldType, ErrorInfo> Errors { get; set; }
        /// <summary>
        /// These ownership and site shortcuts read CylinderViewModel directly and throw if it has
        /// not been created by Initialize yet.
        /// </summary>
        public bool IsCylinderAtCustomerSite => CylinderViewModel.IsCylinderAtCustomerSite;
        public bool IsCylinderAtVendorSite => CylinderViewModel.IsCylinderAtVendorSite;
        public bool IsCylinderCustomerOwned => CylinderViewModel.OwnershipType == CylinderOwnershipTypes.CustomerOwned;
        public bool IsCylinderDistributorOwned => CylinderViewModel.OwnershipType == CylinderOwnershipTypes.DistributorOwned;
        public bool IsCylinderExchangeOwned => CylinderViewModel.OwnershipType == CylinderOwnershipTypes.ExchangeOwned;
        public bool IsCylinderVendorOwned => CylinderViewModel.OwnershipType == CylinderOwnershipTypes.VendorOwned;

        public bool IsExchange
        {
            get { return mIsExchange; }
            set
            {
                Set(ref mIsExchange, value);
                CylinderViewModel.IsExchange = value;
            }
        }

        public bool IsLotExpirationDateRequired
        {
            get { return mIsLotExpirationDateRequired; }
            set { Set(ref mIsLotExpirationDateRequired, value); }
        }

        public bool IsLotNumberRequired
        {
            get { return mIsLotNumberRequired; }
            set { Set(ref mIsLotNumberRequired, value); }
        }

        public bool IsLotNumberVisible
        {
            get { return mIsLotNumberVisible; }
            set { Set(ref mIsLotNumberVisible, value); }
        }

        /// <summary>
        /// False here, so a blank manufacturer code is accepted unless a subclass overrides this.
        /// </summary>
        public virtual bool IsManufacturerCodeRequired
        {
            get { return false; }
        }

        public bool IsMfgVerified
        {
            get { return mIsMfgVerified; }
            set { Set(ref mIsMfgVerified, value); }
        }

        public bool IsPlus
        {
            get { return mIsPlus; }
            set
            {
                Set(ref mIsPlus, value);
                CylinderViewModel.IsPlus = value;
            }
        }

        public virtual bool IsShelfLifeRequired
        {
            get { return CylinderViewModel.IsShelfLifeRequired; }
        }

        public bool IsStar
        {
            get { return mIsStar; }
            set
            {
                Set(ref mIsStar, value);
                CylinderViewModel.IsStar = value;
            }
        }

        public bool IsUsingCameraAsScanner => ViewModelHelper.IsUsingCameraAsScanner;

        /// <summary>
        /// Volume is required when either configuration switch is on and the cylinder has the
        /// matching trait: volume counted in quantity, or a variable-volume gas. CoerceVolume
        /// copies this result into CylinderViewModel.IsVolumeRequired.
        /// </summary>
        public virtual bool IsVolumeRequired
        {
            get
            {
                return (StaticConfiguration.Cylinder.DoRespectVolumeInQuantity && CylinderViewModel.Cylinder.IsVolumeInQuantity) ||
                       (StaticConfiguration.Cylinder.DoEnterVolumeForVariableVolumeGases && CylinderViewModel.Cylinder.IsVariableVolumeGas);
            }
        }

        public bool IsWorkflowDisabled
        {
            get { return mIsWorkflowDisabled; }
            set { Set(ref mIsWorkflowDisabled, value); }
        }

        public string ItemDescription
        {
            get { return mItemDescription; }
            set { Set(ref mItemDescription, value); }
        }

        /// <summary>
        /// Empty when no location is set; otherwise the location code and description joined by " -
        /// ". SetLocation and LoadCylinder raise the change for it, because it has no setter.
        /// </summary>
        public string Location
        {
            get { return mLocation == null ? string.Empty : StringExtensions.NullTrim(mLocation.LocationCode) + " - " + StringExtensions.NullTrim(mLocation.Description); }
        }

        public string LotExpirationDate
        {
            get { return mLotExpirationDate; }
            set { Set(ref mLotExpirationDate, value); }
        }

        /// <summary>
        /// After storing the value, records a lot number error when a lot is required and the value
        /// is blank or does not match CylinderViewModel.GasLotNumber. Otherwise it clears the
        /// error. Callers that adopt a lot set GasLotNumber first, so this check passes.
        /// </summary>
        public string LotNumber
        {
            get { return mLotNumber; }
            set
            {
                Set(ref mLotNumber, value);
                HandleError(CylinderFieldType.LotNumber,
                            IsLotNumberRequired &&
                            (string.IsNullOrEmpty(LotNumber) || !mLotNumber.Matches(CylinderViewModel.GasLotNumber))
                                ? ErrorInfo.ToInvalidLotNumber(LotNumber)
                                : null);
            }
        }

        /// <summary>
        /// Records an error when the code does not match CylinderViewModel's manufacturer code, or
        /// when a code is required and the value is blank. Before CylinderViewModel exists, the
        /// null-conditional comparison yields null, which is not true, so only the required check
        /// can fail.
        /// </summary>
        public string ManufacturerCode
        {
            get { return mManufacturerCode; }
            set
            {
                Set(ref mManufacturerCode, value);
                HandleError(CylinderFieldType.ManufacturersCode,
                            !CylinderViewModel?.ManufacturerCode.Matches(mManufacturerCode) == true ||
                            (IsManufacturerCodeRequired && string.IsNullOrWhiteSpace(mManufacturerCode))
                                ? ErrorInfo.ToInvalidMfgCode(mManufacturerCode)
                                : null);
            }
        }

        public ValidatableObject<string> ManufacturersDate
        {
            get { return mManufacturersDate; }
            set { Set(ref mManufacturersDate, value); }
        }

        /// <summary>
        /// While a verification entry is pending, the setter passes a null error and so clears any
        /// serial number error. Otherwise a blank value, or one that does not match
        /// CylinderViewModel's serial number, records an invalid serial number error.
        /// </summary>
        public string ManufacturerSerialNumber
        {
            get { return mManufacturerSerialNumber; }
            set
            {
                Set(ref mManufacturerSerialNumber, value);
                ErrorInfo error = null;
                if(!SerialNumberNeedsVerification && (string.IsNullOrWhiteSpace(mManufacturerSerialNumber) || !CylinderViewModel?.ManufacturerSerialNumber.Matches(mManufacturerSerialNumber) == true)) error = ErrorInfo.ToInvalidMfgSerialNumber(mManufacturerSerialNumber);
                HandleError(CylinderFieldType.ManufacturersSerialNumber, error);
            }
        }

        /// <summary>
        /// These two flags are passed to the scanning page, the inventory list page and
        /// ValidateInventorySearchResults to filter which items are acceptable. By default tag-ID
        /// items are required and quantity-controlled items are not.
        /// </summary>
        public virtual bool RequireQuantityControlledItem
        {
            get { return false; }
        }

        public virtual bool RequireTagIdItem
        {
            get { return true; }
        }

        public ValidatableObject<string> RetestDate
        {
            get { return mRetestDate; }
            set { Set(ref mRetestDate, value); }
        }

        /// <summary>
        /// Has no default; a subclass must assign it before any manufacturer date validation runs.
        /// </summary>
        public virtual TimsRelayCommand SaveCommand { get; set; }

        public TimsRelayCommand<object> ScanBarcodeCommand
        {
            get
            {
                // On the success path the lock is left held here. ExecuteScanBarcode releases it
                // only when it refuses to navigate.
                return mScanBarcodeCommand
                       ?? (mScanBarcodeCommand = new TimsRelayCommand<object>(fieldType =>
                       {
                           if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mScanBarcodeCommand.Name)))
                           {
                               ExecuteScanBarcode((CylinderFieldType) fieldType);
                           }
                       }));
            }
        }

        public TimsRelayCommand<object> SearchCommand
        {
            get
            {
                return mSearchCommand
                       ?? (mSearchCommand = new TimsRelayCommand<object>(fieldType =>
                       {
                           if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name)))
                           {
                               ExecuteSearch((CylinderFieldType) fieldType);
                           }
                       }));
            }
        }

        /// <summary>
        /// Any change re-checks whether the search text still matches the item held in
        /// CylinderViewModel at the current location, and sets ItemDescription and the SupplierPart
        /// error to match.
        /// </summary>
        public string SearchText
        {
            get { return mSearchText; }
            set
            {
                var previousSearchText = mSearchText;
                Set(ref mSearchText, value);
                _UpdateItemFields(previousSearchText);
            }
        }

        public bool SerialNumberNeedsVerification
        {
            get { return mSerialNumberNeedsVerification; }
            set { Set(ref mSerialNumberNeedsVerification, value); }
        }

        public ValidatableObject<string> ShelfLifeDate
        {
            get { return mShelfLifeDate; }
            set { Set(ref mShelfLifeDate, value); }
        }

        /// <summary>
        /// Offered to the workflow state picker page. Initialize, LoadCylinder and LoadItem rebuild
        /// it from configuration.
        /// </summary>
        public List<CylinderWorkflowState> ValidWorkflowStates { get; set; }

        /// <summary>
        /// Each assignment stores a serial number error in its verification form, including the
        /// reset to empty in Verify's second pass. That entry is replaced the next time
        /// ManufacturerSerialNumber is set outside verification.
        /// </summary>
        public string VerifiedSerialNumber
        {
            get { return mVerifiedSerialNumber; }
            set
            {
                Set(ref mVerifiedSerialNumber, value);
                HandleError(CylinderFieldType.ManufacturersSerialNumber,
                            ErrorInfo.ToInvalidMfgSerialNumber(VerifiedSerialNumber, true));
            }
        }

        public TimsRelayCommand<object> VerifyCommand
        {
            get
            {
                // The lambda is async: it awaits Verify, including any service lookup, before
                // unlocking with the default delay. The inventory result handler releases the same
                // lock earlier, before it loads the found item.
                return mVerifyCommand
                       ?? (mVerifyCommand = new TimsRelayCommand<object>(async fieldType =>
                       {
                           if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mVerifyCommand.Name)))
                           {
                               await Verify((CylinderFieldType) fieldType);
                               ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mVerifyCommand.Name));
                           }
                       }));
            }
        }

        public string Volume
        {
            get { return mVolume; }
            set
            {
                // Only text that passes the length and decimals check for
                // CylinderViewModel.DecimalsInVolume is stored. A rejected edit is dropped, and
                // the change notification makes the bound view show the previous value again.
                if (MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ValidateVolumeLength(value, CylinderViewModel.DecimalsInVolume) == null)
                {
                    Set(ref mVolume, value);
                }
                else
                {
                    RaisePropertyChanged(() => Volume);
                }
            }
        }

        public string WorkFlowState
        {
            get { return mWorkFlowState; }
            set
            {
                Set(ref mWorkFlowState, value);
                // An empty workflow state always records an error; any non-empty text clears it.
                HandleError(CylinderFieldType.WorkFlowState,
                            string.IsNullOrEmpty(mWorkFlowState) ? ErrorInfo.ToInvalidWorkFlowState() : null);
            }
        }

        /// <summary>
        /// Asks CylinderManager for the picker's starting date from the current text of the field
        /// named by DateType. The shelf-life case also passes whether shelf life is required. For
        /// any other DateType the previous mDateTime is returned unchanged.
        /// </summary>
        public virtual DateTime CalculateThePickerDate()
        {
            switch (DateType)
            {
                case CylinderFieldType.ShelfLifeDate:
                    mDateTime = CylinderManager.CalculateDatePickerInitialValue(DateType,
                                                                                ShelfLifeDate.Value,
                                                                                CylinderViewModel.IsShelfLifeRequired);
                    break;
                case CylinderFieldType.LotNumberExpirationDate:
                    mDateTime = CylinderManager.CalculateDatePickerInitialValue(DateType, LotExpirationDate);
                    break;
                case CylinderFieldType.ManufacturersDate:
                    mDateTime = CylinderManager.CalculateDatePickerInitialValue(DateType, ManufacturersDate.Value);
                    break;
                case CylinderFieldType.RetestDate:
                    mDateTime = CylinderManager.CalculateDatePickerInitialValue(DateType, RetestDate.Value);
                    break;
            }

            return mDateTime;
        }

        /// <summary>
        /// When volume is required and the text validates, it is parsed with the configured number
        /// of decimals into CylinderViewModel.CylinderVolume. It is then written back through the
        /// Volume setter in general format, so the text shown matches the stored decimal. When
        /// volume is not required, the volume error is cleared.
        /// </summary>
        public void CoerceVolume()
        {
            ErrorInfo error = null;
            CylinderViewModel.IsVolumeRequired = IsVolumeRequired;
            if (IsVolumeRequired)
            {
                var validationViolation = MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ValidateVolume(mVolume);
                if (validationViolation == null)
                {
                    CylinderViewModel.CylinderVolume = mVolume.ToDecimal(Convert.ToInt32(CylinderViewModel.DecimalsInVolume));
                    Volume = CylinderViewModel.CylinderVolume.ToString("G");
                }
                else
                {
                    error = new ErrorInfo("Volume Validation", validationViolation.ViolationMessage);
                }
            }

            HandleError(CylinderFieldType.Volume, error);
        }

        /// <summary>
        /// Records BarcodeScanType before navigating, because LoadScanResult uses it to decide how
        /// to cast and route the scan result. All three manufacturer fields share one scan type,
        /// and their result goes to LoadMfgSerialNumber. Field types not listed do nothing and
        /// leave success true.
        /// </summary>
        public virtual void ExecuteScanBarcode(CylinderFieldType fieldType)
        {
            var success = true;
            switch (fieldType)
            {
                case CylinderFieldType.SupplierPart:
                    // An item scan needs a location, because the scanning page searches items at
                    // that location code.
                    if (mLocation == null)
                    {
                        DialogManager.Show(new DialogMessage
                                           {
                                               ButtonAcceptText = "OK",
                                               Message = "Non-blank location required",
                                               Title = "Location Validation"
                                           });
                        success = false;
                    }
                    else
                    {
                        BarcodeScanType = BarcodeScanType.Item;
                        NavigateForward(DestinationMappings.ScanningPage,
                                        new ScanningPageModel
                                        {
                                            BarcodeScanType = BarcodeScanType.Item,
                                            Location = mLocation.LocationCode,
                                            RequireTagIdItem = RequireTagIdItem,
                                            RequireQuantityControlledItem = RequireQuantityControlledItem
                                        });
                    }
                    break;
                // Lot scans search within the supplier, part and location already held in
                // CylinderViewModel, so an item must be loaded for the scan to find anything
                // useful.
                case CylinderFieldType.LotNumber:
                    BarcodeScanType = BarcodeScanType.GasLotNumber;
                    NavigateForward(DestinationMappings.ScanningPage,
                                    new ScanningPageModel
                                    {
                                        BarcodeScanType = BarcodeScanType.GasLotNumber,
                                        Location = CylinderViewModel.Location,
                                        Supplier = CylinderViewModel.Supplier,
                                        Part = CylinderViewModel.Part
                                    });
                    break;
                case CylinderFieldType.ManufacturersCode:
                case CylinderFieldType.ManufacturersSerialNumber:
                case CylinderFieldType.ManufacturersSerialNumberVerify:
                    BarcodeScanType = BarcodeScanType.MfgSerialNumber;
                    NavigateForward(DestinationMappings.ScanningPage,
                                    new ScanningPageModel
                                    {
                                        BarcodeScanType = BarcodeScanType.MfgSerialNumber,
                                        Location = string.Empty
                                    });
                    break;
            }

            if(!success) ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mScanBarcodeCommand.Name));
        }

        /// <summary>
        /// The order matters. Errors must exist before SetLocation, because SetLocation clears
        /// LotNumber and re-evaluates the item, and both call HandleError. ValidatableObjects must
        /// exist before _InitializeDotNumber appends to it. The default location must be set, and
        /// must be non-null, before the new Cylinder copies its code.
        /// </summary>
        public virtual void Initialize()
        {
            Errors = new Dictionary<CylinderFieldType, ErrorInfo>();

            _InitializeManufacturersDate();
            _InitializeRetestDate();
            _InitializeShelfLifeDate();

            // ShelfLifeDate is not in this list. DotNumber joins it only in the modes checked by
            // _InitializeDotNumber.
            ValidatableObjects = new List<IValidatable> { ManufacturersDate, RetestDate };
            _InitializeDotNumber();

            // SearchText is still empty at this point, so SetLocation records a SupplierPart error
            // until an item is entered.
            SetLocation(InventoryManager.ResolveCylinderDefaultLocation(), false);

            CylinderViewModel = new CylinderViewModel(new Cylinder
                                                      {
                                                          Location = mLocation.LocationCode
                                                      });

            ValidWorkflowStates = ConfigurationManager.ResolveCylinderDefaultWorkflowStates();
        }

        /// <summary>
        /// A lot number is required only for lot-tracked items whose workflow state shows the lot
        /// field (see WorkFlowAllowsLot).
        /// </summary>
        public virtual bool IsLotEntryRequired()
        {
            return CylinderViewModel.IsLotTracked && IsLotNumberVisible;
        }

        /// <summary>
        /// Loads a cylinder into every page field. Each assignment goes through its setter, so
        /// validation errors are rebuilt against the new cylinder. ResetCylinder runs first so
        /// these comparisons use the new cylinder's values. At the end, all derived flags are
        /// announced to the view.
        /// </summary>
        public virtual void LoadCylinder(Cylinder cylinder)
        {
            Errors = new Dictionary<CylinderFieldType, ErrorInfo>();

            CylinderViewModel.ResetCylinder(cylinder);

            // When configuration says the tag matches the serial number and the cylinder has no
            // serial number, its barcode is shown as the serial number instead.
            if(StaticConfiguration.Cylinder.DoesTagMatchesSerialNumber &&
               string.IsNullOrEmpty(cylinder.ManufacturerSerialNumber))
            {
                ManufacturerSerialNumber = cylinder.Barcode;
            }
            else
            {
                ManufacturerSerialNumber = cylinder.ManufacturerSerialNumber;
            }
            ManufacturerCode = cylinder.ManufacturerCode;
            // Based on the cylinder's own serial number, so a barcode fallback does not count as
            // verified.
            IsMfgVerified = !string.IsNullOrEmpty(cylinder.ManufacturerSerialNumber);

            // With no supplier there is no item, so the search text is cleared and the configured
            // default location is used for both the page and CylinderViewModel.
            if(string.IsNullOrEmpty(cylinder.Supplier))
            {
                SearchText = string.Empty;
                SetLocation(InventoryManager.ResolveCylinderDefaultLocation(), false);
                CylinderViewModel.Location = mLocation.LocationCode;
                RaisePropertyChanged(() => Location);
            }
            else
            {
                // A cylinder without a location gives SetLocation a null location, which leaves an
                // invalid-item error. SearchText is set after the location, so its item check sees
                // the new location.
                SetLocation(cylinder.Location == null ? null : LocationDataAccess.Select(cylinder.Location), false);
                SearchText = DataFormatter.FormatSupplierPart(cylinder.Supplier, cylinder.Part);
            }

            ItemDescription = StringExtensions.NullTrim(cylinder.ItemDescription);
            DotNumber.Value = StringExtensions.NullTrim(cylinder.DotNumber);
            IsPlus = cylinder.IsPlus;
            IsStar = cylinder.IsStar;
            IsWorkflowDisabled = cylinder.DisableWorkflow;
            LotNumber = StringExtensions.NullTrim(cylinder.GasLotNumber);

            // Replaces CylinderViewModel.Truck with the stored truck that has the same number.
            // When none matches, the existing truck object is kept. CylinderViewModel.Truck must
            // already be non-null.
            var truck = TruckDataAccess.SelectAll()
                                       .FirstOrDefault(candidate => candidate.TruckNumber == CylinderViewModel.Truck.TruckNumber);
            if(truck != null)
            {
                CylinderViewModel.Truck = truck;
            }
            // DateTime.MinValue and default(DateTime) are the same value. When there is no real
            // expiration date, this line leaves the previous LotExpirationDate text in place;
            // RefreshLotDependentInformation clears it below if an expiration date is not
            // required.
            if(cylinder.LotExpirationDate != null && cylinder.LotExpirationDate != DateTime.MinValue &&
               cylinder.LotExpirationDate != default(DateTime))
            {
                LotExpirationDate = cylinder.LotExpirationDate.Value.ToString("d");
            }
            // Shows the stored volume, or the item's special factor when the stored volume is
            // zero, formatted to the configured number of decimals.
            Volume = CylinderViewModel.CylinderVolume != 0
                             ? CylinderViewModel.CylinderVolume.ToString(CylinderViewModel.DecimalsInVolume, "", "")
                             : CylinderViewModel.SpecialFactor.ToString(CylinderViewModel.DecimalsInVolume, "", "");
            // Exchange-owned cylinders are always treated as exchanges. Other cylinders keep their
            // exchange flag only when configuration says to retain it.
            IsExchange = (cylinder.IsExchange && StaticConfiguration.Cylinder.DoRetainRfExchangeOwnership) ||
                         cylinder.OwnershipType == CylinderOwnershipTypes.ExchangeOwned;
            ShelfLifeDate.Value = cylinder.ShelfLifeExpirationDate != null &&
                                  cylinder.ShelfLifeExpirationDate != DateTime.MinValue &&
                                  cylinder.ShelfLifeExpirationDate != default(DateTime)
                                      ? cylinder.ShelfLifeExpirationDate.Value.ToString("d")
                                      : string.Empty;
            // The manufacture date is shown as month/year without a leading zero, so March 2015
            // becomes "3/2015".
            ManufacturersDate.Value = cylinder.OriginalManufactureDate == null
                                          ? string.Empty
                                          : string.Format("{0}/{1}",
                                                          cylinder.OriginalManufactureDate.Value.Month,
                                                          cylinder.OriginalManufactureDate.Value.Year);
            RetestDate.Value = cylinder.RetestDate == null
                                   ? string.Empty
                                   : cylinder.RetestDate.Value.ToString("d");
            // Three cases when the cylinder has a workflow. In bulk transfer mode an invalid state
            // is dropped in favour of the defaults. A cylinder not on file keeps its state text
            // with the default list. Otherwise the list comes from the cylinder's workflow, minus
            // customer-site and bill-of-lading-import states. If that lookup returns null, the
            // list is empty and WorkFlowState keeps its previous text.
            if(!string.IsNullOrEmpty(cylinder.Workflow))
            {
                if(!CylinderValidationEngine.ValidateWorkFlowState(cylinder.WorkflowState).Item1 && ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.BulkTransfer)
                {
                    ValidWorkflowStates = ConfigurationManager.ResolveCylinderDefaultWorkflowStates();
                    WorkFlowState = string.Empty;
                }
                else if(cylinder.CylinderState == CylinderState.NotOnFile && cylinder.WorkflowState != null)
                {
                    ValidWorkflowStates = ConfigurationManager.ResolveCylinderDefaultWorkflowStates();
                    WorkFlowState = StringExtensions.NullTrim(cylinder.WorkflowState.State) + " - " +
                                    StringExtensions.NullTrim(cylinder.WorkflowState.Description);
                }
                else
                {
                    ValidWorkflowStates = new List<CylinderWorkflowState>();
                    var cylinderWorkflowStates = ConfigurationManager.ResolveCylinderWorkflowStates(cylinder.Workflow,
                                                                                               cylinder.WorkflowState);
                    if(cylinderWorkflowStates != null)
                    {
                        ValidWorkflowStates = cylinderWorkflowStates.Item2
                                                  .Where(
                                                      state =>
                                                          state.StatusType != CylinderStatusType.CustomerSite &&
                                                          state.StatusType != CylinderStatusType.BillOfLadingImport)
                                                  .ToList();
                        WorkFlowState = StringExtensions.NullTrim(cylinderWorkflowStates.Item1.State) + " - " +
                                        StringExtensions.NullTrim(cylinderWorkflowStates.Item1.Description);
                    }
                }
            }
            else
            {
                ValidWorkflowStates = ConfigurationManager.ResolveCylinderDefaultWorkflowStates();
                WorkFlowState = string.Empty;
            }
            // Dates are only re-validated and reformatted here when configuration requires them,
            // or when the item needs shelf life; otherwise the loaded text is left as it is.
            if (StaticConfiguration.Cylinder.DoRequireRetestDate)
            {
                ValidateAndFormatRetestDate();
            }
            if (StaticConfiguration.Cylinder.DoRequireManufacturerDate)
            {
                ValidateAndFormatManufacturerDate();
            }
            ShelfLifeDate.ShouldValidate = CylinderViewModel.IsShelfLifeRequired;
            if(CylinderViewModel.IsShelfLifeRequired)
            {
                ValidateAndFormatShelfLifeDate();
            }

            // The DotNumber branch of Verify contains no await, so this call completes
            // synchronously even though its task is not awaited.
            Verify(CylinderFieldType.DotNumber);

            RefreshLotDependentInformation();
            CoerceVolume();

            RaisePropertyChanged(() => IsCylinderDistributorOwned);
            RaisePropertyChanged(() => IsCylinderCustomerOwned);
            RaisePropertyChanged(() => IsCylinderVendorOwned);
            RaisePropertyChanged(() => CanExchangeCylinder);
            RaisePropertyChanged(() => IsVolumeRequired);
            RaisePropertyChanged(() => IsShelfLifeRequired);
        }

        /// <summary>
        /// Only takes effect when the item, or its first location, differs from what
        /// CylinderViewModel holds, or the formatted supplier/part differs from SearchText.
        /// Rescanning the same item therefore leaves the entered dates and workflow untouched. The
        /// item must have at least one location.
        /// </summary>
        public virtual void LoadItem(Inventory item)
        {
            var supplierPart = DataFormatter.FormatSupplierPart(item.Supplier, item.Part);
            if(CylinderViewModel.IsNewItem(item.Supplier, item.Part, item.Locations.First().Location) ||
               !supplierPart.Matches(SearchText))
            {
                CylinderViewModel.SetItem(item);
                SearchText = supplierPart;
                ItemDescription = item.Description;
                SetLocation(LocationDataAccess.Select(item.Locations.First().Location), false);
                ShelfLifeDate.ShouldValidate = CylinderViewModel.IsShelfLifeRequired;
                if(!CylinderViewModel.IsShelfLifeRequired)
                {
                    ShelfLifeDate.Value = string.Empty;
                }
                else
                {
                    ValidateAndFormatShelfLifeDate();
                }
                // With workflow enabled, a new item clears the chosen state and offers the states
                // of the first location's cylinder workflow.
                if(!mIsWorkflowDisabled)
                {
                    CylinderViewModel.WorkflowState = null;
                    WorkFlowState = string.Empty;
                    ValidWorkflowStates =
                        ConfigurationManager.ResolveCylinderWorkflowStates(item.Locations.First().CylinderWorkflow);
                }
                RefreshLotDependentInformation();
                RaisePropertyChanged(() => IsShelfLifeRequired);
                RaisePropertyChanged(() => IsVolumeRequired);
                // A blank or "0" volume is seeded from the item's special factor; a volume the
                // user already entered is kept.
                if(IsVolumeRequired)
                {
                    if(string.IsNullOrWhiteSpace(mVolume) || mVolume == "0")
                    {
                        Volume = item.SpecialFactor.ToString(CylinderViewModel.DecimalsInVolume, "", "");
                        CoerceVolume();
                    }
                }
            }
        }

        /// <summary>
        /// GasLotNumber is set before LotNumber, so the LotNumber setter's match check succeeds and
        /// clears the lot error.
        /// </summary>
        public void LoadLot(Lot lot)
        {
            CylinderViewModel.GasLotNumber = lot.LotNumber;
            LotNumber = lot.LotNumber;

            if(lot.ExpirationDate != null && lot.ExpirationDate != DateTime.MinValue &&
               lot.ExpirationDate != default(DateTime))
            {
                LotExpirationDate = lot.ExpirationDate.Value.ToString("d");
                ValidateAndFormatLotExpirationDate();

                // With expanded lot tracking, the lot's expiration also becomes the shelf-life
                // date when shelf life is required.
                if(CylinderViewModel.IsShelfLifeRequired &&
                   StaticConfiguration.Order.IsExpandedLotTrackingEnabled == true)
                {
                    ShelfLifeDate.Value = LotExpirationDate;
                    ValidateAndFormatShelfLifeDate();
                }
            }
            else
            {
                LotExpirationDate = string.Empty;
                ValidateAndFormatLotExpirationDate();

                // This reads IsLotExpirationDateRequired as it stood before the refresh at the end
                // of this method. When set, it opens the date picker on the expiration field and
                // moves focus there.
                if(IsLotExpirationDateRequired)
                {
                    DatePickerCommand.Execute(CylinderFieldType.LotNumberExpirationDate);
                    SendMessageOnUiThread(new FocusMessage {FieldType = (int) CylinderFieldType.LotNumberExpirationDate});
                }
            }

            RefreshLotDependentInformation();
        }

        /// <summary>
        /// Sends a scanned serial number to the verification field while a second entry is pending,
        /// and otherwise to the main field. With double entry on, CylinderViewModel is not updated
        /// here, because Verify compares against it to detect a changed number. Verification then
        /// runs through the locked VerifyCommand.
        /// </summary>
        public void LoadMfgSerialNumber(string serialNumber)
        {
            if(SerialNumberNeedsVerification)
            {
                VerifiedSerialNumber = serialNumber.NullTrim();
            }
            else
            {
                ManufacturerSerialNumber = serialNumber.NullTrim();
                if(!StaticConfiguration.Cylinder.DoEnterSerialNumberTwice)
                {
                    CylinderViewModel.ManufacturerSerialNumber = ManufacturerSerialNumber;
                }
            }
            VerifyCommand.Execute(CylinderFieldType.ManufacturersSerialNumber);
        }

        /// <summary>
        /// Failed scans are ignored. The result is cast to the type implied by the scan type
        /// recorded when the scan started, so a mismatched result would fail the cast.
        /// </summary>
        public virtual void LoadScanResult(ScanResult scanResult)
        {
            if(scanResult.IsSuccess)
            {
                switch (BarcodeScanType)
                {
                    case BarcodeScanType.MfgSerialNumber:
                        LoadMfgSerialNumber((string) scanResult.Result);
                        break;
                    case BarcodeScanType.Item:
                        var item = (Inventory) scanResult.Result;
                        LoadItem(item);
                        break;
                    case BarcodeScanType.GasLotNumber:
                        var lot = (Lot) scanResult.Result;
                        LoadLot(lot);
                        break;
                }
            }
        }

        public virtual void LoadWorkflowState(CylinderWorkflowState state)
        {
            CylinderViewModel.WorkflowState = state;
            // The display text comes from the state's ToString. The lot flags are refreshed
            // because WorkFlowAllowsLot depends on the state's status type.
            WorkFlowState = state.ToString();
            RefreshLotDependentInformation();
        }

        /// <summary>
        /// DateTime.MinValue means no date was picked, and nothing is written. The manufacturer
        /// date is handed over as "MMyyyy" text and reformatted by its validator. A picked date in
        /// March 2015 becomes "032015" here.
        /// </summary>
        public void SetDatesFromDateTime()
        {
            if(mDateTime != DateTime.MinValue)
            {
                switch (DateType)
                {
                    case CylinderFieldType.LotNumberExpirationDate:
                        LotExpirationDate = DateTime.ToString("d");
                        ValidateAndFormatLotExpirationDate();
                        break;
                    case CylinderFieldType.ManufacturersDate:
                        ManufacturersDate.Value = DateTime.ToString("MMyyyy");
                        ValidateAndFormatManufacturerDate();
                        break;
                    case CylinderFieldType.RetestDate:
                        RetestDate.Value = DateTime.ToString("d");
                        ValidateAndFormatRetestDate();
                        break;
                    case CylinderFieldType.ShelfLifeDate:
                        ShelfLifeDate.Value = DateTime.ToString("d");
                        ValidateAndFormatShelfLifeDate();
                        break;
                }
            }
        }

        /// <summary>
        /// Clears the stored expiration date when the text is valid, which covers a valid blank
        /// entry. It then stores and reformats any parsed date; a parsed date is reformatted even
        /// when validation failed. A valid date also fills an empty required shelf-life date. The
        /// LotExpirationDate setter does not validate, so writing it here causes no recursion.
        /// </summary>
        public void ValidateAndFormatLotExpirationDate()
        {
            ErrorInfo error = null;
            DateTime date;
            var validationViolation =
                MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ValidateLotExpirationDate(StringExtensions.NullTrim(LotExpirationDate), out date);
            if(validationViolation != null)
            {
                error = new ErrorInfo("Lot Expiration Date Validation", validationViolation.ViolationMessage);
            }
            else
            {
                CylinderViewModel.SetLotExpirationDate(null);
            }
            if(date != default(DateTime))
            {
                LotExpirationDate = date.ToString("d");
                if(validationViolation == null)
                {
                    CylinderViewModel.SetLotExpirationDate(date);
                    if(CylinderViewModel.IsShelfLifeRequired && string.IsNullOrWhiteSpace(CylinderViewModel.ShelfLifeExpirationDate))
                    {
                        ShelfLifeDate.Value = LotExpirationDate;
                        ValidateAndFormatShelfLifeDate();
                    }
                }
            }

            HandleError(CylinderFieldType.LotNumberExpirationDate, error);
        }

        /// <summary>
        /// Runs the validation rules first and captures validity before reformatting. A valid entry
        /// clears the stored date. Text that parses with one of the manufacturer formats is
        /// rewritten as month/year, and it is stored only if the entry was valid. The save command
        /// is then asked to re-check whether it can run.
        /// </summary>
        public void ValidateAndFormatManufacturerDate()
        {
            ManufacturersDate.Validate();
            var enteredText = StringExtensions.NullTrim(ManufacturersDate.Value);
            if(ManufacturersDate.IsValid)
            {
                CylinderViewModel.SetManufacturersDate(null);
            }
            DateTime date;
            if(enteredText.TryParseDate(MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ManufacturerDateFormats, out date))
            {
                ManufacturersDate.Value = string.Format("{0}/{1}", date.Month, date.Year);
                if(ManufacturersDate.IsValid)
                {
                    CylinderViewModel.SetManufacturersDate(date);
                }
            }

            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A parsed date that differs from the cylinder's stored retest date is snapped to a month
        /// boundary. When RetestDay is zero it becomes the first of the month, otherwise the last
        /// day. For example, 14 February 2024 becomes 1 February, or 29 February. A date equal to
        /// the stored one is kept as is. Validity is captured before the text is rewritten.
        /// </summary>
        public void ValidateAndFormatRetestDate()
        {
            RetestDate.Validate();
            var enteredText = StringExtensions.NullTrim(RetestDate.Value);
            var isValid = RetestDate.IsValid;
            DateTime date;
            if(enteredText.TryParseDate(MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.RetestDateFormats, out date))
            {
                var dayOfMonth = CylinderViewModel.Cylinder.RetestDate == null || date.Date != CylinderViewModel.Cylinder.RetestDate.Value
                                     ? (StaticConfiguration.Cylinder.RetestDay == 0
                                            ? new DateTime(date.Year, date.Month, 1)
                                            : new DateTime(date.Year,
                                                           date.Month,
                                                           DateTime.DaysInMonth(date.Year, date.Month)))
                                     : CylinderViewModel.Cylinder.RetestDate.Value;
                RetestDate.Value = dayOfMonth.ToString("d");
                if(isValid)
                {
                    CylinderViewModel.SetRetestDate(dayOfMonth);
                }
            }
            else if (isValid && string.IsNullOrWhiteSpace(enteredText))
            {
                CylinderViewModel.SetRetestDate(null);
            }
        }

        public void ValidateAndFormatShelfLifeDate()
        {
            ShelfLifeDate.Validate();
            var enteredText = StringExtensions.NullTrim(ShelfLifeDate.Value);
            // The "no date" entry is shown as "None" and stored as DateTime.MaxValue, without
            // checking IsValid. A parsed date is stored only when the rules passed.
            if(MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.IsShelfLifeDateNone(enteredText))
            {
                ShelfLifeDate.Value = "None";
                CylinderViewModel.SetShelfLifeDate(DateTime.MaxValue);
            }
            else
            {
                DateTime date;
                if(enteredText.TryParseDate(MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ShelfLifeDateFormats, out date))
                {
                    ShelfLifeDate.Value = date.ToString("d");
                    if(ShelfLifeDate.IsValid)
                    {
                        CylinderViewModel.SetShelfLifeDate(date);
                    }
                }
            }
        }

        /// <summary>
        /// Lot entry is shown only for workflow states whose status type is Appraiser; with no
        /// state it is hidden.
        /// </summary>
        public virtual bool WorkFlowAllowsLot()
        {
            return CylinderViewModel.WorkflowState != null &&
                   CylinderViewModel.WorkflowState.StatusType == CylinderStatusType.Appraiser;
        }

        /// <summary>
        /// While a second entry is pending under double entry, verification needs a non-empty
        /// VerifiedSerialNumber and does not check the main field. Otherwise it needs a non-empty
        /// ManufacturerSerialNumber.
        /// </summary>
        private bool _CanVerifyMfg()
        {
            var canVerify = true;
            var verified = true;

            if(StaticConfiguration.Cylinder.DoEnterSerialNumberTwice && SerialNumberNeedsVerification)
            {
                verified = false;
                if(string.IsNullOrEmpty(VerifiedSerialNumber))
                {
                    canVerify = false;
                }
            }

            if(verified && string.IsNullOrEmpty(ManufacturerSerialNumber))
            {
                canVerify = false;
            }

            return canVerify;
        }

        private void _HandleRetrieveGasLotNumberResult(Result<Lot> retrieveResult)
        {
            // A true result means the shared API handling has already dealt with the result, so
            // nothing more is done here.
            if(TryHandleApiResult(retrieveResult, NavigateForward))
            {
                return;
            }

            // A missing lot, or a not-on-file failure, clears the expiration date and asks whether
            // to add the lot. Declining clears the lot number on the main thread and refocuses it.
            // Accepting adopts the lot, clears the lot error and, when an expiration date is
            // required, opens the picker on it.
            if(retrieveResult.Value == null ||
               retrieveResult.ValidationFailureType == ValidationFailureType.NotOnFile)
            {
                LotExpirationDate = string.Empty;
                ValidateAndFormatLotExpirationDate();

                DialogManager.Show(new DialogQuestion
                                   {
                                       IsYesNoAlert = true,
                                       Message =
                                           "Lot number !X! not on file for item. Add it to the Lot Number File?".Replace("!X!", LotNumber),
                                       Title = "Lot Number",
                                       DeclineAction = () =>
                                                       {
                                                           ThreadCoordinator.BeginInvokeOnMainThread(() => { LotNumber = string.Empty; });
                                                           SendMessageOnUiThread(
                                                                                 new FocusMessage
                                                                                 {
                                                                                     FieldType =
                                                                                         (int) CylinderFieldType.LotNumber
                                                                                 });
                                                           RefreshLotDependentInformation();
                                                       },
                                       AcceptAction = () =>
                                                      {
                                                          CylinderViewModel.GasLotNumber = LotNumber;
                                                          // Reassigning the same value re-runs the setter's
                                                          // check now that GasLotNumber matches, which clears
                                                          // the lot error.
                                                          LotNumber = LotNumber;
                                                          HandleError(CylinderFieldType.LotNumber, null);
                                                          RefreshLotDependentInformation();
                                                          if(IsLotExpirationDateRequired)
                                                          {
                                                              DatePickerCommand.Execute(
                                                                                        CylinderFieldType
                                                                                            .LotNumberExpirationDate);
                                                              SendMessageOnUiThread(
                                                                                    new FocusMessage
                                                                                    {
                                                                                        FieldType =
                                                                                            (int) CylinderFieldType
                                                                                                .LotNumberExpirationDate
                                                                                    });
                                                          }
                                                      }
                                   });
            }
            else
            {
                // Found lot: adopted the same way as a scanned lot in LoadLot, with its expiration
                // date copied in or cleared.
                CylinderViewModel.GasLotNumber = LotNumber;
                LotNumber = LotNumber;
                if(retrieveResult.Value.ExpirationDate != null)
                {
                    LotExpirationDate = retrieveResult.Value.ExpirationDate.Value.ToString("d");
                    ValidateAndFormatLotExpirationDate();

                    if(CylinderViewModel.IsShelfLifeRequired &&
                       StaticConfiguration.Order.IsExpandedLotTrackingEnabled == true)
                    {
                        ShelfLifeDate.Value = LotExpirationDate;
                        ValidateAndFormatShelfLifeDate();
                    }
                }
                else
                {
                    LotExpirationDate = string.Empty;
                    ValidateAndFormatLotExpirationDate();
                }
                RefreshLotDependentInformation();
                HandleError(CylinderFieldType.LotNumber, null);
            }
        }

        private void _HandleRetrieveInventoryResult(Result<List<Inventory>> retrieveResult)
        {
            if(TryHandleApiResult(retrieveResult, NavigateForward))
            {
                return;
            }

            // A null result list is treated as empty before the hierarchy rules choose among
            // multiple matches. The validation tuple gives a pass flag and a message.
            retrieveResult.Value = InventoryManager.ApplyMultipleMatchInventoryHierarchy(retrieveResult.Value ??
                                                                                   new List<Inventory>());
            var verification = CylinderValidationEngine.ValidateInventorySearchResults(retrieveResult.Value,
                                                                                       RequireTagIdItem,
                                                                                       RequireQuantityControlledItem);
            if(!verification.Item1)
            {
                ItemDescription = string.Empty;
                DialogManager.Show(new DialogMessage
                                   {
                                       ButtonAcceptText = "OK",
                                       Message = verification.Item2,
                                       Title = "Item"
                                   });
            }
            else
            {
                // The verify lock is released before LoadItem, so the loaded item's follow-up
                // actions are not blocked by it.
                ActionLockCoordinator.UnlockAction(BuildActionUri(mVerifyCommand.Name));
                LoadItem(retrieveResult.Value.First());
            }
        }

        private void _HandleSearchCylindersByManufacturer(Result<List<Cylinder>> searchResult)
        {
            // Authorization failures are handled first. After that, a not-on-file result is
            // treated like success with no value.
            if(TryHandleAuthorizationFailure(searchResult.ErrorCode, NavigateForward))
            {
                return;
            }

            if(searchResult.Success || (searchResult.ValidationFailureType == ValidationFailureType.NotOnFile))
            {
                // No cylinder exists for this code and serial number, so the page treats it as a
                // new, not-on-file cylinder. Both IDs are cleared, the entered values are copied
                // into CylinderViewModel and assigned back, so the setters re-check against
                // matching values and clear their errors. Focus then moves to the item field.
                if(searchResult.Value == null)
                {
                    IsMfgVerified = true;
                    CylinderViewModel.Cylinder.CylinderIdGuid = Guid.Empty;
                    CylinderViewModel.Cylinder.CylinderIdInt = 0;
                    CylinderViewModel.CylinderTaggingState = CylinderState.NotOnFile;
                    CylinderViewModel.ManufacturerSerialNumber = ManufacturerSerialNumber;
                    CylinderViewModel.ManufacturerCode = ManufacturerCode;
                    ManufacturerSerialNumber = CylinderViewModel.ManufacturerSerialNumber;
                    ManufacturerCode = CylinderViewModel.ManufacturerCode;
                    SendMessageOnUiThread(new FocusMessage { FieldType = (int) CylinderFieldType.SupplierPart });
                }
                else
                {
                    // Several cylinders match, so the serial number is marked invalid. Lot data is
                    // cleared from each one before the list page lets the user choose.
                    if(searchResult.Value.Count > 1)
                    {
                        HandleError(CylinderFieldType.ManufacturersSerialNumber, ErrorInfo.ToInvalidMfgSerialNumber(ManufacturerSerialNumber));
                        foreach(var item in searchResult.Value)
                        {
                            item.GasLotNumber = string.Empty;
                            item.LotExpirationDate = null;
                        }
                        NavigateForward(DestinationMappings.CylinderListPage, searchResult.Value);
                    }
                    else
                    {
                        var cylinder = searchResult.Value.First();
                        cylinder.GasLotNumber = string.Empty;
                        cylinder.LotExpirationDate = null;
                        cylinder.CylinderState = CylinderState.ManufacturerCombinationOnFile;
                        // Checks whether the tag ID suits the current sub-mode and the cylinder's
                        // ownership. On failure the resource lock held on the cylinder, if any, is
                        // released by a call that is started without being awaited.
                        var isTagIdValid = CylinderValidationEngine.ValidateTagId(
                                                                                  ViewModelHelper.LocalSettings
                                                                                                 .ApplicationSubModeType,
                                                                                  cylinder.OwnershipType);
                        if(!isTagIdValid.Item1)
                        {
                            HandleError(CylinderFieldType.ManufacturersSerialNumber,
                                        ErrorInfo.ToInvalidMfgSerialNumber(ManufacturerSerialNumber));
                            if(cylinder.LockId != null)
                            {
                                ReferenceDataManager.UnlockResource(ResourceLock.ToCylinderUnlock(cylinder))
                                                    .ConfigureAwait(false);
                            }
                            DialogManager.Show(new DialogMessage
                                               {
                                                   ButtonAcceptText = "OK",
                                                   Message = isTagIdValid.Item2,
                                                   Title = "MFG Serial Number Validation"
                                               });
                        }
                        else
                        {
                            // Both workflow checks are evaluated before asking, so either answer
                            // can show the same message. A disabled workflow takes precedence over
                            // an invalid state, and it sets DisableWorkflow so LoadCylinder marks
                            // the page's workflow as disabled. Yes loads the cylinder as found. No
                            // loads it without supplier, part and description, then focuses the
                            // item field.
                            var workflowValidation =
                                CylinderValidationEngine.ValidateWorkFlowStateEnabled(cylinder.CylinderStatus);
                            var validateWorkflowStateResult =
                                CylinderValidationEngine.ValidateWorkFlowState(cylinder.WorkflowState);
                            DialogManager.Show(new DialogQuestion
                                               {
                                                   AcceptAction = () =>
                                                                  {
                                                                      if(!workflowValidation.Item1)
                                                                      {
                                                                          cylinder.DisableWorkflow = true;
                                                                          DialogManager.Show(
                                                                                             new DialogMessage
                                                                                             {
                                                                                                 ButtonAcceptText =
                                                                                                     "OK",
                                                                                                 Message =
                                                                                                     workflowValidation
                                                                                                         .Item2,
                                                                                                 Title =
                                                                                                     "MFG Serial Number Validation"
                                                                                             });
                                                                      }
                                                                      else if(!validateWorkflowStateResult.Item1)
                                                                      {
                                                                          DialogManager.Show(
                                                                                             new DialogMessage
                                                                                             {
                                                                                                 ButtonAcceptText =
                                                                                                     "OK",
                                                                                                 Message =
                                                                                                     validateWorkflowStateResult
                                                                                                         .Item2,
                                                                                                 Title =
                                                                                                     "Work Flow State"
                                                                                             });
                                                                      }
                                                                      LoadCylinder(cylinder);
                                                                  },
                                                   DeclineAction = () =>
                                                                   {
                                                                       if(!workflowValidation.Item1)
                                                                       {
                                                                           cylinder.DisableWorkflow = true;
                                                                           DialogManager.Show(
                                                                                              new DialogMessage
                                                                                              {
                                                                                                  ButtonAcceptText =
                                                                                                      "OK",
                                                                                                  Message =
                                                                                                      workflowValidation
                                                                                                          .Item2,
                                                                                                  Title =
                                                                                                      "MFG Serial Number Validation"
                                                                                              });
                                                                       }
                                                                       else if(!validateWorkflowStateResult.Item1)
                                                                       {
                                                                           DialogManager.Show(
                                                                                              new DialogMessage
                                                                                              {
                                                                                                  ButtonAcceptText =
                                                                                                      "OK",
                                                                                                  Message =
                                                                                                      validateWorkflowStateResult
                                                                                                          .Item2,
                                                                                                  Title =
                                                                                                      "Work Flow State"
                                                                                              });
                                                                       }
                                                                       cylinder.Supplier = string.Empty;
                                                                       cylinder.Part = string.Empty;
                                                                       cylinder.ItemDescription = string.Empty;
                                                                       LoadCylinder(cylinder);
                                                                       SendMessageOnUiThread(
                                                                                             new FocusMessage
                                                                                             {
                                                                                                 FieldType =
                                                                                                     (int) CylinderFieldType
                                                                                                         .SupplierPart
                                                                                             });
                                                                   },
                                                   IsYesNoAlert = true,
                                                   Message =
                                                       TextLibrary.BuildMfgSerialNumberExistsMessage(
                                                                                                     StringExtensions.NullTrim(
                                                                                                         cylinder
                                                                                                             .WorkflowState
                                                                                                             .State),
                                                                                                     cylinder.Supplier,
                                                                                                     StringExtensions.NullTrim(cylinder
                                                                                                                  .Part)),
                                                   Title = "MFG Serial Number Exists"
                                               });
                        }
                    }
                }
            }
            else if(searchResult.ValidationFailureType == ValidationFailureType.CouldNotObtainLock)
            {
                DialogManager.Show(new DialogMessage
                                   {
                                       ButtonAcceptText = "OK",
                                       Message = "MFG Serial Number/MFG Code is currently locked by another user",
                                       Title = "MFG Serial Number"
                                   });
            }
            else
            {
                DisplayServiceCallError(searchResult.Message);
            }
        }

        /// <summary>
        /// Must run after Initialize has created ValidatableObjects, since qualifying modes append
        /// DotNumber to it. DoRequireDotNumber adds the non-blank rule only in those modes.
        /// </summary>
        private void _InitializeDotNumber()
        {
            // A DOT number is only validated in these four modes; in others it is kept unvalidated.
            DotNumber = new ValidatableObject<string>();
            if(ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.Utility ||
               ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.BulkTransfer ||
               ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.Recertify ||
               ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.Cascade)
            {
                if(StaticConfiguration.Cylinder.DoRequireDotNumber)
                {
                    DotNumber.ValidationRules.Add(new IsDateNonBlankValidRule<string>());
                }
                ValidatableObjects.Add(DotNumber);
            }
        }

        private void _InitializeManufacturersDate()
        {
            ManufacturersDate = new ValidatableObject<string>();
            // The non-blank rule applies only when configuration requires a manufacturer date. The
            // date rule always applies, with the two literal entries passed in alongside the
            // allowed formats.
            if(StaticConfiguration.Cylinder.DoRequireManufacturerDate)
            {
                ManufacturersDate.ValidationRules.Add(new IsDateNonBlankValidRule<string>());
            }
            ManufacturersDate.ValidationRules.Add(new IsDateValidRule<string>(new[] { "00/0000", "000000" },
                MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ManufacturerDateFormats));
        }

        private void _InitializeRetestDate()
        {
            RetestDate = new ValidatableObject<string>();
            // Retest date rules are an optional non-blank rule when configuration requires the
            // date, a length rule, and a format rule over RetestDateFormats.
            if(StaticConfiguration.Cylinder.DoRequireRetestDate)
            {
                RetestDate.ValidationRules.Add(new IsDateNonBlankValidRule<string>());
            }
            RetestDate.ValidationRules.Add(new IsLengthValidRule<string>(3, null));
            RetestDate.ValidationRules.Add(new IsDateValidRule<string>(MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.RetestDateFormats));
        }

        private void _InitializeShelfLifeDate()
        {
            ShelfLifeDate = new ValidatableObject<string>();
            // Shelf-life dates always get the non-blank rule with its guidance message. The date
            // rule accepts the three literal entries, including "None", and otherwise requires
            // today or a later date.
            ShelfLifeDate.ValidationRules.Add(new IsDateNonBlankValidRule<string>{ValidationMessage = "Non-zero value required. Enter 12/31/9999 if unknown or not applicable."});
            ShelfLifeDate.ValidationRules.Add(new IsDateValidRule<string>(new[] { "12/31/9999", "12319999", "None" },
                MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ShelfLifeDateFormats) { RequireFutureDateOrToday = true });
        }

        /// <summary>
        /// The search runs inside DialogManager.AwaitTask with a busy message. The result goes to
        /// _HandleSearchCylindersByManufacturer.
        /// </summary>
        private async Task<Result<List<Cylinder>>> _SearchCylindersByManufacturer()
        {
            return
                await
                DialogManager.AwaitTask(
                                        () =>
                                        CylinderManager.SearchCylindersByManufacturer(ManufacturerCode,
                                                                                      ManufacturerSerialNumber),
                                        "Searching for cylinder...");
        }

        /// <summary>
        /// Looks up the typed lot number within the supplier, part and location held in
        /// CylinderViewModel.
        /// </summary>
        private async Task<Result<Lot>> _TryRetrieveGasLotNumber()
        {
            return
                await
                DialogManager.AwaitTask(
                                        () =>
                                        InventoryManager.SearchLot(CylinderViewModel.Supplier,
                                                                   CylinderViewModel.Part,
                                                                   CylinderViewModel.Location,
                                                                   LotNumber),
                                        "Searching for lot number...");
        }

        /// <summary>
        /// Searches by supplier/part text at the page's location only; mLocation must be non-null,
        /// which Verify checks before calling.
        /// </summary>
        private async Task<Result<List<Inventory>>> _TryRetrieveItem()
        {
            return
                await
                DialogManager.AwaitTask(
                                        () =>
                                        InventoryManager.SearchInventoryLocations(new Inventory
                                                                                  {
                                                                                      SearchText = SearchText,
                                                                                      Locations =
                                                                                          new List<InventoryLocation>
                                                                                          {
                                                                                              new InventoryLocation
                                                                                              {
                                                                                                  Location =
                                                                                                      mLocation
                                                                                                          .LocationCode
                                                                                              }
                                                                                          },
                                                                                      RetrieveMatchingInventoryType
                                                                                          =
                                                                                          RetrieveMatchingInventoryType
                                                                                          .SupplierPart
                                                                                  }),
                                        "Searching for item...");
        }

        /// <summary>
        /// The description is taken from the loaded cylinder only when the search text is
        /// non-blank, a location is set, and both the formatted supplier/part and the location
        /// match CylinderViewModel. A missing CylinderViewModel passes the supplier/part test
        /// through the null-conditional comparison. In every other case an invalid-item error
        /// naming the text and location is recorded and the description is cleared.
        /// </summary>
        private void _UpdateItemFields(string previousSearchText)
        {
            ErrorInfo error = null;
            if(!string.IsNullOrWhiteSpace(mSearchText) && mLocation != null &&
               CylinderViewModel?.SupplierPart.Matches(mSearchText.FormatSupplierPart()) != false &&
               CylinderViewModel.Location.Matches(mLocation.LocationCode))
            {
                ItemDescription = CylinderViewModel?.Cylinder?.ItemDescription;
            }
            else
            {
                error = ErrorInfo.ToInvalidItem(mSearchText, mLocation?.LocationCode);
                ItemDescription = string.Empty;
            }
            HandleError(CylinderFieldType.SupplierPart, error);
        }

        protected IConfigurationManager ConfigurationManager
        {
            get { return mConfigurationManager.Value; }
        }

        protected ICylinderManager CylinderManager
        {
            get { return mCylinderManager.Value; }
        }

        protected IInventoryManager InventoryManager
        {
            get { return mInventoryManager.Value; }
        }

        protected ILocationDataAccess LocationDataAccess
        {
            get { return mLocationDataAccess.Value; }
        }

        protected IReferenceDataManager ReferenceDataManager
        {
            get { return mReferenceDataManager.Value; }
        }

        protected ITruckDataAccess TruckDataAccess
        {
            get { return mTruckDataAccess.Value; }
        }

        /// <summary>
        /// Holds ManufacturersDate and RetestDate, plus DotNumber in the modes checked by
        /// _InitializeDotNumber.
        /// </summary>
        protected List<IValidatable> ValidatableObjects { get; set; }

        /// <summary>
        /// success starts false, so any path that does not navigate releases the search lock with a
        /// delay. The location search never sets success, so that lock is released even while its
        /// favorites page is open. The workflow picker gets the valid states and the current state
        /// code, and it opens only while workflow is enabled.
        /// </summary>
        protected virtual void ExecuteSearch(CylinderFieldType fieldType)
        {
            var success = false;

            switch (fieldType)
            {
                case CylinderFieldType.SupplierPart:
                    if(mLocation == null)
                    {
                        DialogManager.Show(new DialogMessage
                                           {
                                               ButtonAcceptText = "OK",
                                               Message = "Non-blank location required",
                                               Title = "Location Validation"
                                           });
                    }
                    else
                    {
                        success = true;
                        NavigateForward(DestinationMappings.InventoryListPage,
                                        new LocationModel
                                        {
                                            Location = mLocation.LocationCode,
                                            RequireTagIdItems = RequireTagIdItem,
                                            RequireQuantityControlledItem = RequireQuantityControlledItem,
                                            FilterText = SearchText
                                        });
                    }
                    break;
                case CylinderFieldType.WorkFlowState:
                    if(!IsWorkflowDisabled)
                    {
                        success = true;
                        NavigateForward(DestinationMappings.WorkflowStatesPage, new Tuple<List<CylinderWorkflowState>, string>(ValidWorkflowStates, CylinderViewModel?.WorkflowState?.State));
                    }
                    break;
                case CylinderFieldType.Location:
                    NavigateForward(DestinationMappings.LocationFavoritesListPage, mLocation);
                    break;
            }

            if(!success) ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSearchCommand.Name));
        }

        /// <summary>
        /// Replaces the field's entry with the new error, or removes it when the new error is null.
        /// A change is announced only when the error count changes or the description differs.
        /// Replacing an error with one of the same description raises nothing. Clearing an existing
        /// error drops the count and notifies.
        /// </summary>
        protected virtual void HandleError(CylinderFieldType cylinderFieldType, ErrorInfo errorInfo)
        {
            var errorCount = Errors.Count;
            ErrorInfo existingError;
            Errors.TryGetValue(cylinderFieldType, out existingError);
            Errors.Remove(cylinderFieldType);
            if(errorInfo != null)
            {
                Errors.Add(cylinderFieldType, errorInfo);
            }
            if(Errors.Count != errorCount ||
               (existingError != null && !existingError.Description.Matches(errorInfo.Description)))
            {
                RaisePropertyChanged(() => Errors);
            }
        }

        /// <summary>
        /// The expiration error is removed directly without notification, then rebuilt. Visibility
        /// is computed before the requirement, because IsLotEntryRequired reads IsLotNumberVisible.
        /// A hidden lot field clears the lot number. An expiration date is required only for
        /// lot-visible workflows with expanded tracking and a lot entered; otherwise its text is
        /// cleared. The final HandleError leaves a lot error only when a required lot is blank.
        /// </summary>
        protected void RefreshLotDependentInformation()
        {
            ErrorInfo error = null;
            Errors.Remove(CylinderFieldType.LotNumberExpirationDate);
            IsLotNumberVisible = WorkFlowAllowsLot();
            IsLotNumberRequired = IsLotEntryRequired();
            IsLotExpirationDateRequired = WorkFlowAllowsLot() &&
                                          StaticConfiguration.Order.IsExpandedLotTrackingEnabled == true &&
                                          !string.IsNullOrEmpty(LotNumber);
            if(IsLotNumberRequired)
            {
                if(string.IsNullOrEmpty(LotNumber))
                {
                    error = ErrorInfo.ToInvalidLotNumber(LotNumber);
                }
            }
            else if(!IsLotNumberVisible)
            {
                LotNumber = string.Empty;
            }
            if(IsLotExpirationDateRequired)
            {
                ValidateAndFormatLotExpirationDate();
            }
            else
            {
                LotExpirationDate = string.Empty;
            }
            HandleError(CylinderFieldType.LotNumber, error);
        }

        /// <summary>
        /// Changing location always clears the lot number first, then re-evaluates the item against
        /// the new location. With doVerify, the item is looked up at once through Verify, whose
        /// task is not awaited here.
        /// </summary>
        protected void SetLocation(Location location, bool doVerify)
        {
            LotNumber = string.Empty;
            mLocation = location;
            _UpdateItemFields(mSearchText);
            RaisePropertyChanged(() => Location);
            if(doVerify) Verify(CylinderFieldType.SupplierPart);
        }

        /// <summary>
        /// Dispatches verification by field and returns an empty Result in every case. Service
        /// lookups are awaited and handed to their handlers. Date, volume and DOT fields are
        /// validated locally.
        /// </summary>
        protected virtual async Task<Result> Verify(CylinderFieldType fieldType)
        {
            switch (fieldType)
            {
                case CylinderFieldType.ManufacturersCode:
                case CylinderFieldType.ManufacturersSerialNumber:
                case CylinderFieldType.ManufacturersSerialNumberVerify:
                    if(_CanVerifyMfg())
                    {
                        // With double entry on and a serial number that differs from
                        // CylinderViewModel's, the first pass asks for a confirmation entry and
                        // focuses it. The second pass compares the two entries: a mismatch
                        // restores the previous serial number and reports it, while a match runs
                        // the search. An unchanged number, or double entry off, goes straight to
                        // the search.
                        if(StaticConfiguration.Cylinder.DoEnterSerialNumberTwice && !StringExtensions.StringsNullTrimMatchIgnoreCase(ManufacturerSerialNumber, CylinderViewModel.ManufacturerSerialNumber))
                        {
                            mVerifyCount++;
                            if(mVerifyCount == 1)
                            {
                                HandleError(CylinderFieldType.ManufacturersSerialNumber, ErrorInfo.ToInvalidMfgSerialNumber(VerifiedSerialNumber, true));
                                SerialNumberNeedsVerification = true;
                                SendMessageOnUiThread(new FocusMessage { FieldType = (int) CylinderFieldType.ManufacturersSerialNumberVerify });
                            }
                            else if(mVerifyCount == 2)
                            {
                                mVerifyCount = 0;
                                SerialNumberNeedsVerification = false;
                                var verifiedSerialNumber = VerifiedSerialNumber;
                                VerifiedSerialNumber = string.Empty;
                                if(!StringExtensions.StringsNullTrimMatchIgnoreCase(ManufacturerSerialNumber, verifiedSerialNumber))
                                {
                                    ManufacturerSerialNumber = CylinderViewModel.ManufacturerSerialNumber;
                                    DialogManager.Show(new DialogMessage
                                                       {
                                                           ButtonAcceptText = "OK",
                                                           Message = "Verification value does not match",
                                                           Title = "MFG Serial Number Verification",
                                                           AcceptAction = () =>
                                                                          {
                                                                              SendMessageOnUiThread(
                                                                                                    new FocusMessage
                                                                                                    {
                                                                                                        FieldType =
                                                                                                            (int) CylinderFieldType
                                                                                                                .ManufacturersSerialNumber
                                                                                                    });
                                                                          }
                                                       });
                                }
                                else
                                {
                                    _HandleSearchCylindersByManufacturer(await _SearchCylindersByManufacturer());
                                }
                            }
                        }
                        else
                        {
                            _HandleSearchCylindersByManufacturer(await _SearchCylindersByManufacturer());
                        }
                    }
                    break;
                case CylinderFieldType.SupplierPart:
                    // Item lookup needs trimmed search text of at least
                    // CoreConstants.MIN_ITEM_LENGTH characters and a location; shorter text does
                    // nothing.
                    if(StringExtensions.NullTrim(mSearchText).Length >= CoreConstants.MIN_ITEM_LENGTH && mLocation != null)
                    {
                        _HandleRetrieveInventoryResult(await _TryRetrieveItem());
                    }
                    break;
                case CylinderFieldType.LotNumberExpirationDate:
                    ValidateAndFormatLotExpirationDate();
                    break;
                case CylinderFieldType.ManufacturersDate:
                    ValidateAndFormatManufacturerDate();
                    break;
                case CylinderFieldType.RetestDate:
                    ValidateAndFormatRetestDate();
                    break;
                case CylinderFieldType.ShelfLifeDate:
                    ValidateAndFormatShelfLifeDate();
                    break;
                case CylinderFieldType.Volume:
                    CoerceVolume();
                    break;
                case CylinderFieldType.LotNumber:
                    // With expanded lot tracking, a non-empty lot is checked against the lot file.
                    // Otherwise the typed lot is accepted as is and the lot flags are refreshed.
                    if(StaticConfiguration.Order.IsExpandedLotTrackingEnabled && !string.IsNullOrEmpty(LotNumber))
                    {
                        _HandleRetrieveGasLotNumberResult(await _TryRetrieveGasLotNumber());
                    }
                    else
                    {
                        CylinderViewModel.GasLotNumber = LotNumber;
                        RefreshLotDependentInformation();
                    }
                    break;
                case CylinderFieldType.DotNumber:
                    // Uses the object's current validity without re-running its rules. An invalid
                    // DOT number leaves the cylinder's stored value unchanged.
                    if(DotNumber.IsValid)
                    {
                        CylinderViewModel.Cylinder.DotNumber = DotNumber.Value.NullTrim();
                    }
                    break;
            }
            return new Result();
        }
    }
}
