/*
 * Code-behind for a ClickableStackLayout subclass whose child views are declared in its compiled
 * XAML.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StandardRefreshStackLayout : ClickableStackLayout
    {
        public StandardRefreshStackLayout()
        {
            // Builds the XAML-declared children, so named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
