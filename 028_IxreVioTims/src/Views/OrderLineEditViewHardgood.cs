/*
 * Hardgood view; adds nothing to the base order-line edit view.
 */
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views
{
	public class OrderLineEditViewHardgood : OrderLineEditViewBase
	{
		public OrderLineEditViewHardgood(IOrderLineViewModel viewModel) : base(viewModel)
		{
		} 
	}
}
