/*
 * A list cell whose layout comes from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    public partial class DefaultContactViewCell : ViewCell
    {
        public DefaultContactViewCell()
        {
            // Builds the views declared in XAML; named elements are unset before this.
            InitializeComponent();
        }
    }
}
