/*
 * Code side of a Xamarin.Forms page whose layout comes entirely from XAML markup.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
	[XamlFilePath("Pages/OrderLinePage.xaml")]
	public partial class OrderLinePage : BaseContentPage
	{
		public OrderLinePage()
		{
			// Builds the XAML-declared controls; named elements stay null until this call.
			InitializeComponent();
		}
	}
}
