/*
 * Creates its view model, initializes it, binds it as the page's binding context, and exposes that
 * same instance through ViewModel.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
	public partial class TransferLocationsPage : BaseDetailPage
	{
		private readonly TransferLocationsPageViewModel mViewModel;
		
		public TransferLocationsPage()
		{
			InitializeComponent();
		 
			mViewModel = new TransferLocationsPageViewModel();
			mViewModel.Initialize();
			// Binding comes after Initialize, so the bindings first read the view model once it is
			// set up.
			BindingContext = mViewModel;
		}

		public override IPageViewModel ViewModel { get { return mViewModel; } }

		#region Android Override Functions

		protected override bool OnBackButtonPressed()
		{
 			// Returning true marks the back press as handled, so the Android back button does not
 			// pop this page.
 			return true;
		}

		#endregion

	}
}
