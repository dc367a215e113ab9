using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views
{
	/// <summary>
	/// Lot-tracked cylinder line; rebuilds only the tracking lists affected by each update.
	/// </summary>
	public class OrderLineEditViewCylinderLotTracked : OrderLineEditViewCylinder
	{
		public OrderLineEditViewCylinderLotTracked(IOrderLineViewModel viewModel) : base(viewModel)
		{
		}

		protected override void OnTrackingInformationUpdated(ITrackingInfoViewModel viewModel,
			TrackingInfoUpdateType updateEventType)
		{
			// A lot price change can affect both directions, so each list the line has is rebuilt,
			// as the base view does.
			if (updateEventType == TrackingInfoUpdateType.Refresh)
				base.OnTrackingInformationUpdated(viewModel, updateEventType);
			else if (updateEventType == TrackingInfoUpdateType.Verified)
				BuildTrackingInformationViews(viewModel.ShipOrReturn, TrackingInformationContentViews[viewModel.ShipOrReturn], false);
			else if (updateEventType == TrackingInfoUpdateType.Delete)
				BuildTrackingInformationViews(viewModel.ShipOrReturn, TrackingInformationContentViews[viewModel.ShipOrReturn], true);
		}
	}
}
