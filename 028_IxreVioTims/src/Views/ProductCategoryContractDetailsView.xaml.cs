/*
 * A Grid whose contents come from its paired XAML markup.
 */
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public partial class ProductCategoryContractDetailsView : Grid
    {
        public ProductCategoryContractDetailsView()
        {
            // Builds the XAML-declared children, so they exist only after this call.
            InitializeComponent();
        }
    }
}
