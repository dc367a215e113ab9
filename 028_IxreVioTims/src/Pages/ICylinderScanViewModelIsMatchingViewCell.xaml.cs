/*
 * Xamarin.Forms ViewCell whose layout is declared in the paired XAML file.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{ 	
    public partial class ICylinderScanViewModelIsMatchingViewCell : ViewCell
    {
        public ICylinderScanViewModelIsMatchingViewCell()
        {
            // Builds the XAML-declared content; without this call the cell shows nothing.
            InitializeComponent ();
		}
    }
}
