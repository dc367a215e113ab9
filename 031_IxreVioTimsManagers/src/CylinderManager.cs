/*
 * Wraps the cylinder service proxy with the steps the app needs around each call. Most write
 * operations either trim and stamp the caller's cylinder or build a new one. Stamping sets a
 * source type and the user's initials from LocalSettings. Each call then goes to
 * CylindersServiceProxy inside BaseManager's ProcessResultMethodAsync or ProcessMethod wrapper.
 * Service failures are turned into typed ValidationFailureType values by matching message text, or
 * a message that is one of two fixed GUIDs, so callers can branch on them. The date helpers and
 * FillRetainedValues read StaticConfiguration.Cylinder, which decides which dates must be entered
 * and which values carry over from one tagged cylinder to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.Validation.Cylinder;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Interfaces.Location;
using IxreVio.MobileCore.Interfaces.Permission;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Location;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using Newtonsoft.Json;

namespace IxreVio.Tims.Managers
{
    public class CylinderManager : BaseManager, ICylinderManager
    {
        public LocationResult LocationResult { get; set; }
        /// <summary>
        /// Sends the cylinder to the service as given, with no trimming or stamping of source type
        /// or initials, and returns the service result, changed only in the duplicate-tag case
        /// below.
        /// </summary>
        public async Task<Result<Cylinder>> AttachTag(Cylinder cylinder)
        {
            return await ProcessResultMethodAsync(async () =>
            {
                var cylinderJson = JsonConvert.SerializeObject(cylinder);

                var result = await CylindersServiceProxy.AttachTag(cylinder).ConfigureAwait(false);

                // The service reports a duplicate tag only through the message text, so "already
                // on file" is matched case-insensitively and turned into a typed
                // AlreadyOnFile failure that callers can branch on. NullTrim keeps a null
                // message from throwing here.
                if (!result.Success && result.ErrorCode == ErrorCode.ApiValidationFailure && result.Message.NullTrim().ToLower().IndexOf("already on file", StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    result.ValidationFailureType = ValidationFailureType.AlreadyOnFile;
                    result.Message = "Tag ID already on file";
                }
                return result;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Picks the date a picker opens on for one field. The entered text is parsed only when
        /// that field's validator reports no violation. A failed check, a failed parse or an
        /// unlisted field type leaves parseResult false and returns today. For example, RetestDate
        /// text that fails ValidateRetestDate is never parsed, so the picker opens on
        /// DateTime.Today.
        /// </summary>
        public DateTime CalculateDatePickerInitialValue(CylinderFieldType cylinderFieldType, string date,
            bool? isShelfLifeRequired)
        {
            return ProcessMethod(() =>
            {
                var parseResult = false;
                var dateResult = new DateTime();

                switch (cylinderFieldType)
                {
                    case CylinderFieldType.OriginalManufactureDate:
                    {
                        // Manufacture date skips validation and is tried against this fixed format
                        // list, so "031520" under MMddyy reads as month 03, day 15 and two-digit
                        // year 20.
                        var parseFormats = new[]
                        {
                            "MMddyy", "MM/dd/yyyy", "MMddyyyy", "MM/dd/yy", "M/dd/yyyy", "MM/d/yyyy", "M/d/yyyy"
                        };
                        parseResult = date.TryParseDate(parseFormats, out dateResult);
                        break;
                    }
                    case CylinderFieldType.ManufacturersDate:
                    {
                        if (CylinderValidationEngine.ValidateManufacturerDate(date,
                                StaticConfiguration.Cylinder.DoRequireManufacturerDate) == null)
                            parseResult = date.TryParseDate(CylinderValidationEngine.ManufacturerDateFormats,
                                out dateResult);
                        break;
                    }
                    case CylinderFieldType.RetestDate:
                    {
                        // Whether a retest date is required comes from static configuration here,
                        // while shelf life takes it from the caller.
                        if (CylinderValidationEngine.ValidateRetestDate(date,
                                StaticConfiguration.Cylinder.DoRequireRetestDate, false) == null)
                            parseResult = date.TryParseDate(CylinderValidationEngine.RetestDateFormats,
                                out dateResult);
                        break;
                    }
                    case CylinderFieldType.ShelfLifeDate:
                    {
                        // isShelfLifeRequired must have a value for this field, because .Value
                        // throws InvalidOperationException on a null.
                        if (CylinderValidationEngine.ValidateShelfLifeDate(date, isShelfLifeRequired.Value) == null)
                            parseResult = date.TryParseDate(CylinderValidationEngine.ShelfLifeDateFormats,
                                out dateResult);
                        break;
                    }
                    case CylinderFieldType.LotNumberExpirationDate:
                    {
                        // The lot validator parses as it validates. A default DateTime in the out
                        // value means nothing usable was parsed, so the picker still falls back to
                        // today even with no violation.
                        if (CylinderValidationEngine.ValidateLotExpirationDate(date, out dateResult) == null)
                            if (dateResult != new DateTime())
                                parseResult = true;
                        break;
                    }
                }
                if (!parseResult)
                    return DateTime.Today;
                return dateResult;
            });
        }
        /// <summary>
        /// Changes the caller's cylinder: trims its text fields, marks it as a fill, and sets the
        /// quantity and the initials before forwarding it.
        /// </summary>
        public async Task<Result<Guid>> Fill(Cylinder cylinder, int quantity)
        {
            return await ProcessResultMethodAsync(async () =>
            {
                _CleanCylinder(cylinder);
                cylinder.CylinderSourceType = CylinderSourceType.TimsPlantFillCylinder;
                cylinder.Quantity = quantity;
                cylinder.UserInitials = LocalSettings.Initials;
                return await CylindersServiceProxy.Fill(cylinder).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Copies values from the previously tagged cylinder onto the new one. A null previous
        /// cylinder leaves the target untouched. The first block is always copied, while each later
        /// group is copied only when its StaticConfiguration flag is on.
        /// </summary>
        public void FillRetainedValues(Cylinder lastTaggedCylinder, Cylinder cylinder)
        {
            ProcessMethod(() =>
            {
                if (lastTaggedCylinder != null)
                {
                    cylinder.OwningCustomerCode = lastTaggedCylinder.OwningCustomerCode;
                    cylinder.OwningVendorNumber = lastTaggedCylinder.OwningVendorNumber;
                    cylinder.OwnerFirstName = lastTaggedCylinder.OwnerFirstName;
                    cylinder.OwnerLastName = lastTaggedCylinder.OwnerLastName;
                    cylinder.Supplier = lastTaggedCylinder.Supplier;
                    cylinder.Part = lastTaggedCylinder.Part;
                    cylinder.Location = lastTaggedCylinder.Location;
                    cylinder.IsExchange = lastTaggedCylinder.IsExchange;
                    cylinder.Workflow = lastTaggedCylinder.Workflow;
                    cylinder.WorkflowState = lastTaggedCylinder.WorkflowState;
                    cylinder.IsLotTracked = lastTaggedCylinder.IsLotTracked;
                    cylinder.IsShelfLifeRequired = lastTaggedCylinder.IsShelfLifeRequired;
                    cylinder.IsVariableVolumeGas = lastTaggedCylinder.IsVariableVolumeGas;
                    cylinder.IsVolumeInQuantity = lastTaggedCylinder.IsVolumeInQuantity;
                    cylinder.SpecialFactor = lastTaggedCylinder.SpecialFactor;
                    cylinder.CylinderVolume = lastTaggedCylinder.CylinderVolume;
                    cylinder.DecimalsInVolume = lastTaggedCylinder.DecimalsInVolume;
                    cylinder.ItemDescription = lastTaggedCylinder.ItemDescription;
                    // IsShelfLifeRequired has just been copied from the previous cylinder, so the
                    // shelf-life date follows only when that cylinder required one; otherwise the
                    // target keeps its own date.
                    if (cylinder.IsShelfLifeRequired)
                        cylinder.ShelfLifeExpirationDate = lastTaggedCylinder.ShelfLifeExpirationDate;
                    // Lot number and lot expiration date carry over together under one flag, as do
                    // the plus and star steel markings.
                    var cylinderConfiguration = StaticConfiguration.Cylinder;
                    if (cylinderConfiguration.DoRetainRfAttachLotNumber)
                    {
                        cylinder.GasLotNumber = lastTaggedCylinder.GasLotNumber;
                        cylinder.LotExpirationDate = lastTaggedCylinder.LotExpirationDate;
                    }
                    if (cylinderConfiguration.DoRetainRfAttachDotNumber) cylinder.DotNumber = lastTaggedCylinder.DotNumber;
                    if (cylinderConfiguration.DoRetainRfAttachMfgDate)
                        cylinder.OriginalManufactureDate = lastTaggedCylinder.OriginalManufactureDate;
                    if (cylinderConfiguration.DoRetainRfAttachRetestDate)
                        cylinder.RetestDate = lastTaggedCylinder.RetestDate;
                    if (cylinderConfiguration.DoRetainRfExchangeOwnership) cylinder.IsExchange = lastTaggedCylinder.IsExchange;
                    if (cylinderConfiguration.DoRetainRfAttachSteelMarkings)
                    {
                        cylinder.IsPlus = lastTaggedCylinder.IsPlus;
                        cylinder.IsStar = lastTaggedCylinder.IsStar;
                    }
                }
            });
        }

        /// <summary>
        /// Same preparation as Fill, plus a shelf-life rule: when no shelf life is required, the
        /// date is forced to DateTime.MaxValue, the same value ValidateAndFormatShelfLifeDate
        /// returns for "None".
        /// </summary>
        public async Task<Result<Guid>> ReceiveFromVendor(Cylinder cylinder, int quantity)
        {
            return await ProcessResultMethodAsync(async () =>
            {
                _CleanCylinder(cylinder);
                cylinder.ShelfLifeExpirationDate = cylinder.IsShelfLifeRequired
                    ? cylinder.ShelfLifeExpirationDate
                    : DateTime.MaxValue;
                cylinder.CylinderSourceType = CylinderSourceType.TimsPlantReceiveFromVendor;
                cylinder.Quantity = quantity;
                cylinder.UserInitials = LocalSettings.Initials;
                return await CylindersServiceProxy.ReceiveFromVendor(cylinder).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Stamps every item of the caller's list in place with the transaction type, a module name
        /// taken from that type's description and a unit-of-measure count of 1. It then sends all
        /// items in one request. An empty list still produces a request, with an empty Values
        /// array.
        /// </summary>
        public async Task<Result<List<ReplenishQuantity>>> ReplenishQuantities(List<ReplenishQuantity> replenishQuantities, InventoryAuditTransactionType transactionType)
        {
            return await ProcessResultMethodAsync(async () =>
            {
                foreach (var replenishQuantity in replenishQuantities)
                {
                    replenishQuantity.InventoryAuditTransactionType = transactionType;
                    replenishQuantity.ModuleName = replenishQuantity.InventoryAuditTransactionType.ToDescription();
                    replenishQuantity.UnitOfMeasureCount = 1;
                }

                // ToArray fixes the set of items sent, so items added to the list afterwards are
                // not part of this request.
                var replenishQuantityRequest = new Request<ReplenishQuantity>
                {
                    Values = replenishQuantities.ToArray()
                };

                return await CylindersServiceProxy.ReplenishQuantities(replenishQuantityRequest).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds a new cylinder holding only the identifiers, initials, retest date and workflow
        /// state. No stored cylinder is read, so every other field stays as the Cylinder
        /// constructor leaves it.
        /// </summary>
        public async Task<Result<Guid>> Requalify(Guid locationId, DateTime retestDate, Guid cylinderId,
            CylinderWorkflowState workFlow)
        {
            return await ProcessResultMethodAsync(async () =>
            {
                var cylinder = new Cylinder
                {
                    CylinderSourceType = CylinderSourceType.TimsPlantRequalifyCylinders,
                    CylinderId = cylinderId,
                    UserInitials = LocalSettings.Initials,
                    LocationId = locationId,
                    RetestDate = retestDate,
                    WorkflowState = workFlow
                };
                return await CylindersServiceProxy.Requalify(cylinder).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Searches by manufacturer code and serial number and returns the whole list. Both
        /// not-on-file messages set in _SearchCylinders are replaced here by one
        /// manufacturer-specific text, since only the failure type is checked.
        /// </summary>
        public async Task<Result<List<Cylinder>>> SearchCylindersByManufacturer(string manufacturersCode,
            string manufacturersSerialNumber, bool includeHistory, bool lockCylinder)
        {
            return await ProcessResultMethodAsync(async () =>
            {
                var cylinder = new Cylinder
                {
                    DoIncludeHistory = includeHistory,
                    DoLockSingleCylinderResult = lockCylinder,
                    ManufacturerCode = manufacturersCode,
                    ManufacturerSerialNumber = manufacturersSerialNumber
                };
                var serviceResult = await _SearchCylinders(cylinder).ConfigureAwait(false);
                if (serviceResult.ValidationFailureType == ValidationFailureType.NotOnFile)
                    serviceResult.Message = "MFG serial number not on file";
                return serviceResult;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Searches by barcode and narrows the list result to a single cylinder through
        /// ResultTranslator. A failure to lock arrives here as CouldNotObtainLock from
        /// _SearchCylinders.
        /// </summary>
        public async Task<Result<Cylinder>> SearchCylindersByTagId(string tagId, bool lockCylinder, bool includeHistory)
        {
            return await ProcessResultMethodAsync(async () =>
            {
                var cylinder = new Cylinder
                {
                    Barcode = tagId,
                    DoIncludeHistory = includeHistory,
                    DoLockSingleCylinderResult = lockCylinder
                };
                var serviceResult = await _SearchCylinders(cylinder).ConfigureAwait(false);
                return ResultTranslator.TranslateListResultToSingleResult(serviceResult);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Trims the cylinder's fields and records the send date in both DateSentToVendor and
        /// LastSentToVendorDate before forwarding.
        /// </summary>
        public async Task<Result<Guid>> ShipToVendor(Cylinder cylinder, DateTime dateSentToVendor)
        {
            return await ProcessResultMethodAsync(async () =>
            {
                _CleanCylinder(cylinder);
                cylinder.CylinderSourceType = CylinderSourceType.TimsPlantShipToVendor;
                cylinder.DateSentToVendor = dateSentToVendor;
                cylinder.LastSentToVendorDate = dateSentToVendor;
                cylinder.UserInitials = LocalSettings.Initials;
                return await CylindersServiceProxy.ShipToVendor(cylinder).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// A null truck number is sent as 0; for example, Transfer(location, null, id, state)
        /// yields TruckNumber 0.
        /// </summary>
        public async Task<Result<Guid>> Transfer(Guid locationId, decimal? truckNumber, Guid cylinderId, CylinderWorkflowState workFlow)
        {
            return await ProcessResultMethodAsync(async () =>
            {
                var cylinder = new Cylinder
                {
                    CylinderSourceType = CylinderSourceType.TimsPlantTransferCylinders,
                    CylinderId = cylinderId,
                    LocationId = locationId,
                    TruckNumber = truckNumber ?? 0,
                    UserInitials = LocalSettings.Initials,
                    WorkflowState = workFlow
                };
                return await CylindersServiceProxy.Transfer(cylinder).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Same shape as Requalify but without a retest date; the workflow state passed in is sent
        /// as given.
        /// </summary>
        public async Task<Result<Guid>> Transition(Guid cylinderId, Guid locationId, CylinderWorkflowState cylinderWorkflowState)
        {
            return await ProcessResultMethodAsync(async () =>
            {
                var cylinder = new Cylinder
                {
                    CylinderSourceType = CylinderSourceType.TimsPlantTransitionCylinders,
                    CylinderId = cylinderId,
                    LocationId = locationId,
                    UserInitials = LocalSettings.Initials,
                    WorkflowState = cylinderWorkflowState
                };
                return await CylindersServiceProxy.Transition(cylinder).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Checks whether a tag ID is in use: a tag ID not on file is a successful search with no
        /// cylinder, so it is free to attach.
        /// </summary>
        public async Task<Result<Cylinder>> TrySearchForCylinderUsingTagId(string tagId)
        {
            // Searches without lock or history. Only NotOnFile is turned into success, so a lock
            // failure or any other error stays a failure.
            var result = await SearchCylindersByTagId(tagId, false, false).ConfigureAwait(false);
            if (result.ValidationFailureType == ValidationFailureType.NotOnFile)
                result.Success = true;
            return result;
        }

        /// <summary>
        /// Sends the cylinder as given and applies the same duplicate-tag translation as AttachTag
        /// to the result.
        /// </summary>
        public async Task<Result<Cylinder>> UpdateCylinder(Cylinder cylinder)
        {
            return await ProcessResultMethodAsync(async () =>
            {
                var result = await CylindersServiceProxy.UpdateCylinder(cylinder).ConfigureAwait(false);

                if (!result.Success && result.ErrorCode == ErrorCode.ApiValidationFailure && result.Message.NullTrim().ToLower().IndexOf("already on file", StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    result.ValidationFailureType = ValidationFailureType.AlreadyOnFile;
                    result.Message = "Tag ID already on file";
                }
                return result;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Validates and parses lot expiration text in one pass. The returned error and date are
        /// independent: a non-default parsed date is returned even alongside a violation, and text
        /// yielding no date gives a null date and an empty string.
        /// </summary>
        public (ErrorInfo errorInfo, DateTime? lotExpirationDate, string formattedDate) ValidateAndFormatLotExpirationDate(string lotExpirationDate)
        {
            return ProcessMethod(() => 
            {
                var formattedDate = string.Empty;
                DateTime? parsedLotExpirationDate = null;
                ErrorInfo errorInfo = null;
                var violation = CylinderValidationEngine.ValidateLotExpirationDate(
                    lotExpirationDate.NullTrim(),
                    out var parsedDate);
                if (violation != null)
                    errorInfo = new ErrorInfo("Lot Expiration Date Validation", violation.ViolationMessage);
                else
                    parsedLotExpirationDate = null;
                if (parsedDate != new DateTime())
                {
                    parsedLotExpirationDate = parsedDate;
                    // "d" is the current culture's short date pattern, so the display text follows
                    // device settings.
                    formattedDate = parsedDate.ToString("d");
                }
                return (errorInfo, parsedLotExpirationDate, formattedDate);
            });
        }

        /// <summary>
        /// Returns an error whenever the validator reports a violation, and separately a display
        /// string and a date. "None" gives "None" and DateTime.MaxValue. Parsable text gives its
        /// short-date string, but the date stays DateTime.MinValue unless validation passed.
        /// Unparsable text gives an empty string and MinValue.
        /// </summary>
        public (ErrorInfo errorInfo, DateTime parsedShelfDate, string formattedDate) ValidateAndFormatShelfLifeDate(string shelfLifeDate, bool isShelfLifeDateRequired)
        {
            return ProcessMethod(() =>
            {
                var formattedDate = string.Empty;
                var parsedShelfDate = DateTime.MinValue;
                ErrorInfo errorInfo = null;
                var trimmedShelfDate = shelfLifeDate.NullTrim();
                var checkShelfDateNone = CylinderValidationEngine.ValidateShelfLifeDate(trimmedShelfDate, isShelfLifeDateRequired);
                if (checkShelfDateNone != null)
                    errorInfo = new ErrorInfo("Shelf Life Date Validation", checkShelfDateNone.ViolationMessage);
                // The None check runs whatever the validation result was, so an error and the None
                // values can come back together.
                if (CylinderValidationEngine.IsShelfLifeDateNone(trimmedShelfDate))
                {
                    formattedDate = "None";
                    parsedShelfDate = DateTime.MaxValue;
                }
                else
                {
                    var parsedDate = string.Empty;
                    if (trimmedShelfDate.TryParseDate(CylinderValidationEngine.ShelfLifeDateFormats, out var localParsedShelfDate))
                    {
                        parsedDate = localParsedShelfDate.ToString("d");
                        if (checkShelfDateNone == null)
                            parsedShelfDate = localParsedShelfDate;
                    }
                    formattedDate = parsedDate;
                }
                return (errorInfo, parsedShelfDate, formattedDate);
            });
        }

        /// <summary>
        /// Trims seven text fields in place on the caller's cylinder. Fill, ReceiveFromVendor and
        /// ShipToVendor call it before their own assignments.
        /// </summary>
        private void _CleanCylinder(Cylinder cylinder)
        {
            cylinder.Barcode = cylinder.Barcode.NullTrim();
            cylinder.GasLotNumber = cylinder.GasLotNumber.NullTrim();
            cylinder.ManufacturerCode = cylinder.ManufacturerCode.NullTrim();
            cylinder.ManufacturerSerialNumber = cylinder.ManufacturerSerialNumber.NullTrim();
            cylinder.OwningCustomerCode = cylinder.OwningCustomerCode.NullTrim();
            cylinder.CustomerCode = cylinder.CustomerCode.NullTrim();
            cylinder.OwningVendorNumber = cylinder.OwningVendorNumber.NullTrim();
        }

        /// <summary>
        /// Shared by both searches. On success, each returned cylinder's workflow state is
        /// refreshed from configuration, and a result with no data becomes an empty list. On an API
        /// validation failure the message is checked in order: a "could not lock" substring wins,
        /// then a message equal to either of two fixed GUIDs becomes NotOnFile with its own text.
        /// Other failures pass through unchanged.
        /// </summary>
        private async Task<Result<List<Cylinder>>> _SearchCylinders(Cylinder cylinder)
        {
            var searchFilterResult = await CylindersServiceProxy.SearchCylinders(cylinder).ConfigureAwait(false);
            if (searchFilterResult.Success)
            {
                if (searchFilterResult.Value.HasData())
                    foreach (var returnedCylinder in searchFilterResult.Value)
                        _UpdateWorkFlowStateForCylinder(returnedCylinder);
                else
                    searchFilterResult.Value = new List<Cylinder>();
            }
            else
            {
                if (searchFilterResult.ErrorCode == ErrorCode.ApiValidationFailure)
                {
                    var resultMessage = searchFilterResult.Message.NullTrim();
                    // Guid.TryParse separates a message that is a bare GUID from free text, so the
                    // GUID comparisons below apply only when the whole trimmed message parsed.
                    var isManufacturerSerialGuid = Guid.TryParse(resultMessage, out var serviceGuid);
                    if (resultMessage.IndexOf("could not lock", StringComparison.CurrentCultureIgnoreCase) >= 0)
                        searchFilterResult.ValidationFailureType = ValidationFailureType.CouldNotObtainLock;
                    else if (isManufacturerSerialGuid &&
                             serviceGuid == new Guid("DE45D70D-93EA-4D05-9FF8-9B2758C24FB5"))
                    {
                        searchFilterResult.ValidationFailureType = ValidationFailureType.NotOnFile;
                        searchFilterResult.Message = "Cylinder not on file";
                    }
                    else if (isManufacturerSerialGuid &&
                             serviceGuid == new Guid("8E801A81-0458-48BE-9CBE-A9BDEB0C7D6F"))
                    {
                        searchFilterResult.ValidationFailureType = ValidationFailureType.NotOnFile;
                        searchFilterResult.Message = "No cylinders on file for manufacturer serial number";
                    }
                }
            }
            return searchFilterResult;
        }

        private void _SetCylinderCoordinates(ICoordinatesModel model)
        {
        }

        /// <summary>
        /// Copies the description, status type and trimmed state of the first configured workflow
        /// state whose State matches the cylinder's, by StringsNullTrimMatchIgnoreCase. The
        /// configured spelling of the state replaces the one the service sent. With no configured
        /// states or no match, the cylinder is left as returned.
        /// </summary>
        private void _UpdateWorkFlowStateForCylinder(Cylinder cylinder)
        {
            var workFlows = StaticConfiguration.Cylinder.CylinderWorkflowStates;
            if (workFlows == null || !workFlows.Any()) return;
            var wfState =
                Array.Find(workFlows, workflowState => workflowState.State.StringsNullTrimMatchIgnoreCase(cylinder.WorkflowState.State));
            if (wfState == null) return;
            cylinder.WorkflowState.Description = wfState.Description.NullTrim();
            cylinder.WorkflowState.StatusType = wfState.StatusType;
            cylinder.WorkflowState.State = wfState.State.NullTrim();
        }

        /// <summary>
        /// Every service call in this class goes through this property, which reads Value from its
        /// LazyDependency field on each access.
        /// </summary>
        protected ICylindersServiceProxy CylindersServiceProxy => mCylindersServiceProxy.Value;
        protected ILocation Location => mLocation.Value;
        protected IPermissionCoordinator PermissionCoordinator => mPermissionCoordinator.Value;

        private readonly LazyDependency<ICylindersServiceProxy> mCylindersServiceProxy =
            new LazyDependency<ICylindersServiceProxy>();

        private readonly LazyDependency<ILocation> mLocation =
            new LazyDependency<ILocation>();

        private readonly LazyDependency<IPermissionCoordinator> mPermissionCoordinator =
            new LazyDependency<IPermissionCoordinator>();
    }
}
