/*
 * Xamarin.Forms list cell whose layout is defined in XAML.
 */
namespace IxreVio.Tims.Views
{
    using Xamarin.Forms;

    public partial class ContactFirstViewCell : ViewCell
    {
        public ContactFirstViewCell()
        {
            // Loads the XAML-defined controls into this cell.
            this.InitializeComponent();
        }
    }
}
