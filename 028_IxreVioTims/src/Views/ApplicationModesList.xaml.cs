/*
 * Code-behind for a compiled XAML view deriving from CUListView, whose constructor only loads its
 * markup.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ApplicationModesList : CUListView
    {
		public ApplicationModesList() : base()
		{
            // Builds the elements declared in the matching XAML, which are never created without
            // this call.
            InitializeComponent();
        }
    }
}
