/*
 * Builds lock and unlock requests for three resource kinds: cylinders keyed by barcode, physical
 * inventory counts keyed by CountId, and trucks keyed by a caller-supplied string. Lock requests
 * never set LockId; cylinder and count unlocks copy the LockId held on the source object, while
 * truck unlocks leave it null. The count and truck unlock builders first call the matching lock
 * builder and reuse its Resource and ResourceType, so those two fields stay the same as in the
 * lock.
 */
using System;
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.Models
{
    public class ResourceLock
    {
        public LockActionType LockAction { get; set; }
        public Guid? LockId { get; set; }
        public string Resource { get; set; }
        public ResourceLockType ResourceType { get; set; }

        /// <summary>
        /// The cylinder and count builders dereference their argument, so a null one throws
        /// NullReferenceException; a null truck string just yields a null Resource.
        /// </summary>
        public static ResourceLock ToCylinderLock(Cylinder cylinder)
        {
            return new ResourceLock {
                LockAction = LockActionType.Lock,
                Resource = cylinder.Barcode,
                ResourceType = ResourceLockType.Cylinder
            };
        }

        public static ResourceLock ToCylinderUnlock(Cylinder cylinder)
        {
            return new ResourceLock {
                LockAction = LockActionType.Unlock,
                LockId = cylinder.LockId,
                Resource = cylinder.Barcode,
                ResourceType = ResourceLockType.Cylinder
            };
        }

        public static ResourceLock ToPhysicalInventoryLock(PhysicalInventoryHardgood physicalInventoryHardgood)
        {
            return new ResourceLock {
                LockAction = LockActionType.Lock,
                Resource = physicalInventoryHardgood.CountId,
                ResourceType = ResourceLockType.PhysicalInventory
            };
        }

        /// <summary>
        /// Example: a count with CountId "A1" and a stored LockId gives Unlock, resource "A1", type
        /// PhysicalInventory, with that LockId.
        /// </summary>
        public static ResourceLock ToPhysicalInventoryUnlock(PhysicalInventoryHardgood physicalInventoryHardgood)
        {
            var physicalInventoryLock = ToPhysicalInventoryLock(physicalInventoryHardgood);
            return new ResourceLock {
                LockAction = LockActionType.Unlock,
                LockId = physicalInventoryHardgood.LockId,
                Resource = physicalInventoryLock.Resource,
                ResourceType = physicalInventoryLock.ResourceType
            };
        }

        public static ResourceLock ToTruckLock(string lockIdentifier)
        {
            return new ResourceLock {
                LockAction = LockActionType.Lock,
                Resource = lockIdentifier,
                ResourceType = ResourceLockType.Truck
            };
        }

        /// <summary>
        /// A plain string carries no lock ID, so the truck unlock goes out with LockId null.
        /// </summary>
        public static ResourceLock ToTruckUnlock(string lockIdentifier)
        {
            var truckLock = ToTruckLock(lockIdentifier);
            return new ResourceLock {
                LockAction = LockActionType.Unlock,
                Resource = truckLock.Resource,
                ResourceType = truckLock.ResourceType
            };
        }
    }
}
