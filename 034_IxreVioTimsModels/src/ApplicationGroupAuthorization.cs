/*
 * Enumerates three authorization groups, with None as zero and so the default.
 */
namespace IxreVio.Tims.Models
{
    public enum ApplicationGroupAuthorization
    {
        None,
        Cylinder,
        Inventory
    }
}
