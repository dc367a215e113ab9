/*
 * A Xamarin.Forms list cell whose layout comes from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views.OrderSearch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderSearchTagIdViewCell : ViewCell
    {
        public OrderSearchTagIdViewCell()
        {
            // Builds the XAML-declared child views; without this call the cell shows nothing.
            InitializeComponent();
        }
    }
}
