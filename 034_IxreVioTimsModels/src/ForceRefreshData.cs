/*
 * Empty marker type with no members, carrying no data of its own.
 */
namespace IxreVio.Tims.Models
{
    public class ForceRefreshData
    {
    }
}
