/*
 * Adds no members to ConfigurationBase, so it holds only retrieval status for locations.
 */
namespace IxreVio.Tims.Models
{
    public class LocationsConfiguration : ConfigurationBase
    {

    }
}
