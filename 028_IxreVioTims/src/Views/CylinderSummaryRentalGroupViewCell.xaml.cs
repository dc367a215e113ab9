/*
 * Code-behind for a ViewCell whose content is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CylinderSummaryRentalGroupViewCell : ViewCell
    {
        public CylinderSummaryRentalGroupViewCell()
        {
            // Loads the XAML-defined content into the cell.
            InitializeComponent();
        }
    }
}
