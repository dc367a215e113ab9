/*
 * The kinds passed to TrackingInfoUpdatedAction callbacks; Delete is 0 and the default.
 */
namespace IxreVio.Tims.ViewModels
{
	public enum TrackingInfoUpdateType
	{
		Delete,
		Verified,
		Refresh
	}
}
