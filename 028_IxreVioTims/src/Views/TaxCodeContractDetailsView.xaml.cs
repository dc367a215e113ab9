/*
 * Grid-based Xamarin.Forms view whose children come from XAML that the constructor loads via
 * InitializeComponent.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
	public partial class TaxCodeContractDetailsView : Grid
	{
		public TaxCodeContractDetailsView ()
		{
			InitializeComponent ();
		}
	}
}
