/*
 * Grid-based view whose content is declared in its XAML markup, loaded on construction.
 */
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
	public partial class RebateContractDetailsView : Grid
	{
	    public RebateContractDetailsView()
        {
	        // Loads the XAML-declared layout; without this call the grid stays empty.
	        InitializeComponent();
        }
	}
}
