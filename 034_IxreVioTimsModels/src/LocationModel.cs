/*
 * Carries a location with a filter text and two flags requiring quantity-controlled or tag-ID
 * items.
 */
namespace IxreVio.Tims.Models
{
    public class LocationModel
    {
        public string FilterText { get; set; }
        public string Location { get; set; }
        public bool RequireQuantityControlledItem { get; set; }
        public bool RequireTagIdItems { get; set; }
    }
}
