/*
 * Order line list item that uses the base layout unchanged.
 */
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views {
  public class OrderLineListItemBasic : OrderLineListItemBase {
    public OrderLineListItemBasic(IOrderLineViewModel viewModel) : base(viewModel) { }
  }
}
