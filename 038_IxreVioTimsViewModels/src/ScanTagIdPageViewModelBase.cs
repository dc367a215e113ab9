/*
 * Abstract view model for a page where the user types or scans a tag ID, or a manufacturer serial
 * number depending on SearchMode, to look up a cylinder. SearchCommand takes the entered or
 * scanned text and validates it. On success it resets the shared Cylinder and starts a background
 * search whose result goes to the subclass's HandleRetrievedCylinderResultForTagId. Subclasses can
 * route found cylinders through HandleExistingCylinderResultBase, then call NavigateToDetailsPage.
 * FilterText and TagId read and write the same mTagId field.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.Validation.Cylinder;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public abstract class ScanTagIdPageViewModelBase : BaseScanningViewModel
    {
        #region Constructor

        protected ScanTagIdPageViewModelBase()
        {
            ShowMenuIcon = true;
            // Starting from an empty string means validation and search never receive null text
            // when the user searches before typing.
            mTagId = string.Empty;
        }

        #endregion


        #region Fields

        private readonly LazyDependency<ICylinderManager> mCylinderManager = new LazyDependency<ICylinderManager>();
        private readonly LazyDependency<IReferenceDataManager> mReferenceDataManager = new LazyDependency<IReferenceDataManager>();
        private TimsRelayCommand<object> mSearchCommand;
        private CylinderSearchModeType mSearchMode;
        private string mTagId;

        #endregion


        #region Properties

        /// <summary>
        /// This is a shared cylinder entity between the detail and search page.
        /// </summary>
        protected Cylinder Cylinder { get; set; }

        /// <summary>
        /// TIMS logic access for cylinders.
        /// </summary>
        protected ICylinderManager CylinderManager => mCylinderManager.Value;

        protected IReferenceDataManager ReferenceDataManager => mReferenceDataManager.Value;
        /// <summary>
        /// Unlike FilterText, this setter raises no change notification, so views bound to
        /// FilterText do not refresh when it is used.
        /// </summary>
        protected string TagId { get => mTagId; set => mTagId = value; }

        #endregion


        #region Bindings for View

        public string FilterText
        {
            get => mTagId;
            set => Set(ref mTagId, value);
        }

        public virtual string SearchBarPlaceholderText => "Type or scan a tag ID";

        /// <summary>
        /// The command is built on first access and cached, so every later read returns the same
        /// instance and Name.
        /// </summary>
        public override TimsRelayCommand<object> SearchCommand =>
            mSearchCommand ??
            (mSearchCommand = new TimsRelayCommand<object>(async barcode =>
            {
                // A search that arrives while the search action is locked is dropped silently.
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name)))
                {
                    // Locking the scan button stops a scan from starting a second search while
                    // this one is validating.
                    ActionLockCoordinator.LockAction(BuildActionUri(ScanButtonCommand.Name));
                    if (barcode != null)
                    {
                        // The scanner passes a Barcode here, and its primary value replaces
                        // whatever was typed. Because the field is written directly, the next line
                        // raises the notification that Set would have raised.
                        mTagId = ((Barcode)barcode).PrimaryBarcode;
                        RaisePropertyChanged(() => FilterText);
                    }

                    // Each validator returns null when the text is acceptable and otherwise a
                    // violation carrying the message shown below.
                    var validationViolation = SearchMode == CylinderSearchModeType.TagId
                        ? MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ValidateTagIdToSearch(mTagId, StaticConfiguration.Cylinder.TagFormatType)
                        : CylinderStagingValidator.IsMfgSerialNumberValidLength(mTagId);

                    if (validationViolation == null)
                    {
                        // Giving each search a fresh Cylinder keeps data from the previous lookup
                        // out of the handlers and details page.
                        Cylinder = new Cylinder();
                        SearchCylinders(mTagId);
                    }
                    else
                    {
                        DialogManager.Show(new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Message = validationViolation.ViolationMessage,
                            Title = SearchMode == CylinderSearchModeType.TagId
                                ? "Tag ID Validation"
                                : "MFG Serial Number Validation"
                        });
                    }

                    // SearchCylinders returns as soon as the search is queued, so both unlocks
                    // happen before the lookup finishes. The search action unlocks after a delay,
                    // and the scan button unlocks at once.
                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSearchCommand.Name));
                    ActionLockCoordinator.UnlockAction(BuildActionUri(ScanButtonCommand.Name));
                }
            }));

        public virtual CylinderSearchModeType SearchMode
        {
            get => mSearchMode;
            set => Set(() => SearchMode, ref mSearchMode, value);
        }

        #endregion


        #region Method Abstractions

        protected abstract void HandleExistingCylinderResult(Cylinder cylinder);

        protected abstract void HandleRetrievedCylinderResultForTagId(Result<Cylinder> retrieveResult);

        protected abstract void SetPageTitle();

        #endregion


        #region Protected Methods

        /// <summary>
        /// retrieveResult must hold a value. validationFunc returns (passed, message): when passed
        /// is false, the message is shown and the subclass handler is not called.
        /// </summary>
        protected void HandleExistingCylinderResultBase(Result<Cylinder> retrieveResult, Func<Tuple<bool, string>> validationFunc)
        {
            var cylinder = retrieveResult.Value;
            // The state is set before validation, so a cylinder that fails validation is still
            // marked BarcodeOnFile.
            cylinder.CylinderState = CylinderState.BarcodeOnFile;

            var optionalResult = validationFunc.Invoke();

            if (!optionalResult.Item1)
            {
                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Message = optionalResult.Item2,
                    Title = "Tag ID Validation"
                });

                return;
            }

            HandleExistingCylinderResult(cylinder);
        }

        protected virtual void NavigateToDetailsPage(ApplicationModeType modeType)
        {
            // In these two modes the tag ID is taken from the cylinder's barcode, so the
            // formatting below uses the barcode on file rather than the search text.
            if (modeType == ApplicationModeType.Recertify || modeType == ApplicationModeType.RetireCylinder)
            {
                // If the scanned cylinder was not recert or retire and then was it, make sure we keep the barcode
                mTagId = Cylinder.Barcode;
            }

            // Cylinder must already exist here, as it does after a successful SearchCommand.
            Cylinder.Barcode = TagId.ApplyTagIdFormat(StaticConfiguration.Cylinder.TagFormatType);

            ViewModelHelper.LocalSettings.ApplicationModeType = modeType;

            // ResetDetailPage tells the receiver to start the details page fresh for the new mode
            // and cylinder.
            SendMessageOnUiThread(new ChangeModeMessage { Mode = modeType, Cylinder = Cylinder, ResetDetailPage = true });
        }

        private async Task<Result<Cylinder>> _SearchCylindersByTagId(string tagIdToValidate)
        {
            UserDialogs.ShowLoading("Searching for cylinder...");
            var result = await CylinderManager.SearchCylindersByTagId(tagIdToValidate);
            UserDialogs.HideLoading();

            return result;
        }

        #endregion


        #region Public Methods

        public virtual void SearchCylinders(string barcode)
        {
            // The search uses the current mTagId. Because it runs in Task.Run, the abstract
            // handler is called on a background thread, not the UI thread.
            Task.Run(async () => { HandleRetrievedCylinderResultForTagId(await _SearchCylindersByTagId(mTagId)); });
        }


        #endregion
    }
}
