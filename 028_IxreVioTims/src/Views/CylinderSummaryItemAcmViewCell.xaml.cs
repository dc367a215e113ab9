/*
 * Code-behind for a Xamarin.Forms ViewCell whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CylinderSummaryItemAcmViewCell : ViewCell
	{
		public CylinderSummaryItemAcmViewCell()
		{
			// Builds the cell's views from the XAML.
			InitializeComponent();
		}
	}
}
