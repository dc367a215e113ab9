/*
 * Ways hardgoods are loaded onto or unloaded from a truck; NotApplicable is 0.
 */
namespace IxreVio.Tims.Models
{
    public enum TruckLoadUnloadHardgoodsType
    {
        NotApplicable,
        ByItem,
        ByOrder,
        AutoLoad
    }
}
