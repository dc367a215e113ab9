/*
 * Code-behind for the Filter view, whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Filter
	{
		public Filter()
		{
			// Builds the controls declared in the XAML.
			InitializeComponent();
		}
	}
}
