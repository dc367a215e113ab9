/*
 * Numbers three assembly item kinds from 1, so the zero default matches no member.
 */
namespace IxreVio.Tims.Models
{
    public enum AssemblyItemType
    {
        Assembly = 1,
        Regular,
        Production
    }
}
