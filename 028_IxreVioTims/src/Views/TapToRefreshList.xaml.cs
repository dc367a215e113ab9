/*
 * Code-behind for a StackLayout whose contents come entirely from its compiled XAML.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TapToRefreshList : StackLayout
    {
        public TapToRefreshList()
        {
            // Loads that XAML into this layout.
            InitializeComponent();
        }
    }
}
