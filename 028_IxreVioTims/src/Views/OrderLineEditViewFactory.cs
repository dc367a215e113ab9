/*
 * Picks the edit view subclass for an order line, calls Create on it and returns it as a
 * StackLayout. Gas lines get the serial-tracked (ACM), lot-tracked or plain cylinder view. Other
 * items get the lot-tracked or plain hardgood view.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.IocService.Contracts;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
	public static class OrderLineEditViewFactory
	{
		private static readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

		private static ILocalSettings LocalSettings => mLocalSettings.Value;

		public static StackLayout CreateOrderLineEditView(IOrderLineViewModel viewModel)
		{
			OrderLineEditViewBase orderLineEditView = null;

			// Checked first, so in new-order mode a gas line that is a warehouse transfer still
			// gets the plain hardgood view.
			if (LocalSettings.IsNewOrderMode && viewModel.OrderLine.IsWarehouseTransfer)
			{
				orderLineEditView = new OrderLineEditViewHardgood(viewModel);
				orderLineEditView.Create();
			}
			else if (viewModel.OrderLine.ItemType == ItemType.Gas)
			{
				if (viewModel.OrderLine.IsCylinderAcmTracked)
					orderLineEditView = new OrderLineEditViewCylinderSerialTracked(viewModel);
				else
					orderLineEditView = viewModel.OrderLine.IsLotTracked ? new OrderLineEditViewCylinderLotTracked(viewModel) : new OrderLineEditViewCylinder(viewModel);
				orderLineEditView.Create();
			}
			else
			{
				orderLineEditView = viewModel.OrderLine.IsLotTracked ? new OrderLineEditViewHardgoodLotTracked(viewModel) : new OrderLineEditViewHardgood(viewModel);
				orderLineEditView.Create();
			}

			return orderLineEditView;
		}
	}
}
