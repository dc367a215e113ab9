/*
 * Chooses the TrackingInfoEditView subclass for an order line from its item type and tracking
 * flags, then initializes it. Hardgoods decide from flags on OrderLine, while gas lines read flags
 * on the order-line view model itself. When no branch matches, null is returned and nothing is
 * initialized. This happens, for example, for a hardgood that is neither lot nor serial tracked,
 * or for any item type other than Hardgood and Gas.
 */
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views
{
    public static class TrackingInfoEditViewFactory
    {
        public static TrackingInfoEditView CreateTrackingInfoEditView(ITrackingInfoViewModel viewModel, IOrderLineViewModel orderLineViewModel)
        {
            TrackingInfoEditView trackingInfoEditView = null;
            switch (orderLineViewModel.OrderLine.ItemType)
            {
                case MobileCore.Models.Enums.ItemType.Hardgood:
                    // Lot tracking is tested first, so a line flagged as both lot and serial
                    // tracked gets the lot view.
                    if (orderLineViewModel.OrderLine.IsLotTracked)
                        trackingInfoEditView = new TrackingInfoEditViewHardgoodLotTracked(viewModel);
                    else if (orderLineViewModel.OrderLine.IsSerialTracked)
                        trackingInfoEditView = new TrackingInfoEditViewHardgoodSerialTracked(viewModel);
                    break;
                case MobileCore.Models.Enums.ItemType.Gas:
                    // A gas line that is cylinder ACM tracked and lot tracked gets the gas lot
                    // view; ACM tracked without lot tracking gets the cylinder serial view.
                    if (orderLineViewModel.IsCylinderAcmTracked)
                    {
                        if (orderLineViewModel.IsLotTracked)
                        {
                            trackingInfoEditView = new TrackingInfoEditViewGasLotTracked(viewModel);
                        }
                        else
                        {
                            // The delivery flag is true only for the Delivery and PickupSerial
                            // modes, so any other mode never shows the cylinder warning icon.
                            trackingInfoEditView = new TrackingInfoEditViewCylinderSerialTracked(viewModel, orderLineViewModel.OrderLine.MobileOrderMode == MobileOrderMode.Delivery || orderLineViewModel.OrderLine.MobileOrderMode == MobileOrderMode.PickupSerial);
                        }
                    }
                    else if (orderLineViewModel.IsLotTracked)
                    {
                        trackingInfoEditView = new TrackingInfoEditViewGasLotTracked(viewModel);
                    }
                    break;
            }

            // Initialize runs after the constructor has returned, so fields a subclass sets in its
            // own constructor, such as the cylinder delivery flag, are already assigned.
            trackingInfoEditView?.Initialize();

            return trackingInfoEditView;
        }
    }
}
