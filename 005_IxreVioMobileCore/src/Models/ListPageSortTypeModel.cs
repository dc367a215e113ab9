/*
 * Pairs a sort option's description with its ListPageSortType value.
 */
namespace IxreVio.MobileCore.Models
{
    public class ListPageSortTypeModel
	{
		public string Description { get; set; }
		public Core.Models.Enums.ListPageSortType ListPageSortType { get; set; }
	}
}
