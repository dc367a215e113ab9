/*
 * Builds a list cell that shows a group header as one styled label, with its text bound to the Key
 * of the cell's binding context.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.Tims.Views {
    public class ContactHeaderTemplateCell : ViewCell {
        public ContactHeaderTemplateCell() {
            var label = new Label {
                Style = AppStyles.Size15TextStyle,
                TextColor = AppColors.GrayDark,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(2, 0, 0, 4),
                BackgroundColor = AppColors.GrayVeryLight
            };

            // If the bound item has no Key property, the label stays empty.
            label.SetBinding(Label.TextProperty, $"Key");

            View = label;
        }
    }
}
