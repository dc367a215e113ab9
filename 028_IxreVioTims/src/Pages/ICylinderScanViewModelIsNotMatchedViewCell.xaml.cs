/*
 * Code-behind for a view defined in XAML, compiled at build time.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ICylinderScanViewModelIsNotMatchedViewCell
    {
        public ICylinderScanViewModelIsNotMatchedViewCell()
        {
            // Builds the controls declared in the paired XAML; without this call the view stays
            // empty.
            InitializeComponent();
        }
    }
}
