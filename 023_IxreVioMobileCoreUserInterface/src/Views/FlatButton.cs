using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// A borderless button: a centred label over a background that follows the button group's
    /// colour scheme (white, or the page's own blue showing through). Tapping runs Command.
    /// </summary>
    public class FlatButton : ClickableContentView
    {
        private ButtonGroupColorScheme mButtonGroupColorScheme;

        public FlatButton()
        {
            ButtonLabel = new Label
            {
                Style = AppStyles.Size18TextStyle,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = true
            };
            Content = ButtonLabel;
            Padding = new Thickness(0, 15);
            BackgroundColor = AppColors.White;
        }

        public Label ButtonLabel { get; }

        public ButtonGroupColorScheme ButtonGroupColorScheme
        {
            get => mButtonGroupColorScheme;
            set
            {
                mButtonGroupColorScheme = value;
                BackgroundColor = value == ButtonGroupColorScheme.Default ? AppColors.White : AppColors.Transparent;
            }
        }
    }
}
