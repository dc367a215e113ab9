/*
 * Numbers three favorite kinds from 1, so zero, the default, matches none of them.
 */
namespace IxreVio.Tims.Models
{
    public enum FavoriteType
    {
        Location = 1,
        Truck,
        WorkflowState
    }
}
