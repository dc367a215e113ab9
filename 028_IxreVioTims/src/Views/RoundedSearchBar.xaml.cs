/*
 * Grid code-behind whose children come from its build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoundedSearchBar : Grid
    {
        public RoundedSearchBar()
        {
            // Loads the XAML-declared children; skipping it leaves the grid empty.
            InitializeComponent();
        }
    }
}
