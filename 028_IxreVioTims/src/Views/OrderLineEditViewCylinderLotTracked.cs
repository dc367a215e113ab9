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
			// A lot price change can affect both directions, so each list the line has is rebuilt.
			if (updateEventType == TrackingInfoUpdateType.Refresh)
			{
				if (TrackingInformationContentViews.ContainsKey(ShipOrReturn.Ship))
					BuildTrackingInformationViews(ShipOrReturn.Ship, TrackingInformationContentViews[ShipOrReturn.Ship], false);
				if (TrackingInformationContentViews.ContainsKey(ShipOrReturn.Return))
					BuildTrackingInformationViews(ShipOrReturn.Return, TrackingInformationContentViews[ShipOrReturn.Return], false);
			}
			else if (updateEventType == TrackingInfoUpdateType.Verified)
				BuildTrackingInformationViews(viewModel.ShipOrReturn, TrackingInformationContentViews[viewModel.ShipOrReturn], false);
			else if (updateEventType == TrackingInfoUpdateType.Delete)
				BuildTrackingInformationViews(viewModel.ShipOrReturn, TrackingInformationContentViews[viewModel.ShipOrReturn], true);
		}
	}
}
