using System;
using IxreVio.MobileCore.Core.Validation.Cylinder;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using JetBrains.Annotations;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// The cylinder staging rules: a scanned tag ID or MFG serial number is checked before its
    /// lookup, and the cylinder found is checked before it is staged as a ship or a return. Each
    /// check gives null when the value passes, else the first rule broken.
    /// </summary>
    public static class CylinderStagingValidator
    {
        #region Public Methods
        [CanBeNull]
        public static ValidationViolation IsMfgSerialNumberValidLength(string mfgSerialNumber)
        {
            if (string.IsNullOrEmpty(mfgSerialNumber.NullTrim()))
            {
                return new ValidationViolation { ViolationId = ValidationViolationIdCatalog.InvalidBlankTagId, ViolationMessage = "Non-blank MFG serial number required" };
            }
            if (mfgSerialNumber.NullTrim().Length > CoreConstants.ManufacturersSerialNumberLength)
            {
                return new ValidationViolation
                {
                    ViolationId = ValidationViolationIdCatalog.CylinderTagIdInvalidLength,
                    ViolationMessage = $"The entered MFG serial number needs to be {CoreConstants.ManufacturersSerialNumberLength} characters or less"
                };
            }
            return null;
        }

        /// <summary>
        /// Blank input, the reserved 888888 and a tag ID longer than the tag format allows fail.
        /// </summary>
        [CanBeNull]
        public static ValidationViolation IsTagIdValidLength(string tagId, TagFormat tagFormat)
        {
            return CylinderValidationEngine.ValidateTagIdToSearch(tagId, tagFormat);
        }

        /// <summary>
        /// Rules in order of weight: the order line's item, customer ownership (ships), an
        /// out-of-service workflow status, an empty ship and a status that points at the other tab
        /// (with IncorrectStatusWarning), the retest date (with RetestMobile), then volume and lot
        /// (ships). The status rules read the workflow state and the tab rules the cylinder status,
        /// the fields that Continue and Keep clear.
        /// </summary>
        [CanBeNull]
        public static ValidationViolation ValidateCylinderScan(CylinderStagingValidatorConfiguration configuration, bool isShip, Cylinder cylinder)
        {
            if (!string.IsNullOrEmpty(configuration.DesiredSupplier.NullTrim())
                && (!cylinder.Supplier.Matches(configuration.DesiredSupplier) || !cylinder.Part.Matches(configuration.DesiredPart)))
            {
                return _CreateViolation(ValidationViolationIdCatalog.CylinderDoesNotMatchOrderLine, StagedCylinderScanStateType.InvalidForLine);
            }
            if (isShip && cylinder.OwnershipType == CylinderOwnershipTypes.CustomerOwned && !cylinder.OwningCustomerCode.Matches(configuration.CustomerCode))
            {
                return configuration.OwnerShipOnlyMobile
                    ? _CreateViolation(ValidationViolationIdCatalog.CylinderCustomerOwnedShipNotAllowed, StagedCylinderScanStateType.CylinderCustomerOwnedShipNotAllowed, cylinder.OwningCustomerCode)
                    : _CreateViolation(ValidationViolationIdCatalog.CylinderCustomerOwnedShipNotAllowedWarning, StagedCylinderScanStateType.CylinderCustomerOwnedShipNotAllowedWarning, cylinder.OwningCustomerCode);
            }
            switch (cylinder.WorkflowState?.StatusType)
            {
                case CylinderStatusType.Frozen:
                    return _CreateViolation(ValidationViolationIdCatalog.CylinderStatusFrozen, StagedCylinderScanStateType.CylinderStatusFrozen);
                case CylinderStatusType.Lost:
                    return _CreateViolation(ValidationViolationIdCatalog.CylinderStatusLost, StagedCylinderScanStateType.CylinderStatusLost);
                case CylinderStatusType.Retired:
                    return _CreateViolation(ValidationViolationIdCatalog.CylinderStatusRetired, StagedCylinderScanStateType.CylinderStatusRetired);
                case CylinderStatusType.OutOfScope:
                    return _CreateViolation(ValidationViolationIdCatalog.CylinderStatusOutOfScope, StagedCylinderScanStateType.CylinderStatusOutOfScope);
                case CylinderStatusType.EmptyInventory when isShip && configuration.IncorrectStatusWarning:
                    return _CreateViolation(ValidationViolationIdCatalog.CylinderStatusEmpty, StagedCylinderScanStateType.CylinderStatusEmpty);
            }
            if (configuration.IncorrectStatusWarning && cylinder.CylinderStatus == CylinderStatusType.CustomerSite)
            {
                if (isShip)
                {
                    return _CreateViolation(ValidationViolationIdCatalog.CylinderMayBeReturn, StagedCylinderScanStateType.CylinderMayBeReturn);
                }
                if (!string.IsNullOrEmpty(cylinder.CustomerCode.NullTrim()) && !cylinder.CustomerCode.Matches(configuration.CustomerCode))
                {
                    return _CreateViolation(ValidationViolationIdCatalog.CylinderMayBeReturnAnotherCustomer, StagedCylinderScanStateType.CylinderMayBeReturnAnotherCustomer, cylinder.CustomerCode);
                }
            }
            if (configuration.IncorrectStatusWarning && !isShip && cylinder.CylinderStatus == CylinderStatusType.FilledInventory)
            {
                return _CreateViolation(ValidationViolationIdCatalog.CylinderFullMayBeShip, StagedCylinderScanStateType.CylinderFullMayBeShip);
            }
            // As in the fill and ship-to-vendor checks: no retest date, or one not after today, is
            // out of test; customer-owned cylinders are the customer's to retest.
            if (configuration.RetestMobile && cylinder.OwnershipType != CylinderOwnershipTypes.CustomerOwned
                && (!cylinder.RetestDate.HasValue || cylinder.RetestDate.Value.Date <= DateTime.Today))
            {
                return _CreateViolation(ValidationViolationIdCatalog.CylinderOutOfTest, StagedCylinderScanStateType.CylinderOutOfTest);
            }
            if (isShip)
            {
                // Volume is checked where the staging page lets it be edited, as its popup does.
                bool isVolumeInvalid = (cylinder.IsVariableVolumeGas || cylinder.IsVolumeInQuantity)
                    && CylinderValidationEngine.ValidateVolume(cylinder.CylinderVolume.ToString()) != null;
                bool isLotInvalid = cylinder.IsLotTracked && string.IsNullOrEmpty(cylinder.GasLotNumber.NullTrim());
                if (isVolumeInvalid && isLotInvalid)
                {
                    return _CreateViolation(ValidationViolationIdCatalog.InvalidVolumeLot, StagedCylinderScanStateType.RequiresVolumeLotNumber);
                }
                if (isVolumeInvalid)
                {
                    return _CreateViolation(ValidationViolationIdCatalog.InvalidVolume, StagedCylinderScanStateType.RequiresVolume);
                }
                if (isLotInvalid)
                {
                    return _CreateViolation(ValidationViolationIdCatalog.InvalidLot, StagedCylinderScanStateType.RequiresLotNumber);
                }
            }
            return null;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The message is the text of the scan state the violation becomes, with its XXX
        /// placeholder filled in.
        /// </summary>
        private static ValidationViolation _CreateViolation(ValidationViolationIdCatalog violationId, StagedCylinderScanStateType stateType, string placeholderValue = null)
        {
            return new ValidationViolation
            {
                ViolationId = violationId,
                ViolationMessage = stateType.ToDescription().Replace("XXX", placeholderValue.NullTrim()).Trim()
            };
        }
        #endregion
    }
}
