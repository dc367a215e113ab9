using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Exceptions;

namespace IxreVio.MobileCore.BusinesLogic
{
	/// <summary>
	/// Helper class that builds well worded error messages that are to be displayed to the users.
	/// </summary>
	public static class DialogMessageBuilder
	{
		/// <summary>
		/// Builds the search query too short message.
		/// </summary>
		/// <returns>The search query too short message.</returns>
		/// <param name="searchType">Search type.</param>
		public static DialogMessage BuildSearchQueryTooShortMessage(SearchType searchType)
		{
			return new DialogMessage
			{
				Title = $"{searchType} Search",
				Message = $"Search query must be {CoreConstants.AllowedSearchLength(searchType)} or more characters",
				ButtonAcceptText = "OK"
			};
		}
	}
}
