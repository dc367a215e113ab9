/*
 * Presets the time picker to black text on a white background.
 */
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class CUTimePicker : TimePicker
    {
        public CUTimePicker()
        {
            TextColor       = Common.AppColors.Black;
            BackgroundColor = Common.AppColors.White;
        }
    }
}
