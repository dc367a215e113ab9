/*
 * Xamarin.Forms list cell whose whole layout is declared in its paired XAML, compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views.OrderSearch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderSearchCustomerViewCell : ViewCell
    {
        public OrderSearchCustomerViewCell ()
        {
            // Builds the controls declared in the XAML; without this call the cell would be empty.
            InitializeComponent ();
        }
    }
}
