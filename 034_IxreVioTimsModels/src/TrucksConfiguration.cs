/*
 * Adds no members to ConfigurationBase, so it holds only retrieval status for trucks.
 */
namespace IxreVio.Tims.Models
{
    public class TrucksConfiguration : ConfigurationBase
    {

    }
}
