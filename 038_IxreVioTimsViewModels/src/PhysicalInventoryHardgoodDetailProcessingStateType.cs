/*
 * None is 0 and the default, followed by the deleted, posted and entered count states.
 */
namespace IxreVio.Tims.ViewModels
{
	public enum PhysicalInventoryHardgoodDetailProcessingStateType
	{
		None,
		CountDeleted,
		CountPosted,
		CountEntered
	}
}
