/*
 * Two search modes; Inventory has value 0, so an unset field reads as Inventory.
 */
namespace IxreVio.Tims.ViewModels
{
	public enum InventorySearchMode
	{
		Inventory,
		OrderHistory
	}
}
