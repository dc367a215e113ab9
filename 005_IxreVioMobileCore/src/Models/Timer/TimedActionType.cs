/*
 * Registration is the only member, so it equals the zero default.
 */
namespace IxreVio.MobileCore.Models.Timer
{
	public enum TimedActionType
	{
		Registration
	}
}
