/*
 * A value in a popup select list and whether it is currently selected.
 */
namespace IxreVio.MobileCore.Models
{
    public class SelectListPopupItemInfo
    {
        public bool IsSelected { get; set; }
        public string Value { get; set; }
    }
}
