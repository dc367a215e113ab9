/*
 * Chooses locking or unlocking; Lock is zero, so an unset action means Lock.
 */
namespace IxreVio.Tims.Models
{
    public enum LockActionType
    {
        Lock,
        Unlock
    }
}
