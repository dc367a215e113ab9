using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
	public partial class MyContactsPage : BaseDetailPage
	{
		private readonly MyContactsPageViewModel mViewModel;
		public MyContactsPage()
		{
			InitializeComponent(); //Call XAML-IntializeComponent
			mViewModel = new MyContactsPageViewModel(); //New ViewModel
			// Initialize runs before the binding context is set, so bindings attach to an
			// initialized view model.
			mViewModel.Initialize(); //Initialize ViewModel
			BindingContext = mViewModel; //Set Binding Context
			mViewModel.ShowMenuIcon = true;
		}

		public override IPageViewModel ViewModel
		{
			get { return mViewModel; }
		}

		/// <summary>
		/// Returning true marks the back press as handled, so the hardware back button never leaves
		/// or pops this page.
		/// </summary>
		protected override bool OnBackButtonPressed ()
		{
			//Disable the Back Button on Android
			return true;
		}
	}
}
