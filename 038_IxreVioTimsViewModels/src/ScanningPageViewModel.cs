/*
 * Handles one barcode scan for a page set up by a ScanningPageModel and hands the outcome to Back.
 * SearchCommand switches on the model's BarcodeScanType. Bin locations and manufacturer serial
 * numbers are returned straight away. Tag IDs, items and, when expanded lot tracking is on, gas
 * lot numbers are first looked up through the cylinder or inventory manager. The model's Part,
 * Supplier and Location narrow those lookups, and its flags decide which found items are accepted.
 * Successful paths end in Back with a ScanResult, while failures show a dialog and leave the page
 * open for another scan.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.Tims.Models;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.Validation;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using StaticConfiguration = IxreVio.Tims.Models.StaticConfiguration;
using Cylinder = IxreVio.MobileCore.Core.Cylinder;
using CylinderValidationEngine = IxreVio.MobileCore.Core.Validation.Cylinder.CylinderValidationEngine;

namespace IxreVio.Tims.ViewModels
{
    public class ScanningPageViewModel : BaseScanningViewModel
    {
        //+------------------------------------------------------------------------------------------------------
        //|  Members
        //+------------------------------------------------------------------------------------------------------
        private TimsRelayCommand<object> mSearchCommand;
        /// <summary>
        /// Set once by the constructor and read by the scan handlers. Its BarcodeScanType picks the
        /// branch in SearchCommand, and its Location, Part and Supplier feed the inventory
        /// searches.
        /// </summary>
        private ScanningPageModel mPageModel;

        /// <summary>
        /// Read through the CylinderManager and InventoryManager properties at the end of the
        /// class. Only the tag ID lookup uses the cylinder manager; the lot and item lookups use
        /// the inventory manager.
        /// </summary>
        private readonly LazyDependency<ICylinderManager> mCylinderManager = new LazyDependency<ICylinderManager>();
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();

        //+------------------------------------------------------------------------------------------------------
        //|  Constructors
        //+------------------------------------------------------------------------------------------------------
        public ScanningPageViewModel(ScanningPageModel model)
        {
            mPageModel = model;
            // The page title is taken from the description of the scan type that the model carries
            // when it is passed in.
            PageTitle = mPageModel.BarcodeScanType.ToDescription();
        }

        //+------------------------------------------------------------------------------------------------------
        //|  Commands
        //+------------------------------------------------------------------------------------------------------
        public override TimsRelayCommand<object> SearchCommand
        {
            get
            {
                // The command is built on first access and cached in mSearchCommand, which lets
                // the lambda read its own Name for the lock URI. Each branch casts the argument to
                // Barcode, so a command parameter of any other type throws at the cast.
                return mSearchCommand ?? (mSearchCommand = new TimsRelayCommand<object>(async barcode =>
                {
                    // A scan is handled only when the search action is not locked. While the scan
                    // is handled, the ChangeScannerTypeCommand action is locked as well.
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name)))
                    {
                        ActionLockCoordinator.LockAction(BuildActionUri(ChangeScannerTypeCommand.Name));

                        // A scan type not listed in this switch does nothing, and only the lock
                        // release below runs.
                        switch (mPageModel.BarcodeScanType)
                        {
                            case BarcodeScanType.BinLocation:
                                _HandleBinLocationScan((Barcode)barcode);
                                break;
                            case BarcodeScanType.NewTagId:
                                await _HandleNewTagIdScan((Barcode) barcode);
                                break;
                            case BarcodeScanType.Item:
                                await _HandleItemScan((Barcode) barcode);
                                break;
                            case BarcodeScanType.MfgSerialNumber:
                            {
                                // Manufacturer serial numbers need no lookup, so the raw primary
                                // barcode text is returned as the result.
                                var result = new ScanResult
                                {
                                    IsSuccess = true,
                                    Result = ((Barcode) barcode).PrimaryBarcode,
                                    BarcodeScanType = mPageModel.BarcodeScanType
                                };
                                Back(result);
                            }
                                break;
                            case BarcodeScanType.GasLotNumber:
                                // With expanded lot tracking off, no lookup is made. The scanned
                                // text becomes both the lot number and the manufacturer's lot
                                // number, and the expiration is set to DateTime.MinValue.
                                if (Tims.Models.StaticConfiguration.Order.IsExpandedLotTrackingEnabled)
                                {
                                    await _HandleGasLotNumberScan((Barcode) barcode);
                                }
                                else
                                {
                                    _HandleGasLotNumberScanBackNavigation(new Lot
                                    {
                                        ExpirationDate = DateTime.MinValue,
                                        ManufacturersLotNumber = ((Barcode)barcode).PrimaryBarcode,
                                        LotNumber = ((Barcode)barcode).PrimaryBarcode
                                    });
                                }
                                break;
                        }

                        // Both locks are released with a delay after the handler returns,
                        // including when the handler only showed an error dialog.
                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSearchCommand.Name));
                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(ChangeScannerTypeCommand.Name));
                    }
                }));
            }
        }

        //+------------------------------------------------------------------------------------------------------
        //|  Private methods
        //+------------------------------------------------------------------------------------------------------
        
        private async Task _HandleBinLocationScan(Barcode barcode)
        {
            // Bin locations are not validated, and the scanned text is returned as is.
            var result = new ScanResult
            {
                BarcodeScanType = BarcodeScanType.BinLocation,
                Result = barcode.PrimaryBarcode,
                IsSuccess = true
            };
            Back(result);
        }

        private async Task _HandleGasLotNumberScan(Barcode barcode)
        {
            // This local function is the dialog's accept action. It returns the scanned text as a
            // new lot with expiration DateTime.MinValue, which is the same shape used when lot
            // tracking is off.
            void PerformNavigationCoolaboration() => _HandleGasLotNumberScanBackNavigation(new Lot()
            {
                ExpirationDate = DateTime.MinValue,
                ManufacturersLotNumber = barcode.PrimaryBarcode,
                LotNumber = barcode.PrimaryBarcode
            });

            // The lookup is narrowed to the model's Part, Supplier and Location, with the scanned
            // text used as both lot numbers.
            var result = await _TryRetrieveGasLotNumber(barcode.PrimaryBarcode);
            // When TryHandleAuthorizationFailure reports that it dealt with the error code, the
            // rest of the handling is skipped.
            if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
            {
                if (result.Success)
                {
                    // An empty successful search means the lot is not on file. Accepting the
                    // question returns the lot anyway, while declining leaves the page open for
                    // another scan.
                    if (!result.Value.HasData())
                    {
                        DialogManager.Show(new DialogQuestion()
                        {
                            IsYesNoAlert = true,
                            Message = "Lot number !X! not on file for item. Add it to the Lot Number File?"
                                .Replace("!X!", barcode.PrimaryBarcode),
                            Title = "Lot Number",
                            AcceptAction = PerformNavigationCoolaboration,
                            DeclineAction = () => { return; },
                        });
                    }
                    else
                    {
                        // A found lot supplies only its expiration date, taken from the first lot
                        // in the first location of the first result. The lot numbers stay as
                        // scanned.
                        _HandleGasLotNumberScanBackNavigation(new Lot()
                        {
                            ExpirationDate = result.Value[0].Locations[0].Lots[0].ExpirationDate,
                            ManufacturersLotNumber = barcode.PrimaryBarcode,
                            LotNumber = barcode.PrimaryBarcode
                        });
                    }
                }
                else
                {
                    DisplayServiceCallError(result.Message);
                }
            }
        }

        /// <summary>
        /// All three gas lot paths share this method, so each one returns a Lot under the
        /// GasLotNumber scan type.
        /// </summary>
        private void _HandleGasLotNumberScanBackNavigation(Lot lot)
        {
            var result = new ScanResult
            {
                IsSuccess = true,
                Result = lot,
                BarcodeScanType = BarcodeScanType.GasLotNumber
            };
            Back(result);
        }

        private async Task _HandleItemScan(Barcode barcode)
        {
            // Validate minimum length of 2 characters
            bool invalidBarcodeLength = barcode.PrimaryBarcode.NullTrim().Length < CoreConstants.MIN_ITEM_LENGTH;
            // A too-short barcode skips the service call and builds a failed result locally with a
            // null Value. The else branch below uses invalidBarcodeLength to tell this case apart
            // from a service failure.
            var result = invalidBarcodeLength ? 
                new Result<System.Collections.Generic.List<Inventory>> { Success = false, Value = null } : 
                await _TryRetrieveItem(barcode.PrimaryBarcode);

            if (result.Success) {

                // Validate the item data and ensure valid data to respond with accordingly
                // If 'AllowAnyItemType' is true, require item data and the ability to populate 'Inventory.Locations.First()'
                // Else use the engine for all other validation
                var isItemValid = mPageModel.AllowAnyItemType
                    ? result.Value.HasData() && result.Value.First().Locations.HasData()
                    ? new Tuple<bool, string>(true, string.Empty)
                    : new Tuple<bool, string>(false, "Item not found")
                    : CylinderValidationEngine.ValidateInventorySearchResults(
                        result.Value, mPageModel.RequireTagIdItem, mPageModel.RequireQuantityControlledItem);

                // Example: with AllowAnyItemType true and a search that returns one item whose
                // Locations is empty, the tuple is (false, "Item not found") and that text is
                // shown. With the flag false, the engine's tuple decides, applying the tag ID and
                // quantity-controlled requirements.
                if (!isItemValid.Item1) {
                    // Show error dialog brah...
                    var dialogMessage = new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = isItemValid.Item2,
                        Title = "Item"
                    };
                    DialogManager.Show(dialogMessage);
                }
                else {
                    // Only the first match is returned. When the search found items, that list has
                    // already been replaced by ApplyMultipleMatchInventoryHierarchy in
                    // _TryRetrieveItem.
                    var inventoryItem = result.Value.First();
                    var scanResult = new ScanResult
                    {
                        IsSuccess = true,
                        Result = inventoryItem,
                        BarcodeScanType = BarcodeScanType.Item
                    };
                    Back(scanResult);
                }
            }
            else {
                // If we have reached this point, it means the was an error in IF third block above
                if(invalidBarcodeLength) {
                    // Show validation dialog
                    var dialogMessage = new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = "Barcode length must be 2 or more characters",
                        Title = "Item"
                    };
                    DialogManager.Show(dialogMessage);
                }
                else {
                    // Display service call failure dialog
                    DisplayServiceCallError(result.Message);
                }
            }
        }

        private async Task _HandleNewTagIdScan(Barcode barcode)
        {
            // A non-null result is a format violation. Its message is shown and no lookup is made.
            var validationDetails = MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ValidateTagIdToSearch(barcode.PrimaryBarcode, StaticConfiguration.Cylinder.TagFormatType);
            if(validationDetails != null) {
                var dialogMessage = new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Message = validationDetails.ViolationMessage,
                    Title = "Tag ID Validation"
                };
                DialogManager.Show(dialogMessage);
                return;
            }

            // The lookup uses the tag ID reformatted for the configured tag format, but the
            // unformatted primary barcode is what gets returned on success.
            var formattedTagId = barcode.PrimaryBarcode.ApplyTagIdFormat(StaticConfiguration.Cylinder.TagFormatType);
            var result = await _TryRetrieveCylinderForTagId(formattedTagId);
            if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
            {
                if (result.Success)
                {
                    // Finding no cylinder for the tag is the success case, because the tag is not
                    // yet on file. A tag that already belongs to a cylinder is rejected with a
                    // dialog.
                    if (result.Value == null)
                    {
                        var scanResult = new ScanResult
                        {
                            IsSuccess = true,
                            Result = barcode.PrimaryBarcode,
                            BarcodeScanType = BarcodeScanType.NewTagId
                        };
                        Back(scanResult);
                    }
                    else
                    {
                        var dialogMessage = new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Message = "Tag ID already on file",
                            Title = "Tag ID Validation"
                        };
                        DialogManager.Show(dialogMessage);
                    }
                }
                else
                {
                    // Display service call failure dialog
                    DisplayServiceCallError(result.Message);
                }
            }
        }

        private void _ShowCylinderSearchLoading()
        {
            UserDialogs.ShowLoading("Searching for cylinder...");
        }

        private async Task<Result<Cylinder>> _TryRetrieveCylinderForTagId(string tagIdToValidate)
        {
            // The loading indicator stays up for the whole awaited search and is hidden before the
            // result is handed back.
            _ShowCylinderSearchLoading();
            var cylinder = await CylinderManager.TrySearchForCylinderUsingTagId(tagIdToValidate); 
            UserDialogs.HideLoading();
            return cylinder;
        }

        private async Task<Result<System.Collections.Generic.List<Inventory>>> _TryRetrieveGasLotNumber(string barcode)
        {
            UserDialogs.ShowLoading("Searching for lot number...");

            // The search object carries one location and one lot built from the model and the
            // scanned text, and it matches by lot number only.
            var cyl = await InventoryManager.SearchInventoryLocations(new Inventory
            {
                Part = mPageModel.Part,
                Supplier = mPageModel.Supplier,
                Locations = new System.Collections.Generic.List<InventoryLocation> {
                    new InventoryLocation { Location = mPageModel.Location,
                        Lots = new System.Collections.Generic.List<Lot> {
                            new Lot { LotNumber = barcode,
                                ManufacturersLotNumber = barcode
                            }
                        }
                    }
                },
                RetrieveMatchingInventoryType = RetrieveMatchingInventoryType.LotNumber
            });
            UserDialogs.HideLoading();
            return cyl;
        }

        private async Task<Result<System.Collections.Generic.List<Inventory>>> _TryRetrieveItem(string barcode)
        {
            // The search looks in the model's location using free text across supplier part, lot
            // number and hardgood serial number. The search task starts before the loading
            // indicator is shown and is awaited afterwards.
            var t = InventoryManager.SearchInventoryLocations(new Inventory
            {
                Locations = new System.Collections.Generic.List<InventoryLocation> {
                    new InventoryLocation { Location = mPageModel.Location }
                },
                SearchText = barcode,
                RetrieveMatchingInventoryType = RetrieveMatchingInventoryType.SupplierPart | RetrieveMatchingInventoryType.LotNumber | RetrieveMatchingInventoryType.HardgoodSerialNumber
            });

            UserDialogs.ShowLoading("Searching for item...");
            var cyl = await t;
            if (cyl.Value.HasData())
            {
                // When the search found items, the list is replaced by the output of
                // ApplyMultipleMatchInventoryHierarchy, and _HandleItemScan returns the first
                // entry of that output.
                cyl.Value = InventoryManager.ApplyMultipleMatchInventoryHierarchy(cyl.Value);
            }
            UserDialogs.HideLoading();

            return cyl;
        }

        /// <summary>
        /// Both properties read the lazy dependency's Value on each access.
        /// </summary>
        protected ICylinderManager CylinderManager => mCylinderManager.Value;
        protected IInventoryManager InventoryManager => mInventoryManager.Value;
    }
}
