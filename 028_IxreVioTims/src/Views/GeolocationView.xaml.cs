/*
 * Code-behind whose only work is loading the view's compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxreVio.MobileCore.UserInterface.Common;

namespace IxreVio.Tims.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class GeolocationView : Grid
    {
        public GeolocationView ()
        {
            InitializeComponent ();
        }
    }
}
