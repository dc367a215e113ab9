/*
 * Takes a scanned barcode and either hands it straight back as a lot number or looks it up on the
 * server, then returns to the previous page with the result. Initialize must run first, because
 * the search command, the lookup and both result handlers all read the scanning model it stores. A
 * scan goes from SearchCommand to _PerformLookup, then on a background task to a manager call, and
 * then to one of the two result handlers. The search action is unlocked again only in the
 * handlers' no-match branches, so the user can scan again after a failed lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Helpers;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Lookups run off the UI thread, so the result handlers hide the loading dialog themselves
    /// before they navigate or show a message.
    /// </summary>
    public class QuickOrderScanPageViewModel : BaseScanningViewModel
    {
        #region Public Members

        /// <summary>
        /// The command is created on first access and then reused, so mSearchCommand.Name is the
        /// same name the handlers later unlock; a null barcode or a refused action lock makes the
        /// scan do nothing.
        /// </summary>
        public override TimsRelayCommand<object> SearchCommand =>
            mSearchCommand ?? (mSearchCommand = new TimsRelayCommand<object>(barcode =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name), false) && barcode != null)
                {
                    // Grab our searched barcode value.
                    mBarcodeToSearch = ((Barcode)barcode).PrimaryBarcode;

                    // The barcode is also kept in mBarcodeToSearch so _HandleSearchResult can
                    // stamp it onto the returned response.
                    _PerformLookup(mBarcodeToSearch);
                }
            }, CoreConstants.DEFAULT_TIMS_RELAY_COMMAND_NAME));

        #endregion

        #region Initialize

        /// <summary>
        /// The title depends only on IsQuickOrder, while _PerformLookup checks IsLotNumber as well
        /// as IsQuickOrder to choose the lookup.
        /// </summary>
        public void Initialize(GeneralScanningModel generalScanningModel)
        {
            mGeneralScanningModel = generalScanningModel;

            if (mGeneralScanningModel.IsQuickOrder)
                PageTitle = "Quick Order Scanning";
            else
                PageTitle = "Lot Number Scanning";
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A lookup succeeds only if at least one returned inventory item matches both the scanning
        /// model's supplier and its part. The method has no await in it, so it runs to completion
        /// synchronously.
        /// </summary>
        private async Task _HandleLotSearchResult(Result<List<Inventory>> retrieveLotResult, string lotNumber)
        {
            UserDialogs.HideLoading();

            // If there was an authentication error, we don't need to process further.
            var authorizationFailureHandled = TryHandleAuthorizationFailure(retrieveLotResult.ErrorCode,
                NavigateForward);
            
            // When the authorization failure has been handled, nothing more happens here, and the
            // search action is not unlocked.
            if (!authorizationFailureHandled)
            {
                // Require a part and supplier match.
                if (retrieveLotResult.Success && retrieveLotResult.Value != null && retrieveLotResult.Value.Any(item =>
                        item.Supplier.Matches(mGeneralScanningModel.Supplier) &&
                        item.Part.StringsNullTrimMatchIgnoreCase(mGeneralScanningModel.Part)))
                {
                    // The value sent back is the scanned text upper-cased, not a value taken from
                    // the matched item.
                    Back(new LotTrackingInformationResponse { LotNumber = lotNumber.ToUpper() });
                }
                else
                {
                    // Re-enable the search button, so the user can re-attempt.
                    ActionLockCoordinator.UnlockAction(BuildActionUri(mSearchCommand.Name));

                    // The server's message is shown when it has one; otherwise the fixed "Invalid
                    // lot number" text is used.
                    DialogManager.Show(new DialogMessage
                    {
                        Title = "Lot Number Search",
                        Message = retrieveLotResult.Message ?? "Invalid lot number",
                        ButtonAcceptText = "OK"
                    });
                }
            }
        }

        /// <summary>
        /// A quick-order search counts as a success only if the response holds at least one
        /// customer.
        /// </summary>
        private async Task _HandleSearchResult(Result<FrontCounterResponse> retrieveOrdersResult)
        {
            UserDialogs.HideLoading();

            // If there was an authentication error, we don't need to 
            // process further.
            var authorizationFailureHandled = TryHandleAuthorizationFailure(retrieveOrdersResult.ErrorCode,
                NavigateForward);

            if (!authorizationFailureHandled)
            {
                if (retrieveOrdersResult.Success && retrieveOrdersResult.Value != null &&
                    retrieveOrdersResult.Value.Customers != null &&
                    retrieveOrdersResult.Value.Customers.Any())
                {
                    // The whole Result is sent back, with SearchText set to the scanned barcode.
                    retrieveOrdersResult.Value.SearchText = mBarcodeToSearch;
                    Back(retrieveOrdersResult);
                }
                else
                {
                    // Re-enable the search button, so the user can re-attempt.
                    ActionLockCoordinator.UnlockAction(BuildActionUri(mSearchCommand.Name));
                    // The Replace call is case-sensitive and swaps every "and" in the joined
                    // search types, so "parts and orders" would become "No parts or orders found".
                    SendOkAlertMessage("Search",
                        retrieveOrdersResult.Message ??
                        $"No {mGeneralScanningModel.QuickOrderSearchTypes.CommaJoin().Replace("and", "or")} found");
                }
            }
        }

        private void _PerformLookup(string scannedBarcode)
        {
            // In lot-number mode without expanded lot tracking, the server is skipped and the scan
            // is returned upper-cased, so "ab12" comes back as "AB12".
            if (mGeneralScanningModel.IsLotNumber &&
                !StaticConfiguration.Order.IsExpandedLotTrackingEnabled)
            {
                Back(new LotTrackingInformationResponse { LotNumber = scannedBarcode.ToUpper() });
                return;
            }

            // The task is not awaited, so _PerformLookup returns at once and the handlers run on a
            // worker thread.
            Task.Run(async () =>
            {
                // Show loading dialog.
                UserDialogs.ShowLoading($"Searching {scannedBarcode}...");

                // Quick order looks up counter orders; a lot number is looked up for the scanning
                // model's item at its location.
                if (mGeneralScanningModel.IsQuickOrder)
                {
                    // The search type comes from the device's local settings, not from the
                    // scanning model.
                    await _HandleSearchResult(await OrdersManager.RetrieveFrontCounterOrders(new FrontCounterRequest
                    {
                        SearchText = scannedBarcode,
                        FrontCounterSearchType = ViewModelHelper.LocalSettings.FrontCounterSearchType
                    }));
                }
                else
                {
                    // The Inventory object serves as the query: it carries the model's part,
                    // supplier and single location, and asks for a match by lot number on the
                    // scanned text.
                    await _HandleLotSearchResult(await InventoryManager.SearchInventory(new Inventory
                    {
                        Locations = new List<InventoryLocation> { new InventoryLocation { Location = mGeneralScanningModel.Location } },
                        Part = mGeneralScanningModel.Part,
                        RetrieveMatchingInventoryType = RetrieveMatchingInventoryType.LotNumber,
                        SearchText = scannedBarcode,
                        Supplier = mGeneralScanningModel.Supplier
                    }), scannedBarcode);
                }
            });
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Each manager is resolved from the container on its first use, through the property
        /// below.
        /// </summary>
        private readonly LazyDependency<IInventoryManager> mInventoryManager =
            new LazyDependency<IInventoryManager>();

        private readonly LazyDependency<IOrdersManager> mOrdersManager = new LazyDependency<IOrdersManager>();

        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        protected IOrdersManager OrdersManager => mOrdersManager.Value;

        #endregion

        #region Private Members

        private TimsRelayCommand<object> mSearchCommand;
        private GeneralScanningModel mGeneralScanningModel;
        private string mBarcodeToSearch;

        #endregion
    }
}
