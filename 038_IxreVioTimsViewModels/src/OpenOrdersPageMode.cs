/*
 * AllOrders has value 0 and is the default; OnlyQuotes is 1.
 */
namespace IxreVio.Tims.ViewModels
{
	public enum OpenOrdersPageMode
	{
		AllOrders,
		OnlyQuotes
	}
}
