/*
 * Base search request carrying only the free-text search string.
 */
namespace IxreVio.Tims.Models
{
	public class SearchRequestBase
	{
		#region [ Properties ]
		public string SearchText { get; set; }
		#endregion
	}
}
