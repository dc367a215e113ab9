/*
 * Code-behind for a Xamarin.Forms list cell whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CylinderSummaryItemViewCell : ViewCell {
        /// <summary>
        /// InitializeComponent builds the cell's XAML-defined content; without it the cell stays
        /// empty.
        /// </summary>
        public CylinderSummaryItemViewCell() { InitializeComponent(); }
    }
}
