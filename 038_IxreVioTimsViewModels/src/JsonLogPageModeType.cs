/*
 * Two page modes; Log has value 0, so it is the default.
 */
namespace IxreVio.Tims.ViewModels
{
	public enum JsonLogPageModeType
	{
		Log,
		Breadcrumb
	}
}
