/*
 * Builds the page's own view model from the navigation argument, initializes it with a cylinder
 * balance summary, binds it as the page's binding context, and exposes it through the base page's
 * ViewModel property.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Style = Xamarin.Forms.Style;

namespace IxreVio.Tims.Pages
{
	public partial class CylinderGroupPage : BaseContentPage
	{
		private readonly CylinderGroupPageViewModel mViewModel;

		public CylinderGroupPage(object data)
		{
			InitializeComponent();

			mViewModel = new CylinderGroupPageViewModel();
			// The cast throws InvalidCastException if data is any other type.
			mViewModel.Initialize((CylinderBalanceSummary)data);
			// The binding context is assigned only after Initialize, so the XAML bindings first
			// read an initialized view model.
			BindingContext = mViewModel;
		}

		public override IPageViewModel ViewModel
		{
			get { return mViewModel; }
		}
	}
}
