using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// A floating action button: a large icon in the bottom right corner of its cell, over the
    /// content beneath it.
    /// </summary>
    public class FloatingSvgImageView : ClickableSvgImageView
    {
        public FloatingSvgImageView()
        {
            ImageHeightWidth = AppStyles.DeviceIconSize60;
            HorizontalOptions = LayoutOptions.End;
            VerticalOptions = LayoutOptions.End;
            Margin = new Thickness(0, 0, 10, 10);
        }
    }
}
