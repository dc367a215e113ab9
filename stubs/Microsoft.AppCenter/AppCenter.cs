// Stand-in for the Microsoft.AppCenter package: keeps the user id that crash records carry.
namespace Microsoft.AppCenter
{
	public static class AppCenter
	{
		internal static string UserId { get; private set; }

		public static void SetUserId(string userId) => UserId = userId;
	}
}
