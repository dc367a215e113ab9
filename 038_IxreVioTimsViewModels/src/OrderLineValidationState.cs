/*
 * Valid is 0 and so the default; values rise in order from Valid to Invalid.
 */
namespace IxreVio.Tims.ViewModels
{
	public enum OrderLineValidationState
	{
		Valid,
		Warning,
		Invalid
	}
}
