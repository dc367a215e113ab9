/*
 * Page model wrapping the single Inventory item shown on a detail page.
 */
namespace IxreVio.Tims.Models
{
    public class InventoryDetailPageModel
    {
        public Inventory InventoryItem { get; set; }
	}
}
