/*
 * A list cell whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class CustomerBillTo : ViewCell
    {
        public CustomerBillTo()
        {
            // Creates the cell's views declared in XAML.
            InitializeComponent();
        }
    }
}
