/*
 * Code-behind for a Grid whose layout lives in its compiled XAML; constructing it only builds that
 * markup and adds no behavior.
 */
using IxreVio.MobileCore.SvgImageService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.MobileCore.UserInterface.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StandardNavigationBarGrid : Grid
    {
        #region Constructors
        public StandardNavigationBarGrid()
        {
            // Builds the children declared in XAML; any named elements stay null until this call
            // runs.
            InitializeComponent();
        }
        #endregion

        #region UI display controls
        #endregion

        #region UI input
        #endregion
    }
}
