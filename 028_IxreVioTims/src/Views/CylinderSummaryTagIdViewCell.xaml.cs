/*
 * Code-behind for a Xamarin.Forms list cell whose layout comes from its paired XAML, compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CylinderSummaryTagIdViewCell : ViewCell
    {
        #region Public Constructors

        public CylinderSummaryTagIdViewCell()
        {
            // Builds the XAML-defined views; named elements stay null until this call.
            InitializeComponent();
        }
        #endregion Public Constructors
    }
}
