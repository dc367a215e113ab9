/*
 * A view subclassing ClickableGrid whose layout comes from its XAML file, compiled ahead of time.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Sort : ClickableGrid
    {
        public Sort()
        {
            // Builds the children declared in the XAML markup.
            InitializeComponent();
        }
    }
}
