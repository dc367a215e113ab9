/*
 * Enumerates category colors, with None as zero so an unset color means None.
 */
namespace IxreVio.Tims.Models
{
    public enum CategoryColorType
    {
        None,
        Red,
        Yellow,
        Blue,
        Green,
        Black
    }
}
