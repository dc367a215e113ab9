/*
 * List header cell that shows its binding context's Key in dark gray text on a very light gray
 * strip sized from the text style's font size.
 */
using IxreVio.MobileCore.UserInterface.Common;
using System.Linq;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class TaskHeaderTemplateCell : ViewCell
    {
        public TaskHeaderTemplateCell()
        {
            Label label = new Label()
            {
                Margin = new Thickness(2, 0, 0, 0),
                Style = AppStyles.Size14TextStyle,
                TextColor = AppColors.GrayDark,
                VerticalOptions = LayoutOptions.Center
            };
            label.SetBinding(Label.TextProperty, "Key");

            // The height is twice the FontSize setter value of Size14TextStyle, so a font size of
            // 14 would give 28. The bottom margin of 3 separates the header from the rows below.
            View = new ContentView()
            {
                BackgroundColor = AppColors.GrayVeryLight,
                HeightRequest = (double)AppStyles.Size14TextStyle.Setters.FirstOrDefault(setter => setter.Property == Label.FontSizeProperty).Value * 2,
                Margin = new Thickness(0, 0, 0, 3),
                Content = label
            };
        }
    }
}
