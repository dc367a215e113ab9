/*
 * Fixed integer identifiers, three distinct values from 10000 to 10002.
 */
namespace IxreVio.MobileCore.Models.ForegroundService
{
	public static class ForegroundServiceId
	{
		public const int TeD = 10000;
		public const int TiA = 10001;
		public const int Tims = 10002;
    }
}
