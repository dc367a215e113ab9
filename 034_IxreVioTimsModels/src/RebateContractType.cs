/*
 * Fixes Item at 3 and Future at 7; zero matches neither.
 */
namespace IxreVio.Tims.Models
{
    public enum RebateContractType
    {
        Item = 3,
        Future = 7
    }
}
