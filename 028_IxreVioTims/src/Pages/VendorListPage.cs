/*
 * Shows a vendor list: the constructor initializes a new view model from the VendorListPageModel
 * passed as navigation data and binds it, and each appearance focuses the search bar and reapplies
 * the filter.
 */
using Xamarin.Forms;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
	public partial class VendorListPage : BaseContentPage
	{
		private readonly VendorListPageViewModel mViewModel;

		public VendorListPage (object data)
		{
			InitializeComponent ();			

			mViewModel = new VendorListPageViewModel ();

			// An argument that is not a VendorListPageModel throws InvalidCastException here.
			var pageModel = (VendorListPageModel)data;
			mViewModel.Initialize (pageModel);

			BindingContext = mViewModel;
		}

		public override IPageViewModel ViewModel
		{
			get
			{
				return mViewModel;
			}
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			// Children that are not NavBarSearchBar are skipped.
			foreach (var view in VendorSearchBar.Children)
			{
				var searchBar = view as NavBarSearchBar;
				searchBar?.Focus ();
			}

			mViewModel.SetFilterText ();
		}
	}
}
