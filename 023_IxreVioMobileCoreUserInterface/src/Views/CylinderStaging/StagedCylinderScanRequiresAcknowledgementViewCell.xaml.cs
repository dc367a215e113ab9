/*
 * A Xamarin.Forms list cell whose content is defined in its paired XAML markup.
 */
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views.CylinderStaging {
	public partial class StagedCylinderScanRequiresAcknowledgementViewCell : ViewCell {
		
		public StagedCylinderScanRequiresAcknowledgementViewCell ()
		{
			// Loads that XAML into this cell.
			InitializeComponent ();
		}
	}
}
