/*
 * Builds a StatesListPageViewModel from the navigation argument and exposes it as both the XAML
 * binding context and the page's ViewModel.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StatesListPage : BaseContentPage
	{
		private readonly StatesListPageViewModel mViewModel;

		/// <summary>
		/// Chains with null, so Initialize receives a null StateViewModel.
		/// </summary>
		public StatesListPage() : this(null)
		{
		}

		public StatesListPage(object data)
		{
			InitializeComponent();

			mViewModel = new StatesListPageViewModel();
			// A non-null argument that is not a StateViewModel throws InvalidCastException here.
			mViewModel.Initialize((StateViewModel)data);
			BindingContext = mViewModel;
		}

		public override IxreVio.MobileCore.ViewModels.Contracts.IPageViewModel ViewModel
		{
			get
			{
				return mViewModel;
			}
		}
	}
}
