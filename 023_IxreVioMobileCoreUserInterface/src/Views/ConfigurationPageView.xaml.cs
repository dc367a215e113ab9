/*
 * Code-behind for a Grid whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.MobileCore.UserInterface.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfigurationPageView : Grid
    {
        public ConfigurationPageView()
        {
            // Builds the children declared in XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
