/*
 * Xamarin.Forms view cell whose layout comes from XAML compiled at build time; the constructor
 * only loads that markup.
 */
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CylinderSummaryRentalGroupAcmViewCell : ViewCell
	{
		public CylinderSummaryRentalGroupAcmViewCell ()
		{
			// Builds the XAML-defined elements, so named children exist only after this call.
			InitializeComponent ();
		}
	}
}
