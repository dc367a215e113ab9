/*
 * Grid-based view whose layout is defined by its XAML markup.
 */
namespace IxreVio.Tims.Views
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	public partial class GuaranteedQuantityContractDetailsView : Grid
	{
		public GuaranteedQuantityContractDetailsView()
		{
			// Builds the children declared in the XAML.
			InitializeComponent();
		}
	}
}
