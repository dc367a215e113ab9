/*
 * Lists eleven order modes numbered 0 to 10; Order is zero, so an unset mode reads as Order.
 */
namespace IxreVio.Tims.Models
{
    public enum MobileOrderMode
    {
        Order,
        Delivery,
        QuickOrder,
        Cylinder,
        Transfer,
        NewOrder,
        ReadOnly,
        Quote,
        PickupSerial,
        PhysicalInventory,
        StagingCounting
    }
}
