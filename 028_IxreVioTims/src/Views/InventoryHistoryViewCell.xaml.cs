/*
 * Code-behind for a Xamarin.Forms list cell laid out in build-compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryHistoryViewCell : Xamarin.Forms.ViewCell
    {
        public InventoryHistoryViewCell()
        {
            // Builds the XAML-declared views; without it the cell shows nothing.
            InitializeComponent();
        }
    }
}
