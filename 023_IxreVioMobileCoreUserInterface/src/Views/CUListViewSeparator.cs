using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// The strip between two list rows; it fills the row that the cell reserves for it
    /// (AppStyles.ListSeparatorHeight).
    /// </summary>
    public class CUListViewSeparator : BoxView
    {
        public CUListViewSeparator()
        {
            Color = AppColors.GrayVeryLight;
        }
    }
}
