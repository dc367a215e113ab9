/*
 * A display name and its integer value for a picker list.
 */
namespace IxreVio.MobileCore.Models
{
    public class EnumPickerItem
	{
		public string Name { get; set; }
		public int Value { get; set; }
	}
}
