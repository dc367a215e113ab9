/*
 * Gas lot-tracked lines reuse the hardgood lot-tracked row unchanged, quantity entry included.
 */
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views
{
    public class TrackingInfoEditViewGasLotTracked : TrackingInfoEditViewHardgoodLotTracked
    {
        public TrackingInfoEditViewGasLotTracked(ITrackingInfoViewModel viewModel) : base(viewModel)
        {
        }
    }
}
