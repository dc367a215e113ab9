/*
 * Search filter for inventory, narrowed by a location and free text.
 */
namespace IxreVio.Tims.Models
{
	public class InventoryRequest
	{
		public string Location { get; set; }

		public string SearchText { get; set; }
	}
}
