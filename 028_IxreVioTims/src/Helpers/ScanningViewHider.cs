using IxreVio.Tims.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Helpers
{
    /// <summary>
    /// Folds the scanner of a scanning page away and opens it again. Folded, the scanner's row
    /// keeps only the show/hide label that shares it, and the camera stops scanning.
    /// </summary>
    public class ScanningViewHider
    {
        private readonly View mExpandCollapseView;
        private readonly GridLength mExpandedHeight;
        private readonly RowDefinition mRowDefinition;
        private readonly ScanningView mScanningView;

        public ScanningViewHider(Label collapseLabel, View expandCollapseView, ScanningView scanningView, RowDefinition rowDefinition)
        {
            mExpandCollapseView = expandCollapseView;
            mScanningView = scanningView;
            mRowDefinition = rowDefinition;
            mExpandedHeight = rowDefinition.Height;
        }

        public void ShowHidScanningWindow()
        {
            var show = !mExpandCollapseView.IsVisible;
            if (!show)
            {
                mScanningView.IsScanning = false;
            }

            mExpandCollapseView.IsVisible = show;
            mRowDefinition.Height = show ? mExpandedHeight : GridLength.Auto;
        }
    }
}
