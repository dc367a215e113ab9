/*
 * Xamarin.Forms list cell whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxreVio.MobileCore.UserInterface.Common;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderLineScanIsMatchingViewCell : ViewCell
    {
        public OrderLineScanIsMatchingViewCell()
        {
            // Builds the cell's XAML-declared views; without this call the cell stays empty.
            this.InitializeComponent();
        }
    }
}
