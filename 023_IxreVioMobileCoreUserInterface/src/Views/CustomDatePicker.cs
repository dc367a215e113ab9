/*
 * Presets the date picker to the app's size-17 text, black text and a white background. It also
 * adds a bindable boolean ShowDialog, false by default, that bindings and code can set and read
 * through its property wrapper.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class CustomDatePicker : DatePicker
    {
        public CustomDatePicker()
        {
            FontSize        = AppStyles.Size17TextSize;
            TextColor       = AppColors.Black;
            BackgroundColor = AppColors.White;
        }

        public bool ShowDialog
        {
            get => (bool) GetValue(ShowDialogProperty);
            set => SetValue(ShowDialogProperty, value);
        }

        public static readonly BindableProperty ShowDialogProperty =
            BindableProperty.Create("ShowDialogProperty", typeof(bool), typeof(CustomDatePicker), false);
    }
}
