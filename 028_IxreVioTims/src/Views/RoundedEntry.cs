using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    /// <summary>
    /// Entry drawn by its renderer as a white field with a rounded gray border.
    /// </summary>
    public class RoundedEntry : Entry
    {
        public RoundedEntry()
        {
            BackgroundColor = AppColors.White;
        }

        public Color BorderColor { get; set; } = AppColors.GrayLight;

        /// <summary>
        /// In pixels.
        /// </summary>
        public int BorderWidth { get; set; } = 2;

        /// <summary>
        /// In device-independent units.
        /// </summary>
        public double CornerRadius { get; set; } = 20;
    }
}
