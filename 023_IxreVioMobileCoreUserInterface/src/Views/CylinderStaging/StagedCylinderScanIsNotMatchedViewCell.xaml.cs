/*
 * Code-behind for a Xamarin.Forms list cell whose layout is defined in its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.MobileCore.UserInterface.Views.CylinderStaging
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StagedCylinderScanIsNotMatchedViewCell : ViewCell
    {
        public StagedCylinderScanIsNotMatchedViewCell()
        {
            // Builds the cell's views from that XAML; without this call the cell has no content.
            InitializeComponent();
        }
    }
}
