/*
 * Code-behind for a Grid-based view whose content is declared in its companion XAML.
 */
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    public partial class DiscountContractDetailsView : Grid
    {
        public DiscountContractDetailsView()
        {
            // Builds the XAML-declared children; without this call the grid would stay empty.
            InitializeComponent();
        }
    }
}
