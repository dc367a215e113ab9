/*
 * Code-behind for a Xamarin.Forms Grid whose content is defined in XAML.
 */
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public partial class UomConvertContractDetailsView : Grid
    {
        public UomConvertContractDetailsView()
        {
            // Builds the XAML-declared children; without this call the grid stays empty.
            InitializeComponent();
        }
    }
}
