/*
 * A Xamarin.Forms list cell whose content is defined in its companion XAML, compiled at build
 * time; the code-behind only builds that layout.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderLineScanIsNotMatchedViewCell : ViewCell
    {
        public OrderLineScanIsNotMatchedViewCell()
        {
            // Builds the XAML-declared elements; without this call the cell would show no content.
            InitializeComponent();
        }
    }
}
