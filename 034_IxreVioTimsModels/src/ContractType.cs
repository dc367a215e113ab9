/*
 * Gives the two contract kinds fixed numbers, 1 and 18; zero matches neither.
 */
namespace IxreVio.Tims.Models
{
    public enum ContractType
    {
        Regular = 1,
        Future = 18
    }
}
