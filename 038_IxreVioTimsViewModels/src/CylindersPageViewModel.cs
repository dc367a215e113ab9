/*
 * Looks up cylinders by tag ID or manufacturer serial number, taking the text either from a
 * scanned barcode or from the typed filter. The search command takes the action lock, then the
 * lookup checks the length, asks the inventory manager on a background task, and hands the result
 * to a handler. One cylinder opens the inquiry page, several open the list page, and none or a
 * failed request shows a dialog. The search lock is released here only on the length check or on a
 * failed search; after navigation it is left held.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public class CylindersPageViewModel : BaseScanningViewModel
    {
        private readonly LazyDependency<IInventoryManager> mInventoryManager =
            new LazyDependency<IInventoryManager>();

        private string mFilterText;
        private TimsRelayCommand<object> mSearchCommand;
        private CylinderSearchModeType mSearchMode;
        private TimsRelayCommand<object> mToggleSearchModeCommand;
        private string mBarcodeToSearch;

        #region Public Properties

        public string FilterText
        {
            get => mFilterText;
            set => Set(nameof(FilterText), ref mFilterText, value, false);
        }

        /// <summary>
        /// Indexes the placeholder table by the current mode; the SearchMode setter raises this
        /// property so the text follows mode changes.
        /// </summary>
        public string SearchBarPlaceholderText => CoreConstants.CylinderSearchBarPlaceholderTexts[mSearchMode];

        /// <summary>
        /// A non-null parameter is cast to Barcode and its primary value replaces the typed filter;
        /// a null parameter searches whatever text is already in FilterText.
        /// </summary>
        public override TimsRelayCommand<object> SearchCommand =>
            (mSearchCommand ?? (mSearchCommand = new TimsRelayCommand<object>(barcode =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name), false))
                {
                    if (barcode != null)
                    {
                        // The field is written directly and then the change is raised by hand, so
                        // the bound search bar shows the scanned value.
                        mFilterText = ((Barcode) barcode).PrimaryBarcode;
                        RaisePropertyChanged(() => FilterText);
                    }

                    mBarcodeToSearch = mFilterText;
                    _PerformLookup(mBarcodeToSearch);
                }
            })));

        public CylinderSearchModeType SearchMode
        {
            get => mSearchMode;
            set
            {
                Set(() => SearchMode, ref mSearchMode, value);
                RaisePropertyChanged(() => SearchBarPlaceholderText);
            }
        }

        /// <summary>
        /// The parameter is cast to CylinderSearchModeType, so it must carry that enum; the lock is
        /// released at once because the change ends here.
        /// </summary>
        public TimsRelayCommand<object> ToggleSearchModeCommand =>
            (mToggleSearchModeCommand ?? (mToggleSearchModeCommand = new TimsRelayCommand<object>(newMode =>
            {
                // only allow the user to cause a transition for an action that has not started execution
                // elsewhere
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mToggleSearchModeCommand.Name), true))
                {
                    SearchMode = (CylinderSearchModeType) newMode;
                    ActionLockCoordinator.UnlockAction(BuildActionUri(mToggleSearchModeCommand.Name));
                }
            })));

        /// <summary>
        /// Goes through the property so the placeholder text is refreshed too.
        /// </summary>
        public override void ChangeCylinderSearchMode(CylinderSearchModeType newSearchMode)
        {
            SearchMode = newSearchMode;
        }

        #endregion

        public void Initialize()
        {
            ShowBackIcon = false;
            ShowMenuIcon = true;

            PageTitle = "Cylinder Inquiry";
        }

        /// <summary>
        /// Hides the loading indicator before every branch, including the early authorization exit.
        /// </summary>
        private async Task _HandleSearchResult(Result<List<Cylinder>> retrieveCylinderResult)
        {
            UserDialogs.HideLoading();

            if (TryHandleAuthorizationFailure(retrieveCylinderResult.ErrorCode, NavigateForward))
            {
                return;
            }

            // A failed result, a null list and an empty list all fall to the not-found dialog,
            // which uses the result's message or "No cylinders found".
            if (retrieveCylinderResult.Success && (retrieveCylinderResult.Value != null) &&
                (retrieveCylinderResult.Value.Count > 0))
            {
                // For example, one match passes that single Cylinder to the inquiry page, while
                // three matches pass the whole list to the list page.
                if (retrieveCylinderResult.Value.Count == 1)
                {
                    NavigateForward(DestinationMappings.CylinderInquiryPage, retrieveCylinderResult.Value[0]);
                }
                else
                {
                    NavigateForward(DestinationMappings.CylinderListPage, retrieveCylinderResult.Value);
                }
            }
            else
            {
                // search failure
                ActionLockCoordinator.UnlockAction(BuildActionUri(mSearchCommand.Name));
                DialogManager.Show(new DialogMessage
                    {
                        Title = "Cylinders",
                        Message = retrieveCylinderResult.Message ?? "No cylinders found",
                        ButtonAcceptText = "OK"
                    }
                );
            }
        }

        private void _PerformLookup(string scannedBarcode)
        {
            var barcode = scannedBarcode.NullTrim();

            // This early return releases the search lock itself, because otherwise the only unlock
            // comes from the failure branch of the result handler.
            if (barcode.Length > CoreConstants.MAX_TAG_ID_LENGTH)
            {
                // The dialog title follows the search mode: "Tag ID" in TagId mode and "MFG Serial
                // #" otherwise.
                var description = SearchMode == CylinderSearchModeType.TagId ? "Tag ID" : "MFG Serial #";
                DialogManager.Show(new DialogMessage
                {
                    Title = description,
                    Message = $"{description} must be less than 24 characters long",
                    ButtonAcceptText = "OK"
                });
                ActionLockCoordinator.UnlockAction(BuildActionUri(mSearchCommand.Name));
                return;
            }

            // The task is not awaited, so the command returns right away while the lookup and its
            // result handling run on a background thread.
            Task.Run(async () =>
            {
                UserDialogs.ShowLoading($"Searching {scannedBarcode}...");
                // Only the field matching the current mode is filled and the other is left null,
                // so the manager is given one key to search by.
                var retrieveCylinderResult = await InventoryManager.RetrieveCylinder(
                    new Cylinder
                    {
                        Barcode = SearchMode == CylinderSearchModeType.TagId ? scannedBarcode : null,
                        ManufacturerSerialNumber =
                            SearchMode == CylinderSearchModeType.MfgSerialNumber ? scannedBarcode : null,
                        DoIncludeHistory = true // Load cyl data for caching
                    }
                );

                await _HandleSearchResult(retrieveCylinderResult);
            });
        }

        #region Private Properties

        /// <summary>
        /// Resolved lazily on first use, the same way as the other dependencies.
        /// </summary>
        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        #endregion
    }
}
