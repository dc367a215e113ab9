/*
 * Serial-tracked hardgood rows use the base TrackingInfoEditView layout as is.
 */
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views
{
    public class TrackingInfoEditViewHardgoodSerialTracked : TrackingInfoEditView
    {
        public TrackingInfoEditViewHardgoodSerialTracked(ITrackingInfoViewModel viewModel) : base(viewModel)
        {
        }
    }
}
