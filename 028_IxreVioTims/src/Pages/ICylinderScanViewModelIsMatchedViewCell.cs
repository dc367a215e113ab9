/*
 * A Xamarin.Forms ViewCell subclass whose constructor only loads its declared layout.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class ICylinderScanViewModelIsMatchedViewCell : ViewCell
    {
        public ICylinderScanViewModelIsMatchedViewCell ()
        {
            // Must run first in the constructor so the cell's XAML-defined views exist.
            InitializeComponent();
        }
    }
}
