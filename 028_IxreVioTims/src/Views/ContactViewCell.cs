/*
 * Xamarin.Forms ViewCell whose visual content is built by the generated InitializeComponent call.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
	public partial class ContactViewCell : ViewCell
	{
		public ContactViewCell()
		{
			InitializeComponent();
		}
	}
}
