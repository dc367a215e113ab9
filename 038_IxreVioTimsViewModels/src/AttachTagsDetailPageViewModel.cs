/*
 * Drives the detail page for attaching a new tag ID to a cylinder, in customer, distributor or
 * vendor sub-mode. Initialize records the current application mode, forces it to the attach-tags
 * detail page and loads the cylinder; Back later restores the saved mode or resets to attach-tags
 * mode through _Cancel. Field entries go through Verify, which runs customer, vendor or tag-ID
 * searches whose handlers set field errors. The error count gates SaveCommand. _Save builds a copy
 * of the cylinder with ownership and tracking hardware chosen by sub-mode, sends it to
 * CylinderManager.AttachTag, and on success leaves the page through _Cancel and, when entered from
 * another mode, Back.
 */
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.Validation.Cylinder;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Location;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    public partial class AttachTagsDetailPageViewModel : BaseCylinderPageViewModel
    {
        #region Field Members

        private string mCustomerCode;
        private string mNewTagId;
        private TimsRelayCommand mSaveCommand;
        private string mVendorNumber;
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<ILocationManager> mLocationManager = new LazyDependency<ILocationManager>();
        private readonly LazyDependency<IPayablesManager> mPayablesManager = new LazyDependency<IPayablesManager>();
        /// <summary>
        /// Application mode in effect when Initialize ran, captured before it is overwritten, so
        /// Back can restore it when the page was entered from another mode.
        /// </summary>
        private ApplicationModeType mSavedAppMode;
        /// <summary>
        /// JSON snapshot of the cylinder taken on the first appearance; ConfirmOnBack compares it
        /// with the current serialization to detect edits.
        /// </summary>
        private string mOriginalCylinder;

        #endregion Field Members

        #region Constructor

        public AttachTagsDetailPageViewModel()
        {
        }

        #endregion Constructor

        public override bool AllowLocationEntry => base.AllowLocationEntry;

        public string CustomerCode
        {
            get
            {
                return mCustomerCode;
            }
            set
            {
                Set(ref mCustomerCode, value);
            }
        }

        public bool FocusSerialNumber { get; set; }

        public string GenericInformation => $"Tag ID: {CylinderViewModel.Barcode}";

        public bool IsCustomerMode => ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.AttachTagsDetailPage &&
                    ViewModelHelper.LocalSettings.ApplicationSubModeType == ApplicationSubModeType.AttachTagsCustomer;

        public bool IsDistributorMode => ViewModelHelper.LocalSettings.ApplicationSubModeType == ApplicationSubModeType.AttachTagsDistributor;

        public override bool IsManufacturerCodeRequired => StaticConfiguration.Cylinder.IsManufacturerCodeRequired;

        public bool IsNonAttachTagMode { get; set; }

        public bool IsTagIdVerified { get; set; }

        public bool IsVendorMode => ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.AttachTagsDetailPage &&
            ViewModelHelper.LocalSettings.ApplicationSubModeType == ApplicationSubModeType.AttachTagsVendor;

        public string NewTagId
        {
            get
            {
                return mNewTagId;
            }
            set
            {
                Set(ref mNewTagId, value);

                // Sets a tag ID error only while the cylinder is in the Read state and the entered
                // value is blank or fails Matches against the view model's NewTagId; otherwise
                // null is passed. If CylinderViewModel is null, the ?. yields null, which is not
                // equal to false, so only blankness can raise the error.
                HandleError(CylinderFieldType.TagId, TaggingState == CylinderState.Read && (string.IsNullOrWhiteSpace(mNewTagId) || CylinderViewModel?.NewTagId.Matches(mNewTagId) == false) ? ErrorInfo.ToInvalidTagId(mNewTagId) : null);
            }
        }

        /// <summary>
        /// Created once and cached. The action lock keyed by the command name stops a second tap
        /// from starting another save while one runs; the lock is released with a delay afterwards.
        /// The command can execute only while Errors is empty.
        /// </summary>
        public override TimsRelayCommand SaveCommand => mSaveCommand ??
                    (mSaveCommand = new TimsRelayCommand(async () =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(base.BuildActionUri(mSaveCommand.Name)))
                        {
                            await _Save();
                            ActionLockCoordinator.UnlockActionWithDelay(base.BuildActionUri(mSaveCommand.Name));
                        }

                        return;
                    },
                    () => Errors.Count == 0));

        public string ShippingName => CylinderViewModel.OwnerName;

        public CylinderState TaggingState => CylinderViewModel.CylinderTaggingState;

        public string VendorNumber
        {
            get
            {
                return mVendorNumber;
            }
            set
            {
                Set(ref mVendorNumber, value);
            }
        }

        #region Methods

        /// <summary>
        /// Tag ID scans open the scanning page with the NewTagId scan type and remember that type,
        /// so LoadScanResult knows to route the returned value into NewTagId; every other field
        /// uses the base scanner.
        /// </summary>
        public override void ExecuteScanBarcode(CylinderFieldType fieldType)
        {
            switch (fieldType)
            {
                case CylinderFieldType.TagId:
                    BarcodeScanType = BarcodeScanType.NewTagId;
                    ScanningPageModel scanModel = new ScanningPageModel
                    {
                        BarcodeScanType = BarcodeScanType.NewTagId,
                        Location = string.Empty
                    };

                    base.NavigateForward(DestinationMappings.ScanningPage, scanModel);
                    break;

                default:
                    base.ExecuteScanBarcode(fieldType);
                    break;
            }
        }

        public void Initialize(Cylinder cylinder)
        {
            StaticConfiguration.Order.IsExpandedLotTrackingEnabled = true;
            base.Initialize();
            _SetPageTitle();
            IsNonAttachTagMode = !(ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.AttachTagsDetailPage);
            mSavedAppMode = ViewModelHelper.LocalSettings.ApplicationModeType;
            if (IsNonAttachTagMode)
            {
                ViewModelHelper.LocalSettings.ApplicationModeType = ApplicationModeType.AttachTagsDetailPage;
            }

            // The menu icon is shown only when the page was opened from attach-tags mode itself.
            base.ShowMenuIcon = !IsNonAttachTagMode;
            LoadCylinder(cylinder);

            // Cleared after the cylinder is loaded, so any location result held on CylinderManager
            // is dropped once this page has loaded.
            CylinderManager.LocationResult = null;
        }

        public override sealed void LoadCylinder(Cylinder cylinder)
        {
            CustomerCode = cylinder.OwningCustomerCode;
            // Reads the view model's NewTagId before base.LoadCylinder runs, so it reflects the
            // value held before this load. A cylinder not in the Read state counts as verified at
            // once; a Read cylinder counts as verified only if a new tag ID is already present.
            IsTagIdVerified = cylinder.CylinderState != CylinderState.Read || !string.IsNullOrEmpty(CylinderViewModel.NewTagId);
            base.LoadCylinder(cylinder);

            // Fills NewTagId from the view model only when blank, so a tag the user already
            // entered survives a reload through Refresh. Assigning it runs the setter's tag ID
            // check.
            if (string.IsNullOrWhiteSpace(NewTagId))
            {
                NewTagId = CylinderViewModel.NewTagId;
            }

            VendorNumber = cylinder.OwningVendorNumber;
            _Validate(CylinderFieldType.Customer, CylinderFieldType.Vendor);
        }

        /// <summary>
        /// Failed scans are ignored. A NewTagId scan is accepted as verified directly, without the
        /// duplicate-tag search that Verify performs for typed values.
        /// </summary>
        public override void LoadScanResult(ScanResult scanResult)
        {
            if (scanResult.IsSuccess)
            {
                if (BarcodeScanType == BarcodeScanType.NewTagId)
                {
                    NewTagId = (string)scanResult.Result;
                    CylinderViewModel.NewTagId = NewTagId;
                    IsTagIdVerified = true;
                    SaveCommand.RaiseCanExecuteChanged();
                }
                else
                {
                    base.LoadScanResult(scanResult);
                }
            }
        }

        /// <summary>
        /// Only the first appearance takes the snapshot, so returning from the scanner or list
        /// pages does not reset the baseline used by ConfirmOnBack.
        /// </summary>
        public override void OnPageAppearing()
        {
            base.OnPageAppearing();

            if (IsInitialPageAppearance)
            {
                mOriginalCylinder = JsonConvert.SerializeObject(CylinderViewModel.Cylinder);
            }
        }

        /// <summary>
        /// Dispatches data returned to this page by its type. FocusSerialNumber is reset first and
        /// becomes true only for a manufacturer serial number scan. Data of any other type changes
        /// nothing, but SaveCommand is re-evaluated in every case.
        /// </summary>
        public override void Refresh(object data)
        {
            base.Refresh(data);

            FocusSerialNumber = false;

            switch (data)
            {
                case Cylinder cylinder:
                    LoadCylinder(cylinder);
                    break;

                case Customer customer:
                    _LoadCustomer(customer);
                    break;

                case Vendor vendor:
                    _LoadVendor(vendor);
                    break;

                case CylinderWorkflowState _:
                    LoadWorkflowState(data as CylinderWorkflowState);
                    break;

                case Inventory item:
                    LoadItem(item);
                    break;

                case Location loc:
                    SetLocation(loc, true);
                    break;

                case ScanResult scanner:
                    FocusSerialNumber = scanner.BarcodeScanType == BarcodeScanType.MfgSerialNumber;
                    LoadScanResult(scanner);
                    break;

                default:
                    break;
            }

            SaveCommand.RaiseCanExecuteChanged();
        }

        #region Messages

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            // A sub-mode change updates the title on the main thread, then leaves the page through
            // BackCommand.
            Messenger.Register<ChangeAttachTagsModeMessage>(this, message =>
            {
                ThreadCoordinator.BeginInvokeOnMainThread(_SetPageTitle);

                BackCommand.Execute(null);
            });
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            Messenger.Unregister<ChangeAttachTagsModeMessage>(this);
        }

        #endregion Messages

        /// <summary>
        /// A cylinder in filled or empty inventory status clears LastTaggedCylinder; any other
        /// cylinder is stored there. With null, the is-null test fails and the else branch stores
        /// null, so both paths clear it. Then the mode is reset to AttachTags, a ChangeModeMessage
        /// asks for the detail page to be reset, the back action lock is released, and a held
        /// cylinder resource lock is released without being awaited.
        /// </summary>
        private void _Cancel(Cylinder cylinder)
        {
            if (!(cylinder is null) && (cylinder.CylinderStatus == CylinderStatusType.FilledInventory ||
                    cylinder.CylinderStatus == CylinderStatusType.EmptyInventory))
            {
                ViewModelHelper.LocalSettings.LastTaggedCylinder = null;
            }
            else
            {
                ViewModelHelper.LocalSettings.LastTaggedCylinder = cylinder;
            }

            ViewModelHelper.LocalSettings.ApplicationModeType = ApplicationModeType.AttachTags;

            base.SendMessageOnUiThread(new ChangeModeMessage
            {
                Mode = ApplicationModeType.AttachTags,
                ResetDetailPage = true
            });

            ActionLockCoordinator.UnlockAction(base.BackCommandActionUri);

            if (CylinderViewModel.LockId.HasValue)
            {
                ReferenceDataManager.UnlockResource(ResourceLock.ToCylinderUnlock(CylinderViewModel.Cylinder)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The list is examined only when TryHandleApiResult returns false. The first customer is
        /// loaded. A null or empty list clears the owner name, marks the customer field invalid and
        /// shows a dialog; resultMessage stays empty on the found path, so nothing else runs there.
        /// </summary>
        private void _HandleRetrieveCustomerResult(Result<System.Collections.Generic.List<Customer>> retrieveResult)
        {
            if (!base.TryHandleApiResult(retrieveResult, NavigateForward))
            {
                string resultMessage = string.Empty;

                if (retrieveResult.Value != null && retrieveResult.Value.Any())
                {
                    _LoadCustomer(retrieveResult.Value.First());
                }
                else
                {
                    resultMessage = "Customer not found";
                }

                if (!string.IsNullOrEmpty(resultMessage))
                {
                    CylinderViewModel.ClearOwnerName();

                    RaisePropertyChanged(() => ShippingName);

                    HandleError(CylinderFieldType.Customer, ErrorInfo.ToInvalidCustomer(CustomerCode));
                    base.DialogManager.Show(new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = resultMessage,
                        Title = "Customer Search"
                    });
                }
            }
        }

        /// <summary>
        /// A non-null result means the tag ID is already on a cylinder, so the user is told and any
        /// lock the search returned on that cylinder is released without being awaited. A null
        /// result accepts the tag and marks it verified. SaveCommand is re-evaluated either way.
        /// </summary>
        private void _HandleSearchCylindersByTagId(Result<Cylinder> searchResult)
        {
            if (!base.TryHandleApiResult(searchResult, NavigateForward))
            {
                if (searchResult.Value != null)
                {
                    base.DialogManager.Show(new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = "Tag ID already on file",
                        Title = "Tag ID Validation"
                    });

                    if (searchResult.Value.LockId.HasValue)
                    {
                        ReferenceDataManager.UnlockResource(ResourceLock.ToCylinderUnlock(searchResult.Value)).ConfigureAwait(false);
                    }
                }
                else
                {
                    CylinderViewModel.NewTagId = NewTagId;
                    IsTagIdVerified = true;
                }

                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Mirrors the customer handler: the first vendor is loaded, while a null or empty list
        /// clears the owner name, marks the vendor field invalid and shows "Vendor not found".
        /// </summary>
        private void _HandleSearchVendorsResult(Result<System.Collections.Generic.List<Vendor>> retrieveResult)
        {
            if (!base.TryHandleApiResult(retrieveResult, NavigateForward))
            {
                if (retrieveResult.Value != null && retrieveResult.Value.Any())
                {
                    _LoadVendor(retrieveResult.Value.First());
                }
                else
                {
                    CylinderViewModel.ClearOwnerName();

                    RaisePropertyChanged(() => ShippingName);

                    HandleError(CylinderFieldType.Vendor, ErrorInfo.ToInvalidVendor(VendorNumber));
                    base.DialogManager.Show(new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = "Vendor not found",
                        Title = "Vendor Search"
                    });
                }
            }
        }

        /// <summary>
        /// The formatted code is written both to the page and to the cylinder view model. In
        /// detail-page mode the customer's shipping name becomes the owner name; otherwise it
        /// becomes the shipping name. Revalidating afterwards passes the customer field's error
        /// state through HandleError again.
        /// </summary>
        private void _LoadCustomer(Customer customer)
        {
            CustomerCode = DataFormatter.FormatCustomerCode(customer.CustomerCode);
            CylinderViewModel.CustomerCode = CustomerCode;
            if (ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.AttachTagsDetailPage)
            {
                CylinderViewModel.SetOwnerName(customer.ShippingFirstName, customer.ShippingLastName);
            }
            else
            {
                CylinderViewModel.SetShippingName(customer.ShippingFirstName, customer.ShippingLastName);
            }

            RaisePropertyChanged(() => ShippingName);
            _Validate(CylinderFieldType.Customer);
        }

        private void _LoadVendor(Vendor vendor)
        {
            // Vendors have only a name, so an empty first name is passed to SetOwnerName and
            // SetShippingName.
            VendorNumber = DataFormatter.FormatVendor(vendor.VendorNumber);
            CylinderViewModel.Cylinder.OwningVendorNumber = VendorNumber;
            if (ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.AttachTagsDetailPage)
            {
                CylinderViewModel.SetOwnerName(string.Empty, vendor.VendorName);
            }
            else
            {
                CylinderViewModel.SetShippingName(string.Empty, vendor.VendorName);
            }

            RaisePropertyChanged(() => ShippingName);
            _Validate(CylinderFieldType.Vendor);
        }

        /// <summary>
        /// Edits are applied to the value returned by ModelCopier.Copy, not to the view model's
        /// cylinder. A NotOnFile cylinder gets Guid.Empty as its ID. The barcode is NewTagId when
        /// non-empty, else the existing barcode. The loading indicator is hidden once AttachTag
        /// returns.
        /// </summary>
        private async Task _Save()
        {
            UserDialogs.ShowLoading("Saving cylinder...");
            Cylinder cylinder = ModelCopier.Copy(CylinderViewModel.Cylinder);

            cylinder.CylinderSourceType = CylinderSourceType.TimsPlantAttachTags;
            if (CylinderViewModel.Cylinder.CylinderState == CylinderState.NotOnFile)
            {
                cylinder.CylinderId = Guid.Empty;
            }

            cylinder.UserInitials = ViewModelHelper.LocalSettings.Initials;

            cylinder.Barcode = !string.IsNullOrEmpty(NewTagId) ? NewTagId : CylinderViewModel.Barcode;

            // Customer sub-mode uses customer-owned hardware, distributor sub-mode uses the
            // distributor's tracking hardware, and any other sub-mode uses vendor hardware.
            cylinder.BarcodeEnumerationMethod = ViewModelHelper.LocalSettings.ApplicationSubModeType == ApplicationSubModeType.AttachTagsCustomer ?
                StaticConfiguration.Cylinder.CustomerOwnedTrackingHardware :
                ViewModelHelper.LocalSettings.ApplicationSubModeType == ApplicationSubModeType.AttachTagsDistributor ? StaticConfiguration.Cylinder.TrackingHardware :
                    StaticConfiguration.Cylinder.VendorTrackingHardware;

            // Same three-way choice for ownership. For example, distributor sub-mode with
            // IsExchange true gives ExchangeOwned, and with it false gives DistributorOwned; any
            // sub-mode other than customer or distributor gives VendorOwned.
            cylinder.OwnershipType = ViewModelHelper.LocalSettings.ApplicationSubModeType == ApplicationSubModeType.AttachTagsCustomer ? CylinderOwnershipTypes.CustomerOwned :
                ViewModelHelper.LocalSettings.ApplicationSubModeType == ApplicationSubModeType.AttachTagsDistributor ?
                    IsExchange ? CylinderOwnershipTypes.ExchangeOwned : CylinderOwnershipTypes.DistributorOwned :
                CylinderOwnershipTypes.VendorOwned;

            Result<Cylinder> saveResult = await CylinderManager.AttachTag(cylinder);

            UserDialogs.HideLoading();

            if (saveResult.Success)
            {
                // _Cancel resets the page to attach-tags mode. When the page came from another
                // mode, Back also restores the saved mode and returns the cylinder to the caller.
                _Cancel(ModelCopier.Copy(CylinderViewModel.Cylinder));
                if (IsNonAttachTagMode)
                {
                    Back(CylinderViewModel.Cylinder);
                }
            }
            else
            {
                base.DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Message = saveResult.Message,
                    Title = "Cylinder Save Error",
                    AcceptAction = () =>
                    {
                        // Only this message text, compared in lower case, makes accepting the
                        // dialog drop the lock ID and leave the page; other save errors leave the
                        // user on the page to correct and retry.
                        if (saveResult.Message.ToLower().Contains("cylinder has been updated by another user"))
                        {
                            CylinderViewModel.LockId = null;
                            Back(null);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// The three search helpers bracket one manager call with a loading indicator and return
        /// the raw result for the matching _Handle method.
        /// </summary>
        private async Task<Result<Cylinder>> _SearchCylindersByTagId(string tagId)
        {
            UserDialogs.ShowLoading("Searching for cylinder...");
            Result<Cylinder> searchResult = await CylinderManager.TrySearchForCylinderUsingTagId(tagId);

            UserDialogs.HideLoading();
            return searchResult;
        }

        private async Task<Result<System.Collections.Generic.List<Vendor>>> _SearchVendors()
        {
            UserDialogs.ShowLoading("Searching for vendor...");
            // The vendor number is formatted again here, so the search uses the formatted value
            // even if Verify's main-thread reassignment has not run yet.
            Result<System.Collections.Generic.List<Vendor>> vendorResult = await PayablesManager.SearchVendors(new Vendor
            {
                VendorNumber = DataFormatter.FormatVendor(VendorNumber)
            });

            UserDialogs.HideLoading();
            return vendorResult;
        }

        /// <summary>
        /// IsDistributorMode depends on the sub-mode shown in the title, so its change notification
        /// is raised at the same time.
        /// </summary>
        private void _SetPageTitle()
        {
            PageTitle = $"Attach Tags | {ViewModelHelper.LocalSettings.ApplicationSubModeType.ToDescription()}";
            RaisePropertyChanged(() => IsDistributorMode);
        }

        private async Task<Result<System.Collections.Generic.List<Customer>>> _TryRetrieveCustomer()
        {
            UserDialogs.ShowLoading("Searching for customer...");
            Result<System.Collections.Generic.List<Customer>> retrieveResult = await AccountsManager.SearchCustomers(CustomerCode, string.Empty, CustomerSearchType.CustomerCode);

            UserDialogs.HideLoading();
            return retrieveResult;
        }

        /// <summary>
        /// Each listed field gets an error only in its own sub-mode and only when its value is
        /// blank after trimming. In every other case null is passed to HandleError. For example, in
        /// vendor sub-mode a blank CustomerCode gives no customer error. An error also clears the
        /// owner or shipping name, depending on the mode.
        /// </summary>
        private void _Validate(params CylinderFieldType[] fieldTypesToValidate)
        {
            foreach (CylinderFieldType cylinderFieldType in fieldTypesToValidate)
            {
                ErrorInfo error = null;

                switch (cylinderFieldType)
                {
                    case CylinderFieldType.Customer:
                        if (this.ViewModelHelper.LocalSettings.ApplicationSubModeType == ApplicationSubModeType.AttachTagsCustomer && string.IsNullOrEmpty(CustomerCode.NullTrim()))
                        {
                            if (this.ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.AttachTagsDetailPage)
                            {
                                CylinderViewModel.ClearOwnerName();
                            }
                            else
                            {
                                CylinderViewModel.ClearShippingName();
                            }
                            error = ErrorInfo.ToInvalidCustomer(CustomerCode);
                        }
                        HandleError(CylinderFieldType.Customer, error);
                        RaisePropertyChanged(() => ShippingName);
                        break;

                    case CylinderFieldType.Vendor:
                        if (this.ViewModelHelper.LocalSettings.ApplicationSubModeType == ApplicationSubModeType.AttachTagsVendor && string.IsNullOrEmpty(VendorNumber.NullTrim()))
                        {
                            if (this.ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.AttachTagsDetailPage)
                            {
                                CylinderViewModel.ClearOwnerName();
                            }
                            else
                            {
                                CylinderViewModel.ClearShippingName();
                            }
                            error = ErrorInfo.ToInvalidVendor(VendorNumber);
                        }

                        HandleError(CylinderFieldType.Vendor, error);
                        RaisePropertyChanged(() => ShippingName);
                        break;
                }
            }
        }

        #endregion Methods

        #region Protected Methods

        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        /// <summary>
        /// Confirmation is requested when there are no errors or when the cylinder's serialized
        /// form differs from the first-appearance snapshot. For example, if a field has an error
        /// and nothing has changed since the snapshot, no confirmation is requested.
        /// </summary>
        protected override bool ConfirmOnBack => Errors.Count == 0 || !string.Equals(mOriginalCylinder, JsonConvert.SerializeObject(CylinderViewModel.Cylinder));

        protected ILocationManager LocationManager => mLocationManager.Value;

        protected IPayablesManager PayablesManager => mPayablesManager.Value;

        /// <summary>
        /// Entered from another mode: restore the saved mode, then navigate back with the data.
        /// Entered from attach-tags mode: _Cancel(null) resets to attach-tags mode instead of
        /// navigating back.
        /// </summary>
        protected override void Back(object data = null)
        {
            if (IsNonAttachTagMode)
            {
                ViewModelHelper.LocalSettings.ApplicationModeType = mSavedAppMode;

                base.Back(data);
            }
            else
            {
                _Cancel(null);
            }
        }

        /// <summary>
        /// Opens the customer or vendor list filtered by the current entry. Refresh handles
        /// Customer and Vendor data by loading the record into the page.
        /// </summary>
        protected override void ExecuteSearch(CylinderFieldType fieldType)
        {
            switch (fieldType)
            {
                case CylinderFieldType.Customer:
                    NavigateForward(DestinationMappings.CustomerListPage, new CustomerListPageModel { FilterText = CustomerCode });
                    break;

                case CylinderFieldType.Vendor:
                    NavigateForward(DestinationMappings.VendorListPage, new VendorListPageModel { FilterText = VendorNumber });
                    break;

                default:
                    base.ExecuteSearch(fieldType);
                    break;
            }
        }

        /// <summary>
        /// Compares the error count before and after the base call, so SaveCommand is re-evaluated
        /// only when an error was added or removed.
        /// </summary>
        protected override void HandleError(CylinderFieldType cylinderFieldType, ErrorInfo errorInfo)
        {
            int priorErrorCount = Errors.Count;

            base.HandleError(cylinderFieldType, errorInfo);

            if (Errors.Count != priorErrorCount)
            {
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Customer: a non-empty code is formatted and looked up, while an empty one only goes
        /// through _Validate. TagId: the trimmed, upper-cased and formatted value is assigned on
        /// the main thread. The local format check then runs, and only a tag that passes it is
        /// searched for duplicates. Vendor: the formatted number is assigned on the main thread and
        /// the vendor search runs. Other fields use the base Verify. The fields handled here return
        /// a new Result.
        /// </summary>
        protected override async Task<Result> Verify(CylinderFieldType fieldType)
        {
            Result result = new Result();

            switch (fieldType)
            {
                case CylinderFieldType.Customer:
                    if (!string.IsNullOrEmpty(CustomerCode))
                    {
                        CustomerCode = DataFormatter.FormatCustomerCode(CustomerCode);
                        _HandleRetrieveCustomerResult(await _TryRetrieveCustomer());
                    }
                    else
                    {
                        _Validate(CylinderFieldType.Customer);
                    }

                    break;

                case CylinderFieldType.TagId:
                    ThreadCoordinator.BeginInvokeOnMainThread(() => NewTagId = NewTagId.NullTrim().ToUpper().ApplyTagIdFormat(StaticConfiguration.Cylinder.TagFormatType));

                    ValidationViolation invalidTagId = MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ValidateNewTagId(NewTagId, CylinderViewModel.Barcode, StaticConfiguration.Cylinder.TagFormatType);

                    if (invalidTagId is null)
                    {
                        _HandleSearchCylindersByTagId(await _SearchCylindersByTagId(NewTagId));
                    }
                    else
                    {
                        base.DialogManager.Show(new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Message = invalidTagId.ViolationMessage,
                            Title = "Tag ID Validation"
                        });
                    }

                    break;

                case CylinderFieldType.Vendor:
                    ThreadCoordinator.BeginInvokeOnMainThread(() => VendorNumber = DataFormatter.FormatVendor(VendorNumber));
                    _HandleSearchVendorsResult(await _SearchVendors());
                    break;

                default:
                    result = await base.Verify(fieldType);
                    break;
            }

            return result;
        }

        #endregion Protected Methods
    }
}
