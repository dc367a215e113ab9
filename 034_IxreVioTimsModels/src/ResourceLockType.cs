/*
 * Names lockable resources: Truck 0 (the default), Cylinder 1 and PhysicalInventory 2.
 */
namespace IxreVio.Tims.Models
{
    public enum ResourceLockType
    {
        Truck,
        Cylinder,
        PhysicalInventory
    }
}
