/*
 * Supplier, part and location of an inventory item, with a tag ID requirement flag and an untyped
 * backing object.
 */
namespace IxreVio.MobileCore.Models
{
    public class InventoryItemBase
	{
		public object BackingObject { get; set; }
		public bool IsTagIdRequired { get; set; }
		public string Location { get; set; }
		public string Part { get; set; }
		public string Supplier { get; set; }
	}
}
