/*
 * A ViewCell whose visible content is defined in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomerShipTo : ViewCell
	{
		public CustomerShipTo()
		{
			// Builds the XAML-defined layout; without this call the cell shows nothing.
			this.InitializeComponent();
		}
	}
}
