/*
 * Creates its own view model, initializes it and sets it as the binding context, and exposes that
 * same instance through the base page's ViewModel property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.UserInterface.Pages;

namespace IxreVio.Tims.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TruckInventoryPage : BaseContentPage
	{
		readonly TruckInventoryPageViewModel mViewModel;

		public TruckInventoryPage ()
		{
			InitializeComponent ();
			mViewModel = new TruckInventoryPageViewModel ();
			mViewModel.Initialize ();
			// Set after Initialize, so the bindings first read the view model's initialized state.
			BindingContext = mViewModel;
		}

        public override IPageViewModel ViewModel { get { return mViewModel; } }
	}
}
