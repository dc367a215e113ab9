/*
 * Lists every rule that a validator can name in a ValidationViolation. CylinderStagingValidator
 * reports the order-line, ownership, status, retest, volume and lot rules, and the blank and
 * length rules for scanned IDs.
 */
namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// The rules that the cylinder validation and staging checks can report as broken.
    /// </summary>
    public enum ValidationViolationIdCatalog
    {
        /// <summary>
        /// None is the first member, so it is the default value (0).
        /// </summary>
        None,
        /// <summary>
        /// Members take their values from their position, so inserting or reordering a member
        /// changes the number of every member after it.
        /// </summary>
        CylinderCustomerOwnedShipNotAllowed,
        CylinderCustomerOwnedShipNotAllowedWarning,
        CylinderDoesNotMatchOrderLine,
        CylinderFullMayBeShip,
        CylinderMayBeReturn,
        CylinderMayBeReturnAnotherCustomer,
        CylinderOutOfTest,
        CylinderStatusEmpty,
        CylinderStatusFrozen,
        CylinderStatusLost,
        CylinderStatusOutOfScope,
        CylinderStatusRetired,
        CylinderTagIdInvalidLength,
        DateMustBeGreaterThanToday,
        InvalidBlankDate,
        InvalidBlankTagId,
        InvalidBlankVolume,
        InvalidIllegalCharactersForVolume,
        InvalidLot,
        InvalidLotExpirationDate,
        InvalidManufacturerDate,
        InvalidRetestDate,
        InvalidShelfLifeDate,
        InvalidVolume,
        InvalidVolumeLength,
        InvalidVolumeLot,
        InvalidZeroVolume,
        TagIdOnFile,
        UnknownTagIdNotAllowed
    }
}
