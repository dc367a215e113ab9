/*
 * Defines a Xamarin.Forms list cell whose layout comes from its XAML markup, which is compiled at
 * build time.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderLineScanIsMatchedViewCell : ViewCell
	{
		public OrderLineScanIsMatchedViewCell ()
		{
			// Builds the cell's views from the XAML; any named elements stay null until this runs.
			InitializeComponent ();
		}
	}
}
