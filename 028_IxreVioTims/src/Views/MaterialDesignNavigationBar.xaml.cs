using IxreVio.Tims.MobileService;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)] //In order to actually compile the XAML file into compiled code you need to add this to every XAML file
    public partial class MaterialDesignNavigationBar : Grid
	{
		public MaterialDesignNavigationBar ()
		{
			// BackCommand and PageTitle bind to the BindingContext this bar inherits from its
			// parent.
			InitializeComponent ();
		}
	}
}
