/*
 * Grid-based view whose layout and child controls are declared in XAML, compiled at build time.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CylinderRentalContractDetailsView : Grid
    {
        public CylinderRentalContractDetailsView()
        {
            // Builds the XAML-declared children into this grid.
            InitializeComponent();
        }
    }
}
