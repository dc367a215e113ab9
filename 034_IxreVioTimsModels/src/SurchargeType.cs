/*
 * How a surcharge is applied; DefaultFactor is 0, the default value.
 */
namespace IxreVio.Tims.Models
{
    public enum SurchargeType
    {
        DefaultFactor,
        Percent
    }
}
