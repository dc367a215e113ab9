/*
 * Grid toggle kinds: None at zero, or Acm at value 1.
 */
namespace IxreVio.MobileCore.Models
{
    public enum ToggleGridType
    {
        None = 0,
        Acm = 1
    }
}
