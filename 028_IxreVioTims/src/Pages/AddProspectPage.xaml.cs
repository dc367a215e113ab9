/*
 * Shows the add-prospect form, building and binding its view model from an optional customer and
 * reformatting the sales projection when its field loses focus.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
	public partial class AddProspectPage : BaseContentPage
	{
		private readonly AddProspectPageViewModel mViewModel;

		public AddProspectPage () : this (null) { }
		public AddProspectPage (object data)
		{
			InitializeComponent();

			// init view model
			mViewModel = new AddProspectPageViewModel();
			// A null argument casts to null, while data of any type other than Customer throws
			// here.
			this.mViewModel.Initialize((Customer)data);

			// set binding context
			this.BindingContext = this.mViewModel;
		}

		public override IPageViewModel ViewModel => mViewModel;

		private void _SalesProjectionUnfocused(object sender, Xamarin.Forms.FocusEventArgs e)
		{
			this.mViewModel.FormatSalesProjection();
		}
	}
}
