/*
 * Duplicate state during cylinder staging: none exist, some exist, or they are resolved.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum CylinderStagingDuplicatesExistType
    {
        DuplicatesDoNotExist = 0,
        DuplicatesExist = 1,
        DuplicatesResolved = 2
    }
}
