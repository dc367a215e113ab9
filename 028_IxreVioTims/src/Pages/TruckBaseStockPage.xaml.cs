/*
 * Builds a page that creates its own truck base stock view model, initializes it, binds to it, and
 * returns it through the base page's ViewModel property.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
	public partial class TruckBaseStockPage : BaseContentPage
	{
		private readonly TruckBaseStockPageViewModel mViewModel;

		public TruckBaseStockPage()
		{
			InitializeComponent();

			mViewModel = new TruckBaseStockPageViewModel();
			mViewModel.Initialize();

			// The context is assigned after Initialize, so bindings first read the view model once
			// its setup has run.
			BindingContext = mViewModel;
		}

		public override IPageViewModel ViewModel => mViewModel;
	}
}
