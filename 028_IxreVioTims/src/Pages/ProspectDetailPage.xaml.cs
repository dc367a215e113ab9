/*
 * Code-behind for a XAML page that is compiled at build time; its constructor only loads that
 * layout onto a BaseContentPage.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProspectDetailPage : BaseContentPage
	{
		public ProspectDetailPage ()
		{
			// Builds the XAML-declared controls, so it must run before any code reads the page's
			// named elements.
			InitializeComponent ();
		}
	}
}
