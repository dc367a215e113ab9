/*
 * Three scan states; MatchInProgress is 0 and therefore the default.
 */
namespace IxreVio.Tims.ViewModels
{
	public enum OrderLineScanState
	{
		MatchInProgress,
		Error,
		Success
	}
}
