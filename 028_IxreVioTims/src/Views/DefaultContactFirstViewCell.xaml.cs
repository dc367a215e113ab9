/*
 * Xamarin.Forms list cell whose code-behind only loads the layout declared in its XAML.
 */
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    public partial class DefaultContactFirstViewCell
        : ViewCell
    {
        public DefaultContactFirstViewCell()
        {
            // Builds the cell's controls from the paired XAML; without this call the cell shows
            // nothing.
            InitializeComponent();
        }
    }
}
