/*
 * Enumerates three assembly price sources; None is zero and thus the default value.
 */
namespace IxreVio.Tims.Models
{
    public enum AssemblyPriceSourceType
    {
        None,
        Assembly,
        Component
    }
}
