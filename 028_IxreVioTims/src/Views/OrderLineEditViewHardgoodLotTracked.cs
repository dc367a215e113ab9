/*
 * Lot-tracked hardgood view that handles only Verified and Delete tracking updates. It rebuilds
 * that direction's tracking list through BuildTrackingInformationViews, passing false or true as
 * the last argument. Any other update type, Refresh included, is ignored, and the base handler is
 * never called.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views
{
	public class OrderLineEditViewHardgoodLotTracked : OrderLineEditViewHardgood
	{
		public OrderLineEditViewHardgoodLotTracked(IOrderLineViewModel viewModel)
			: base(viewModel)
		{
		}

		protected override void OnTrackingInformationUpdated(ITrackingInfoViewModel viewModel,
			TrackingInfoUpdateType updateEventType)
		{
			if (updateEventType == TrackingInfoUpdateType.Verified)
				BuildTrackingInformationViews(viewModel.ShipOrReturn, TrackingInformationContentViews[viewModel.ShipOrReturn], false);
			else if (updateEventType == TrackingInfoUpdateType.Delete)
				BuildTrackingInformationViews(viewModel.ShipOrReturn, TrackingInformationContentViews[viewModel.ShipOrReturn], true);
		}
	}
}
