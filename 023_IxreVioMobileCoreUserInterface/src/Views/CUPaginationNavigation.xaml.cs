/*
 * Code-behind for a Xamarin.Forms view whose only logic is loading its compiled XAML markup.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.MobileCore.UserInterface.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CUPaginationNavigation 
    {
        public CUPaginationNavigation()
        {
            // Builds the elements declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
